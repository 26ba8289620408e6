using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
	/// <summary>
	/// Published when an edit tries to delete content that cannot be deleted.
	/// </summary>
	public class IllegalContentDelete : DYMOEvent<ILabelObject>
	{
	}
}
