/// <summary>
/// Names and SSDP texts of the UPnP part.
/// </summary>
internal static class Resources
{
    public const string IC2013PluginName = "BmConnect";
    public const string MessageSourceId = "UPnP";
    public const string UpnpMappingSourceName = "UPnP port mapping";
    public const string UpnpDeviceDescription = "urn:schemas-upnp-org:service:WANIPConnection:1";
    public const string WebServiceDiscoveryResponse = "HTTP/1.1 200 OK";
    public const string WebServiceDiscoveryMessage = "NOTIFY * HTTP/1.1";
    public const string WebServiceDiscoveryBye = "ssdp:byebye";
    /// <summary>
    /// Where SSDP searches go; the controller sets it from the settings.
    /// </summary>
    public static string WsdMulticast = "239.255.255.250";
}
