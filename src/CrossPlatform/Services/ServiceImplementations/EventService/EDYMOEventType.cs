namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
	/// <summary>
	/// Where a subscriber's handler runs.
	/// </summary>
	public enum EDYMOEventType
	{
		/// <summary>On the synchronization context that was current when it subscribed.</summary>
		SubscriberThread,
		/// <summary>Directly on the publisher's thread.</summary>
		SameThread
	}
}
