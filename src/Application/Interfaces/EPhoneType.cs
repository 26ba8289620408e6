namespace DYMO.Application.Interfaces
{
	/// <summary>
	/// The kind of a contact's phone number.
	/// </summary>
	public enum EPhoneType
	{
		Home,
		Work,
		Other,
		Mobile
	}
}
