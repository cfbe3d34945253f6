/// <summary>
/// Log categories of this part.
/// </summary>
internal static class LogCategories
{
	public const string HttpPages = "HttpPages";
}
