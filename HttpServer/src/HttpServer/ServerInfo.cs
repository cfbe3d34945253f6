/*
 * Holds a server's name and the address and port it listens on, in readonly fields set once by the
 * constructor.
 */
namespace HttpServer
{
	public class ServerInfo
	{
		public readonly string Name;
		public readonly string ListenAddress;
		public readonly int ListenPort;

		public ServerInfo( string name, string listenAddress, int listenPort )
		{
			Name = name;
			ListenAddress = listenAddress;
			ListenPort = listenPort;
		}
	}
}
