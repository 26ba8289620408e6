namespace DYMO.Application.Interfaces
{
	/// <summary>
	/// The services that contacts can be imported from.
	/// </summary>
	public enum EContactProvider
	{
		Google,
		Outlook
	}
}
