using System.Collections.Generic;
using BosMon.Plugins;

/// <summary>
/// Names the alarm pages compare and store under: the serializer name of JSON pages and the account's
/// storage container of the device settings.
/// </summary>
internal static class Settings
{
	public const string Input_Json = "JSON";
	public const string Container_DeviceSettings = nameof(Container_DeviceSettings);
}

/// <summary>
/// Page wrappers of the alarm pages. The resources are not in the repository: each returns its own name.
/// </summary>
internal static class Resources
{
	public static string html5_headerstart_aldesign => nameof(html5_headerstart_aldesign);
	public static string html5_headerstart_json => nameof(html5_headerstart_json);
	public static string html5_headerend_aldesign => nameof(html5_headerend_aldesign);
	public static string html5_headerend_oldstyle => nameof(html5_headerend_oldstyle);
	public static string wshtml5_aldesign_header => nameof(wshtml5_aldesign_header);
}

/// <summary>The serializer names a channel page is asked for by its format.</summary>
internal static class UrlRoutines
{
	public static readonly Dictionary<string, string> s_suggestedUrlParams = new Dictionary<string, string> { { "XML", "XML" }, { "JSON", "JSON" } };
}

/// <summary>States of an account's alarm activity: generated once its device has confirmed it.</summary>
internal enum STATES
{
	NEW = 0,
	GENERATED = 1,
}

/// <summary>The host's login name of the program's own service account (the alarm pages' account of an empty login).</summary>
internal static class HostServiceAccount
{
	extension(IBosMonHost host)
	{
		public string BosmonService => "BosmonService";
	}
}
