/*
 * Downloads a URI to a file path as an awaitable task. It bridges WebClient's event-based download
 * through a TaskCompletionSource and passes each progress percentage to the caller's callback.
 */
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
				// A download error fails the task, so awaiting this method throws it.
				if (a.Error != null)
					tcs.SetException(a.Error);
				else
					tcs.SetResult(null);
			};
			client.DownloadFileAsync(new Uri(sourceUri), destPath);

			// The client is disposed only after the completion event has settled the task, so
			// disposal cannot cut the download short.
			using (client)
				await tcs.Task;
		}
	}
}
