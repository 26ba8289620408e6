using System.Collections.Generic;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// The selected objects of the current label.
	/// </summary>
	public interface ILabelObjectService
	{
		ICollection<ILabelObject> CurrentLabelObjects { get; }
	}
}
