using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.Application.AllPlatforms.Interfaces
{
	/// <summary>
	/// Corrects US postal addresses found in text.
	/// </summary>
	public interface IAddressFixer
	{
		/// <summary>
		/// The text with its address corrected; throws UnableToFixAddressException on failure.
		/// </summary>
		Task<string> CorrectAddress(string address);

		/// <summary>
		/// Each text with its address corrected, in input order; throws UnableToFixAddressException
		/// when any one fails.
		/// </summary>
		Task<IEnumerable<string>> CorrectAddresses(params string[] addresses);
	}
}
