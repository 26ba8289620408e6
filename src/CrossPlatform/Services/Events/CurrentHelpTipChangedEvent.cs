using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.CrossPlatform.Services.Events
{
	/// <summary>
	/// Published when the help service moves to another help tip.
	/// </summary>
	public class CurrentHelpTipChangedEvent : DYMOEvent<HelpTipBundle>
	{
	}
}
