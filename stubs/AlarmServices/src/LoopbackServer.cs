// Base of the alarm services' stand-ins: an HTTP server on 127.0.0.1 (a free port) that hands each request
// to the service and records it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInRemote {
	public abstract class LoopbackServer : IDisposable {
		private readonly HttpListener m_http = new HttpListener();

		/// <summary>The server's address, ending in "/".</summary>
		public readonly string BaseUrl;

		/// <param name="port">The port; 0: a free one.</param>
		protected LoopbackServer(int port) {
			if (port == 0) {
				TcpListener free = new TcpListener(IPAddress.Loopback, 0);
				free.Start();
				port = ((IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
			}
			BaseUrl = "http://127.0.0.1:" + port + "/";
			m_http.Prefixes.Add(BaseUrl);
			m_http.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>Answers one request (method, path and query, API key header, body): status code and body.</summary>
		protected abstract KeyValuePair<int, string> Handle(string method, string pathAndQuery, string apiKey, string body);

		/// <summary>Waits until <paramref name="done"/> holds, at most the given seconds.</summary>
		public static bool Until(Func<bool> done, int seconds = 5) {
			for (int i = 0; i < seconds * 50 && !done(); i++) {
				Thread.Sleep(20);
			}
			return done();
		}

		private void Serve() {
			while (m_http.IsListening) {
				HttpListenerContext c;
				try {
					c = m_http.GetContext();
				} catch (Exception) {
					return;
				}
				string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
				KeyValuePair<int, string> answer;
				lock (this) {
					answer = Handle(c.Request.HttpMethod, c.Request.Url.PathAndQuery, c.Request.Headers["X-API-Key"], body);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(answer.Value);
				c.Response.StatusCode = answer.Key;
				c.Response.ContentType = "application/json";
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				c.Response.Close();
			}
		}

		public void Dispose() {
			m_http.Close();
		}
	}
}
