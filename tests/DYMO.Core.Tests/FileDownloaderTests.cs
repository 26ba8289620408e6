/*
 * Downloads files with the downloader from the service locator, served by a LocalServer on the
 * loopback address. The first test checks that the saved file matches the served body and that
 * progress reaches 100. The second checks that a 404 reply throws WebException after a single
 * request.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using Xunit;

namespace DYMO.Core.Tests
{
	public class FileDownloaderTests
	{
		private const string Content = "label data line\n";

		[Fact]
		public async Task FileArrivesWholeAndProgressReaches100()
		{
			// Forty thousand copies of the 16-character ASCII line make a 640,000-character body,
			// so the text read back as UTF-8 must equal it character for character.
			string body = string.Concat(Enumerable.Repeat(Content, 40000));
			string path = Path.GetTempFileName();
			// TrySetResult lets the callback report 100 more than once without throwing.
			var reached100 = new TaskCompletionSource<bool>();
			try
			{
				using (var server = new LocalServer((req, res) => req.Url.AbsolutePath == "/files/data.csv" ? body : null))
				{
					var downloader = ServiceLocator.Instance.CreateServiceFromInterface<IFileDownloader>().Value;
					await downloader.DownloadFile(server.Url + "/files/data.csv", path, p =>
					{
						if (p == 100)
							reached100.TrySetResult(true);
					});
				}

				Assert.Equal(body, File.ReadAllText(path, Encoding.UTF8));
				// Progress events are posted, so the last one may arrive just after completion.
				Assert.Same(reached100.Task, await Task.WhenAny(reached100.Task, Task.Delay(5000)));
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public async Task MissingFileThrows()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			try
			{
				using (var server = new LocalServer((req, res) =>
				{
					res.StatusCode = 404;
					return "Not Found";
				}))
				{
					var downloader = ServiceLocator.Instance.CreateServiceFromInterface<IFileDownloader>().Value;
					// Assert.Single on the recorded requests shows that the failed download is not
					// retried.
					await Assert.ThrowsAsync<WebException>(() => downloader.DownloadFile(server.Url + "/files/missing.csv", path, p => { }));
					Assert.Single(server.Requests);
				}
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
