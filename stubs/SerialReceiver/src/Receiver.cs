// Stand-in for the serial POCSAG receiver that 030 (TelegramSerialInput) reads (a device): it serves one TCP client
// on loopback (the source's port "TCP://127.0.0.1:<port>"). It writes the receiver's lines, each ended by LF: decoded
// messages as time stamp (yyyyMMddHHmmss), address and body lines, or, in raw mode, "capcode sub function> hex".
// It answers the receiver-control commands (sent without a line end) with the device's replies, ended by CR LF, and
// keeps every command it got (Received).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SerialReceiverStandIn
{
	public sealed class Receiver : IDisposable
	{
		private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly AutoResetEvent connected = new AutoResetEvent(false);
		private TcpClient client;
		private bool debug;

		private readonly List<string> received = new List<string>();

		/// <summary>The commands got so far.</summary>
		public string[] Received { get { lock (received) return received.ToArray(); } }

		public Receiver()
		{
			listener.Start();
			listener.BeginAcceptTcpClient(OnAccept, null);
		}

		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		/// <summary>The source's port setting that points at this receiver.</summary>
		public string PortName => "TCP://127.0.0.1:" + Port;

		public bool WaitForClient(int milliseconds) => connected.WaitOne(milliseconds);

		/// <summary>Sends one decoded message: its time stamp, address and body lines.</summary>
		public void SendMessage(DateTime time, string address, string body)
		{
			SendLines(time.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture), address, body);
		}

		/// <summary>Sends one message in raw mode: the text's 7-bit characters, each sent last bit first, as hex.</summary>
		public void SendRaw(string capcode, char sub, char function, string text)
		{
			var hex = new StringBuilder();
			int bits = 0, count = 0;
			foreach (char c in text)
			{
				for (int i = 0; i < 7; i++)
				{
					bits = (bits << 1) | ((c >> i) & 1);
					if (++count == 4)
					{
						hex.Append(bits.ToString("X"));
						bits = count = 0;
					}
				}
			}
			if (count > 0)
				hex.Append((bits << (4 - count)).ToString("X"));
			SendLines(capcode + " " + sub + " " + function + "> " + hex);
		}

		public void SendLines(params string[] lines)
		{
			Write(string.Join("\n", lines) + "\n");
		}

		/// <summary>Cuts the connection and takes the next one.</summary>
		public void Drop()
		{
			client.Close();
			listener.BeginAcceptTcpClient(OnAccept, null);
		}

		private void Write(string text)
		{
			byte[] data = Latin1.GetBytes(text);
			client.GetStream().Write(data, 0, data.Length);
		}

		private void OnAccept(IAsyncResult result)
		{
			TcpClient accepted;
			try
			{
				accepted = listener.EndAcceptTcpClient(result);
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			client = accepted;
			connected.Set();
			new Thread(() => Serve(accepted)) { IsBackground = true }.Start();
		}

		/// <summary>Each command comes alone (the source waits for its reply), so each read is one command.</summary>
		private void Serve(TcpClient from)
		{
			var buffer = new byte[256];
			try
			{
				int n;
				while ((n = from.GetStream().Read(buffer, 0, buffer.Length)) > 0)
				{
					string command = Latin1.GetString(buffer, 0, n);
					lock (received) received.Add(command);
					string reply = Reply(command);
					if (reply != null)
						Write(reply);
				}
			}
			catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is InvalidOperationException)
			{
			}
		}

		private string Reply(string command)
		{
			switch (command)
			{
				case "Hallo": return "Hallo f. Alarmumfeld\r\n";
				case "SB": return "ok, Standby\r\n";
				case "SI": return "Systemdaten:\r\nHW 1.0\r\nSW 1.0\r\n\n";
				case "SR": return "ok, RX\r\n";
				case "SU": return "ok, mute\r\n";
				case "SA": return "ok, Alpha\r\n";
				case "SN": return "ok, Standard\r\n";
				case "X1": return "ok, Raw\r\n";
				case "B0": return "ok, 512\r\n";
				case "B1": return "ok, 1200\r\n";
				case "B2": return "ok, 2400\r\n";
				case "SBD":
					debug = !debug;
					return debug ? "ok, Debug\r\n" : "ok, noDebug\r\n";
			}
			if (command.Length == 7 && command[0] == 'F')
				return command + " ok\r\n";
			return null;
		}

		public void Dispose()
		{
			listener.Stop();
			client?.Close();
		}
	}
}
