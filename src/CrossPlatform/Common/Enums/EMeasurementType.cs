namespace DYMO.CrossPlatform.Common.Enums
{
	/// <summary>
	/// The unit a ruler counts in.
	/// </summary>
	public enum EMeasurementType
	{
		Inches,
		Centimeters
	}
}
