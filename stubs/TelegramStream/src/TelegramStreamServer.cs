// Stand-in for a networked receiver that streams its telegrams over HTTP (the device is not rebuilt): an HTTP server on
// loopback that answers each GET with an endless text/xml body and writes to it what a test or a user sends (the
// receiver's telegram lines). It records each request line and its Authorization header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInTelegramStream {
	public sealed class TelegramStreamServer : IDisposable {
		private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly List<Stream> m_streams = new List<Stream>();
		private readonly object m_sync = new object();

		/// <summary>Request lines received ("GET /path HTTP/1.1"), in order.</summary>
		public readonly List<string> Requests = new List<string>();
		/// <summary>The Authorization header of each request (null where none was sent).</summary>
		public readonly List<string> Authorizations = new List<string>();

		public TelegramStreamServer() {
			m_listener.Start();
			m_listener.BeginAcceptTcpClient(Accept, null);
		}

		public int Port => ((IPEndPoint)m_listener.LocalEndpoint).Port;

		/// <summary>Number of clients whose stream is open.</summary>
		public int Clients { get { lock (m_sync) { return m_streams.Count; } } }

		/// <summary>Writes the text to every open stream.</summary>
		public void Send(string text) {
			byte[] data = Encoding.UTF8.GetBytes(text);
			lock (m_sync) {
				foreach (Stream s in m_streams.ToArray()) {
					try { s.Write(data, 0, data.Length); s.Flush(); } catch (IOException) { m_streams.Remove(s); }
				}
			}
		}

		private void Accept(IAsyncResult ar) {
			TcpClient client;
			try { client = m_listener.EndAcceptTcpClient(ar); } catch (ObjectDisposedException) { return; }
			m_listener.BeginAcceptTcpClient(Accept, null);
			new Thread(() => Serve(client)) { IsBackground = true }.Start();
		}

		private void Serve(TcpClient client) {
			try {
				Stream stream = client.GetStream();
				var reader = new StreamReader(stream, Encoding.ASCII);
				string requestLine = reader.ReadLine(), auth = null, line;
				while (!string.IsNullOrEmpty(line = reader.ReadLine())) {
					if (line.StartsWith("Authorization:", StringComparison.OrdinalIgnoreCase)) auth = line.Substring(14).Trim();
				}
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				lock (m_sync) {
					Requests.Add(requestLine);
					Authorizations.Add(auth);
					m_streams.Add(stream);
				}
			} catch (IOException) {
				client.Close();
			}
		}

		public void Dispose() {
			m_listener.Stop();
			lock (m_sync) {
				foreach (Stream s in m_streams) s.Dispose();
				m_streams.Clear();
			}
		}
	}
}
