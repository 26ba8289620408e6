using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.Application.AllPlatforms.Interfaces
{
	/// <summary>
	/// Signs the user in to Microsoft.
	/// </summary>
	public interface IOutlookAuth
	{
		/// <summary>
		/// An access token for the scopes, or null when sign-in fails.
		/// </summary>
		Task<string> GetAccessToken(IEnumerable<string> authScopes);
	}
}
