using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace DYMO.Core.Tests
{
	/// <summary>
	/// Classes that set the DYMO_*_URL variables run one at a time.
	/// </summary>
	[CollectionDefinition("Service URLs", DisableParallelization = true)]
	public class ServiceUrlCollection
	{
	}

	/// <summary>
	/// An HTTP server on 127.0.0.1 with a free port. The handler sets the status and content type
	/// and returns the body. Every request's path and query is recorded.
	/// </summary>
	public sealed class LocalServer : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();
		private readonly Func<HttpListenerRequest, HttpListenerResponse, string> _handler;

		public LocalServer(Func<HttpListenerRequest, HttpListenerResponse, string> handler)
		{
			_handler = handler;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			_listener.Prefixes.Add(Url + "/");
			_listener.Start();
			Task.Run(Serve);
		}

		public string Url { get; }

		public List<string> Requests { get; } = new List<string>();

		private async Task Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await _listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				lock (Requests)
				{
					Requests.Add(context.Request.RawUrl);
				}
				string text;
				try
				{
					text = _handler(context.Request, context.Response);
				}
				catch (Exception ex)
				{
					context.Response.StatusCode = 500;
					text = ex.ToString();
				}
				byte[] body = Encoding.UTF8.GetBytes(text ?? string.Empty);
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}
}
