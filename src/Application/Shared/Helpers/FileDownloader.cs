using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System;
using System.Net;
using System.Threading.Tasks;

namespace DYMO.Application.Shared.Helpers
{
	[DYMOExport(typeof(IFileDownloader), false)]
	public class FileDownloader : IFileDownloader
	{
		/// <summary>
		/// Progress is reported as a percentage from 0 to 100 on WebClient's progress event.
		/// </summary>
		public async Task DownloadFile(string sourceUri, string destPath, Action<int> progressCallback)
		{
			WebClient client = new WebClient();

			var tcs = new TaskCompletionSource<object>();

			client.DownloadProgressChanged += (s, a) =>
			{
				progressCallback(a.ProgressPercentage);
			};
			client.DownloadFileCompleted += (s, a) =>
			{
				// A download error becomes the task result rather than an exception, so awaiting
				// this method completes normally even when the download fails.
				tcs.SetResult(a.Error);
			};
			client.DownloadFileAsync(new Uri(sourceUri), destPath);

			await tcs.Task;
		}
	}
}
