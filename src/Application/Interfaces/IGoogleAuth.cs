using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.Application.Interfaces
{
	/// <summary>
	/// Signs the user in to Google.
	/// </summary>
	public interface IGoogleAuth
	{
		/// <summary>
		/// An access token for the scopes.
		/// </summary>
		Task<string> GetAccessToken(IEnumerable<string> authScopes);
	}
}
