/*
 * Holds one imported contact: name, company and occupation as settable properties, plus three
 * lists of values, each with its kind and a primary flag. Values are added only through the Add
 * methods and read back through IReadOnlyList properties that return these same lists.
 */
using System.Collections.Generic;

namespace DYMO.Application.Interfaces
{
	/// <summary>
	/// A contact imported from a contacts provider. Phones, e-mails and mailing addresses are
	/// kept in the order they were added, each with its kind.
	/// </summary>
	public class DYMOContact
	{
		/// <summary>
		/// Each Add call only appends, so duplicate values are kept and several values may be
		/// marked primary.
		/// </summary>
		private readonly List<DYMOContactValue<EPhoneType>> _phones = new List<DYMOContactValue<EPhoneType>>();
		private readonly List<DYMOContactValue<EAddressType>> _eMails = new List<DYMOContactValue<EAddressType>>();
		private readonly List<DYMOContactValue<EAddressType>> _mailingAddresses = new List<DYMOContactValue<EAddressType>>();

		public string FullName { get; set; }

		public string Company { get; set; }

		public string Occupation { get; set; }

		public IReadOnlyList<DYMOContactValue<EPhoneType>> Phones { get { return _phones; } }

		public IReadOnlyList<DYMOContactValue<EAddressType>> EMails { get { return _eMails; } }

		public IReadOnlyList<DYMOContactValue<EAddressType>> MailingAddresses { get { return _mailingAddresses; } }

		public void AddPhone(EPhoneType type, string phone, bool isPrimary)
		{
			_phones.Add(new DYMOContactValue<EPhoneType>(type, phone, isPrimary));
		}

		/// <summary>
		/// E-mails use EAddressType, like mailing addresses, so each one is Home, Work or Other.
		/// </summary>
		public void AddEMail(EAddressType type, string eMail, bool isPrimary)
		{
			_eMails.Add(new DYMOContactValue<EAddressType>(type, eMail, isPrimary));
		}

		public void AddMailingAddress(EAddressType type, string address, bool isPrimary)
		{
			_mailingAddresses.Add(new DYMOContactValue<EAddressType>(type, address, isPrimary));
		}
	}
}
