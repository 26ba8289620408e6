namespace DYMO.Application.Interfaces
{
	/// <summary>
	/// The kind of a contact's e-mail or mailing address.
	/// </summary>
	public enum EAddressType
	{
		Home,
		Work,
		Other
	}
}
