using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;

namespace DYMO.Application.Interfaces
{
	/// <summary>
	/// Imports the user's contacts from one provider.
	/// </summary>
	public interface IContactsHelper
	{
		EContactProvider ContactProvider { get; }

		/// <summary>
		/// A URL of the provider's logo.
		/// </summary>
		string ContactProviderIconURL { get; }

		/// <summary>
		/// Signs in and returns an access token, or null when that fails.
		/// </summary>
		Task<string> GetAccessToken();

		/// <summary>
		/// Every contact the token gives access to; empty when the provider cannot be read.
		/// </summary>
		Task<EnumerableCollection<DYMOContact>> GetContacts(string accessToken);
	}
}
