namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// The program's events, one shared instance per event type.
	/// </summary>
	public interface IDYMOEventService
	{
		TEvent GetEvent<TEvent>() where TEvent : new();
	}
}
