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
		/// <summary>An empty type sends no Content-Type header (websocket-sharp refuses an empty one).</summary>
		public string ContentType { get => inner.ContentType; set => inner.ContentType = string.IsNullOrEmpty(value) ? null : value; }
		public long ContentLength64 { get => inner.ContentLength64; set => inner.ContentLength64 = value; }
		public bool SendChunked { get => inner.SendChunked; set => inner.SendChunked = value; }
		public WebSocketSharp.Net.WebHeaderCollection Headers => inner.Headers;
		/// <summary>websocket-sharp buffers the body and sends the headers on close; as with EmbedIO, they count as sent once the body is begun.</summary>
		public Stream OutputStream { get { bodyBegun = true; return inner.OutputStream; } }
		public bool HeadersSent => bodyBegun || (bool)headersSent.GetValue(inner);
		bool bodyBegun;

		public void AddHeader(string name, string value) => inner.AddHeader(name, value);
		public void Close() => inner.Close();

		public void SetCookie(System.Net.Cookie cookie)
			=> inner.SetCookie(new WebSocketSharp.Net.Cookie(cookie.Name, cookie.Value, cookie.Path) { Expires = cookie.Expires, Secure = cookie.Secure, HttpOnly = cookie.HttpOnly });
	}
}
