namespace DYMO.LabelAPI.Interfaces
{
	public interface IResolution
	{
		/// <summary>
		/// The screen's DPI / 96.
		/// </summary>
		float Scale { get; }
	}
}
