// Stand-in for the remote relay server of BmConnect: accepts the client's WebSocket, answers
// each request with "ACK", and relays each TCP client of its public port to it (ERD, binary
// frames: kind 1, 4-byte id, payload). Given certificates, it serves wss and admits only the client
// that presents the expected client certificate.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using SimpleJson = BosMon.Utils.SimpleJson;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace StandInRemote {
	public sealed class RelayServer : IDisposable {
		private readonly WebSocketServer m_server;
		private readonly TcpListener m_public = new TcpListener(IPAddress.Loopback, 0);
		private readonly Dictionary<uint, TcpClient> m_relayed = new Dictionary<uint, TcpClient>();
		private Session m_session;
		private uint m_nextId;
		/// <summary>Labels of the requests the client sent.</summary>
		public readonly List<string> Requests = new List<string>();

		/// <summary>Subject of the client certificate the last TLS client presented ("none" without one).</summary>
		public string ClientCertificate;

		public RelayServer(int port, X509Certificate2 serverCertificate = null, X509Certificate2 clientCertificate = null) {
			m_server = new WebSocketServer(IPAddress.Loopback, port, serverCertificate != null);
			if (serverCertificate != null) {
				m_server.SslConfiguration.ServerCertificate = serverCertificate;
				m_server.SslConfiguration.ClientCertificateRequired = true;
				m_server.SslConfiguration.ClientCertificateValidationCallback = (sender, certificate, chain, errors) => {
					ClientCertificate = certificate?.Subject ?? "none";
					return certificate != null && certificate.GetCertHashString() == clientCertificate.GetCertHashString();
				};
			}
			m_server.AddWebSocketService<Session>("/relay", () => new Session(this));
			m_server.Start();
			m_public.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public string Url { get { return (m_server.IsSecure ? "wss" : "ws") + "://127.0.0.1:" + m_server.Port + "/relay"; } }
		public int PublicPort { get { return ((IPEndPoint)m_public.LocalEndpoint).Port; } }
		public bool Connected { get { return m_session != null; } }

		/// <summary>Drops the client's connection, as a relay restart or a network failure would.</summary>
		public void Drop() {
			Session session = m_session;
			m_session = null;
			session.Context.WebSocket.Close(CloseStatusCode.Away);
		}

		private void Accept() {
			try {
				while (true) {
					TcpClient client = m_public.AcceptTcpClient();
					uint id = ++m_nextId;
					lock (m_relayed) { m_relayed[id] = client; }
					m_session.SendText("{\"Id\":" + id + ",\"Label\":\"ERD\",\"Payload\":\"" + id + "\",\"Context\":\"" + ((IPEndPoint)client.Client.RemoteEndPoint).Address + "\"}");
					Thread.Sleep(300); // the client opens its local connection first
					new Thread(() => Forward(id, client)) { IsBackground = true }.Start();
				}
			} catch (SocketException) { }
		}

		private void Forward(uint id, TcpClient client) {
			byte[] buffer = new byte[8192];
			try {
				int n;
				while ((n = client.GetStream().Read(buffer, 0, buffer.Length)) > 0) {
					byte[] frame = new byte[5 + n];
					BitConverter.GetBytes(id).CopyTo(frame, 1);
					frame[0] = 1;
					Array.Copy(buffer, 0, frame, 5, n);
					m_session.SendBinary(frame);
				}
			} catch (Exception) { }
		}

		private void Received(MessageEventArgs e) {
			if (e.IsBinary) {
				TcpClient client;
				lock (m_relayed) { m_relayed.TryGetValue(BitConverter.ToUInt32(e.RawData, 1), out client); }
				client?.GetStream().Write(e.RawData, 5, e.RawData.Length - 5);
				return;
			}
			var message = (IDictionary<string, object>)SimpleJson.DeserializeObject(e.Data);
			if (message.TryGetValue("Label", out object label) && label != null) {
				lock (Requests) { Requests.Add((string)label); }
				m_session.SendText("{\"Id\":" + message["Id"] + ",\"ReplyTo\":\"" + label + "\",\"Payload\":\"ACK\"}");
				if ((string)label == "WRD") Close(uint.Parse((string)message["Payload"]));
			} else if (message.TryGetValue("ReplyTo", out object replyTo) && (string)replyTo == "ERD") {
				Close(Convert.ToUInt32(message["Id"]));
			}
		}

		private void Close(uint id) {
			lock (m_relayed) {
				if (m_relayed.TryGetValue(id, out TcpClient client)) { client.Close(); m_relayed.Remove(id); }
			}
		}

		public void Dispose() {
			m_public.Stop();
			m_server.Stop();
		}

		private sealed class Session : WebSocketBehavior {
			private readonly RelayServer m_owner;
			public Session(RelayServer owner) { m_owner = owner; }
			protected override void OnOpen() { m_owner.m_session = this; }
			protected override void OnMessage(MessageEventArgs e) { m_owner.Received(e); }
			public void SendText(string text) { Send(text); }
			public void SendBinary(byte[] data) { Send(data); }
		}
	}
}
