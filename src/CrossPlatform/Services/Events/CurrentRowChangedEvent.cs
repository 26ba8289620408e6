using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.CrossPlatform.Services.Events
{
	/// <summary>
	/// Published when the current data row changes.
	/// </summary>
	public class CurrentRowChangedEvent : DYMOEvent<object>
	{
	}
}
