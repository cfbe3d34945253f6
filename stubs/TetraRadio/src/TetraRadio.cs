// Stand-in for a TETRA radio terminal (the device is not rebuilt): serves its PEI on a TCP port on loopback,
// answers the few AT commands below (others: "+CME ERROR: 4", not supported) and records every command line; a test
// scripts further answers and pushes unsolicited reports.
// Lines end with the delimiter it is given (the terminal's line end); an SDS's user data (after "AT+CMGS=...\r")
// ends with Ctrl-Z.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInRadio {
	public sealed class TetraRadio : IDisposable {
		private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly string m_delimiter;
		private readonly object m_sync = new object();
		private TcpClient m_client;
		private int m_reference;

		/// <summary>Answer of the manufacturer query (chooses the device profile).</summary>
		public string Manufacturer = "Sepura";
		public string Model = "SRG3900";
		/// <summary>Battery charge in percent (+CBC) and signal level (+CSQ).</summary>
		public int Battery = 80;
		public int Signal = 20;
		/// <summary>Lines a test scripts as the answer to a command (checked before the answers below).</summary>
		public readonly Dictionary<string, string[]> Answers = new Dictionary<string, string[]>();
		/// <summary>Command lines received, in order ("AT+CMGS=..." without its data).</summary>
		public readonly List<string> Commands = new List<string>();
		/// <summary>The user data (hex) of each SDS sent with AT+CMGS.</summary>
		public readonly List<string> SdsData = new List<string>();

		public TetraRadio(string delimiter = "\r\n") {
			m_delimiter = delimiter;
			m_listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

		/// <summary>Waits until a command starting with <paramref name="prefix"/> has arrived.</summary>
		public bool WaitFor(string prefix, int timeoutMs = 10000) {
			DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			lock (m_sync) {
				while (!Commands.Exists(c => c.StartsWith(prefix))) {
					TimeSpan left = end - DateTime.UtcNow;
					if (left <= TimeSpan.Zero || !Monitor.Wait(m_sync, left)) {
						return Commands.Exists(c => c.StartsWith(prefix));
					}
				}
				return true;
			}
		}

		/// <summary>Sends an unsolicited line (a report) to the connected client.</summary>
		public void Push(string line) {
			Write(line);
		}

		private void Accept() {
			try {
				while (true) {
					TcpClient client = m_listener.AcceptTcpClient();
					lock (m_sync) {
						m_client?.Close();
						m_client = client;
					}
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			} catch (SocketException) {
			} catch (ObjectDisposedException) {
			}
		}

		private void Serve(TcpClient client) {
			NetworkStream stream = client.GetStream();
			byte[] buffer = new byte[4096];
			string pending = string.Empty;
			try {
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0) {
					pending += Encoding.Default.GetString(buffer, 0, read);
					pending = Take(pending);
				}
			} catch (Exception) {
			}
		}

		/// <summary>Handles the complete commands at the start of the text; returns the incomplete rest.</summary>
		private string Take(string text) {
			while (true) {
				if (text.StartsWith("AT+CMGS=")) {
					int cr = text.IndexOf('\r');
					int end = text.IndexOf('\u001a');
					if (cr < 0 || end < cr) {
						return text;
					}
					lock (m_sync) {
						SdsData.Add(text.Substring(cr + 1, end - cr - 1));
					}
					Answer(text.Substring(0, cr));
					text = text.Substring(end + 1);
					continue;
				}
				int index = text.IndexOf(m_delimiter);
				if (index < 0) {
					return text;
				}
				string line = text.Substring(0, index).Trim();
				text = text.Substring(index + m_delimiter.Length);
				if (line.Length > 0) {
					Answer(line);
				}
			}
		}

		private void Answer(string command) {
			lock (m_sync) {
				Commands.Add(command);
				Monitor.PulseAll(m_sync);
			}
			string upper = command.ToUpperInvariant();
			string[] scripted;
			lock (m_sync) {
				Answers.TryGetValue(command, out scripted);
			}
			if (scripted != null) {
				Write(scripted);
			} else if (upper == "AT" || upper.StartsWith("AT+CTSDS=")) {
				Write("OK");
			} else if (upper == "AT+GMI?") {
				Write("+GMI: " + Manufacturer, "OK");
			} else if (upper == "AT+GMM?") {
				Write("+GMM: " + Model, "OK");
			} else if (upper == "AT+CBC?") {
				Write("+CBC: 1," + Battery, "OK");
			} else if (upper == "AT+CSQ?") {
				Write("+CSQ: " + Signal + ",99", "OK");
			} else if (upper.StartsWith("AT+CMGS=")) {
				Write("+CMGS: 0,4," + Interlocked.Increment(ref m_reference), "OK");
			} else {
				// not supported by this terminal
				Write("+CME ERROR: 4");
			}
		}

		private void Write(params string[] lines) {
			byte[] data = Encoding.Default.GetBytes(string.Join(m_delimiter, lines) + m_delimiter);
			lock (m_sync) {
				m_client?.GetStream().Write(data, 0, data.Length);
			}
		}

		public void Dispose() {
			m_listener.Stop();
			lock (m_sync) {
				m_client?.Close();
			}
		}
	}
}
