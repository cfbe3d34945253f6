// Stand-in for EmbedIO's request extension methods on Unosquare.Net.HttpListenerContext.
using System.Collections.Generic;
using System.IO;
using System.Web;
using Unosquare.Net;

namespace Unosquare.Labs.EmbedIO
{
	public static class Extensions
	{
		/// <summary>The request's path, URL-decoded and lower-cased.</summary>
		public static string RequestPath(this HttpListenerContext context)
			=> HttpUtility.UrlDecode(context.Request.Url.AbsolutePath).ToLowerInvariant();

		/// <summary>The request body as text (null when there is none).</summary>
		public static string RequestBody(this HttpListenerContext context)
		{
			if (!context.Request.HasEntityBody)
				return null;
			using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
				return reader.ReadToEnd();
		}

		/// <summary>A url-encoded form body as a dictionary (repeated keys give a list of their values).</summary>
		public static Dictionary<string, object> RequestFormDataDictionary(this HttpListenerContext context)
		{
			var ret = new Dictionary<string, object>();
			var body = context.RequestBody();
			if (string.IsNullOrEmpty(body))
				return ret;
			var form = HttpUtility.ParseQueryString(body);
			foreach (string key in form.AllKeys)
			{
				if (key == null)
					continue;
				var values = form.GetValues(key);
				ret[key] = values.Length == 1 ? (object)values[0] : new List<string>(values);
			}
			return ret;
		}
	}
}
