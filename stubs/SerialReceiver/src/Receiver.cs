// Stand-in for the serial telegram receiver that 030 (TelegramSerialInput) reads (a device): it serves one TCP
// client on loopback (the source's port "TCP://127.0.0.1:<port>") and writes the receiver's line protocol to it,
// each line ended by CR LF: a time stamp (yyyyMMddHHmmss), the address line, the message body. Lines the client
// sends are kept in Received.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SerialReceiverStandIn
{
	public sealed class Receiver : IDisposable
	{
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly ManualResetEvent connected = new ManualResetEvent(false);
		private TcpClient client;

		public List<string> Received { get; } = new List<string>();

		public Receiver()
		{
			listener.Start();
			listener.BeginAcceptTcpClient(OnAccept, null);
		}

		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		/// <summary>The source's port setting that points at this receiver.</summary>
		public string PortName => "TCP://127.0.0.1:" + Port;

		public bool WaitForClient(int milliseconds) => connected.WaitOne(milliseconds);

		/// <summary>Sends one received message: its time stamp, address and body lines.</summary>
		public void SendMessage(DateTime time, string address, string body)
		{
			SendLines(time.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture), address, body);
		}

		public void SendLines(params string[] lines)
		{
			byte[] data = Encoding.GetEncoding("ISO-8859-1").GetBytes(string.Join("\r\n", lines) + "\r\n");
			client.GetStream().Write(data, 0, data.Length);
		}

		private void OnAccept(IAsyncResult result)
		{
			try
			{
				client = listener.EndAcceptTcpClient(result);
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			connected.Set();
			var reader = new StreamReader(client.GetStream(), Encoding.GetEncoding("ISO-8859-1"));
			new Thread(() =>
			{
				try
				{
					string line;
					while ((line = reader.ReadLine()) != null)
						lock (Received) Received.Add(line);
				}
				catch (IOException) { }
				catch (ObjectDisposedException) { }
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			listener.Stop();
			client?.Close();
		}
	}
}
