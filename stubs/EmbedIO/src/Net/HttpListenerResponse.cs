// Stand-in for EmbedIO's Unosquare.Net.HttpListenerResponse, over websocket-sharp's response.
using System.IO;
using System.Reflection;

namespace Unosquare.Net
{
	public sealed class HttpListenerResponse
	{
		static readonly PropertyInfo headersSent = typeof(WebSocketSharp.Net.HttpListenerResponse).GetProperty("HeadersSent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		readonly WebSocketSharp.Net.HttpListenerResponse inner;

		internal HttpListenerResponse(WebSocketSharp.Net.HttpListenerResponse inner)
		{
			this.inner = inner;
		}

		public int StatusCode { get => inner.StatusCode; set => inner.StatusCode = value; }
		public string StatusDescription { get => inner.StatusDescription; set => inner.StatusDescription = value; }
		public string ContentType { get => inner.ContentType; set => inner.ContentType = value; }
		public long ContentLength64 { get => inner.ContentLength64; set => inner.ContentLength64 = value; }
		public bool SendChunked { get => inner.SendChunked; set => inner.SendChunked = value; }
		public WebSocketSharp.Net.WebHeaderCollection Headers => inner.Headers;
		public Stream OutputStream => inner.OutputStream;
		public bool HeadersSent => (bool)headersSent.GetValue(inner);

		public void AddHeader(string name, string value) => inner.AddHeader(name, value);
		public void Close() => inner.Close();

		public void SetCookie(System.Net.Cookie cookie)
			=> inner.SetCookie(new WebSocketSharp.Net.Cookie(cookie.Name, cookie.Value, cookie.Path) { Expires = cookie.Expires, Secure = cookie.Secure, HttpOnly = cookie.HttpOnly });
	}
}
