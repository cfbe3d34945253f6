/// <summary>
/// Messages of the plug-in.
/// </summary>
internal static class StringConstant
{
    public const string CONNECT_INIT_DEFAULT = "Old server list found, servers reset";
    public const string InvalidUsage = "Usage: extip ip";
    public const string UPnPNotAvailable = "UPnP not available";
}
