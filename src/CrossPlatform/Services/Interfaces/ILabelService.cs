using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// The label being edited.
	/// </summary>
	public interface ILabelService
	{
		ILabel<ILayoutManager> CurrentLabel { get; set; }
	}
}
