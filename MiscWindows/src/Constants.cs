/// <summary>
/// Where the map windows find local map pages (missing in the source): the files <c>*.html</c> in the folder
/// <c>Web\maps</c> of the program's server data folder.
/// </summary>
internal static class Constants
{
	public const string SERVER_WEBFILESFOLDERNAME = "Web";
	public const string SERVER_WEBFILESMAPSUBFOLDERNAME = "maps";
	public const string SERVER_RAZORFILESCANPATTERNS = "*.html";
}

/// <summary>
/// The channel the map settings dialog names its help link by (missing in the source).
/// </summary>
internal enum AudioChannel
{
	JORNALDEBORDO,
}
