namespace DYMO.Application.Interfaces
{
	/// <summary>
	/// One phone number, e-mail or mailing address of a contact, with its kind.
	/// </summary>
	public class DYMOContactValue<TType>
	{
		public DYMOContactValue(TType type, string value, bool isPrimary)
		{
			Type = type;
			Value = value;
			IsPrimary = isPrimary;
		}

		public TType Type { get; }

		public string Value { get; }

		/// <summary>
		/// True when the contact marks this value as the one to use first.
		/// </summary>
		public bool IsPrimary { get; }
	}
}
