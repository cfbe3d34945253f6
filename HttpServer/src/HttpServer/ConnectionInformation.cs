using System;
using System.Net;

namespace HttpServer
{
	/// <summary>
	/// One open connection of a web server, as the connections window lists it.
	/// </summary>
	public sealed class ConnectionInformation
	{
		public readonly IPAddress Address;
		public readonly int Port;
		public readonly bool IsSecure;
		public readonly bool IsBmConnectClient;
		public readonly string Path;
		public readonly string Host;
		public readonly string UserName;
		public readonly string UserAgent;
		private readonly Action close;

		public ConnectionInformation(IPAddress address, int port, bool isSecure, bool isBmConnectClient, string path, string host, string userName, string userAgent, Action close)
		{
			Address = address;
			Port = port;
			IsSecure = isSecure;
			IsBmConnectClient = isBmConnectClient;
			Path = path;
			Host = host;
			UserName = userName;
			UserAgent = userAgent;
			this.close = close;
		}

		/// <summary>
		/// Ends the connection.
		/// </summary>
		public void Close()
		{
			close();
		}
	}
}
