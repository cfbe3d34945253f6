// Stand-in for EmbedIO's Unosquare.Net.HttpListenerRequest, over websocket-sharp's request.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;

namespace Unosquare.Net
{
	public sealed class HttpListenerRequest
	{
		readonly WebSocketSharp.Net.HttpListenerRequest inner;

		internal HttpListenerRequest(WebSocketSharp.Net.HttpListenerRequest inner)
		{
			this.inner = inner;
		}

		public NameValueCollection Headers => inner.Headers;
		public Uri Url => inner.Url;
		public string RawUrl => inner.RawUrl;
		public string HttpMethod => inner.HttpMethod;
		public IPEndPoint RemoteEndPoint => inner.RemoteEndPoint;
		public string UserAgent => inner.UserAgent;
		public string ContentType => inner.ContentType;
		public Version ProtocolVersion => inner.ProtocolVersion;
		public NameValueCollection QueryString => inner.QueryString;
		public bool IsWebSocketRequest => inner.IsWebSocketRequest;
		public bool IsSecureConnection => inner.IsSecureConnection;
		public string UserHostName => inner.UserHostName;
		public bool HasEntityBody => inner.HasEntityBody;
		public Stream InputStream => inner.InputStream;
		public System.Text.Encoding ContentEncoding => inner.ContentEncoding;

		/// <summary>The request's cookies as System.Net cookies.</summary>
		public CookieCollection Cookies
		{
			get
			{
				var ret = new CookieCollection();
				foreach (WebSocketSharp.Net.Cookie c in inner.Cookies)
					ret.Add(new Cookie(c.Name, c.Value));
				return ret;
			}
		}

		public override string ToString() => inner.ToString();
	}
}
