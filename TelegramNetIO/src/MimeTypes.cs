using HttpServer;

/// <summary>The application media types the channel pages accept.</summary>
internal static class ApplicationMime
{
	public const string Xml = ContentTypes.APPLICATION_XML;
	public const string Json = ContentTypes.APPLICATION_JSON;
	public const string UrlEncoded = ContentTypes.APPLICATION_FORM_URLENCODED;
}

/// <summary>The text media types the channel pages accept.</summary>
internal static class TextMime
{
	public const string Xml = ContentTypes.TEXT_XML;
}
