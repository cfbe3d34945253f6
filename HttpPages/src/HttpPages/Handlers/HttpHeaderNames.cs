namespace HttpPages.Handlers
{
	/// <summary>
	/// Names of the HTTP headers the resource handler reads and writes.
	/// </summary>
	internal static class HttpHeaderNames
	{
		public const string ETag = "ETag";
		public const string CacheControl = "Cache-Control";
		public const string Vary = "Vary";
		public const string AcceptEncoding = "Accept-Encoding";
		public const string IfNoneMatch = "If-None-Match";
		public const string ContentEncoding = "Content-Encoding";
	}

	internal static class HttpConstants
	{
		public const string Gzip = "gzip";
	}
}
