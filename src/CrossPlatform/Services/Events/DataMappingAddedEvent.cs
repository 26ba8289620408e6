using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
	/// <summary>
	/// Published when a data column is mapped into a label object.
	/// </summary>
	public class DataMappingAddedEvent : DYMOEvent<IDataMappable>
	{
	}
}
