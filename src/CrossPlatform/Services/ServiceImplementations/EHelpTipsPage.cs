namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	/// <summary>
	/// The pages that have a tour of help tips.
	/// </summary>
	public enum EHelpTipsPage
	{
		DesignPage,
		DataMappingPage,
		NewLabelPage
	}
}
