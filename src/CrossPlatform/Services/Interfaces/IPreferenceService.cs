namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// The user's defaults for new label objects.
	/// </summary>
	public interface IPreferenceService
	{
		/// <summary>
		/// A new object of the class that implements T, with the default text and font.
		/// </summary>
		T GetDefaultLabelObject<T>();
	}
}
