using System;
using System.Threading.Tasks;

namespace DYMO.Application.AllPlatforms.Interfaces
{
	/// <summary>
	/// Downloads files.
	/// </summary>
	public interface IFileDownloader
	{
		/// <summary>
		/// Saves sourceUri to destPath, calling progressCallback with the percentage done.
		/// </summary>
		Task DownloadFile(string sourceUri, string destPath, Action<int> progressCallback);
	}
}
