// Stand-in for EmbedIO's Unosquare.Labs.EmbedIO.Constants.MimeTypes: file extension to content type.
using System;
using System.Collections.Generic;

namespace Unosquare.Labs.EmbedIO.Constants
{
	public static class MimeTypes
	{
		public static Dictionary<string, string> DefaultMimeTypes { get; } = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
		{
			{ ".htm", "text/html" }, { ".html", "text/html" }, { ".css", "text/css" }, { ".js", "application/javascript" },
			{ ".json", "application/json" }, { ".xml", "text/xml" }, { ".txt", "text/plain" }, { ".png", "image/png" },
			{ ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".gif", "image/gif" }, { ".ico", "image/x-icon" },
			{ ".svg", "image/svg+xml" }, { ".woff", "font/woff" }, { ".woff2", "font/woff2" }, { ".mp3", "audio/mpeg" },
			{ ".wav", "audio/wav" }, { ".pdf", "application/pdf" }, { ".zip", "application/zip" }
		};
	}
}
