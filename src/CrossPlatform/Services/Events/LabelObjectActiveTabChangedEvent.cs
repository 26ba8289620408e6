using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
	/// <summary>
	/// Published when the active label-object tab changes.
	/// </summary>
	public class LabelObjectActiveTabChangedEvent : DYMOEvent<ILabelObject>
	{
	}
}
