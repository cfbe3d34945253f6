/*
 * Holds the HTTP/1.0 and HTTP/1.1 protocol version strings as constants.
 */
namespace HttpServer
{
	public class HttpVersion
	{
		public const string HTTP10 = "HTTP/1.0";

		public const string HTTP11 = "HTTP/1.1";
	}
}
