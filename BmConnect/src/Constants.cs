/// <summary>
/// Setting keys, console command names and UPnP protocol names of the plug-in.
/// </summary>
internal static class Constants
{
    public const string CS = ",";
    public const string SETTING_NOT_SPECIFIED = "";
    public const string OPT_EXTERNAL_SERVERS_LIST = "Servers";
    public const string OPT_LIST_OF_SERVERS = "ServerList";
    public const string OPT_USE_EXTERNAL_SERVERS = "Verbose";
    public const string OPT_DNS_PROVIDERS_LIST = "Aliases";
    public const string OPT_USE_NAT = "Enabled";
    public const string OPT_RETRY_DELAY = "UPnPSearchMs";
    public const string OPT_RETRY_DELAY_LARGE = "UPnPRefreshMs";
    public const string OPT_SSDP_ADDRESS = "SsdpAddress";
    public const string OPT_PUBLIC_IP_URL = "PublicIpUrl";
    public const string LOG_DOMAIN_BMCONNECT = "BmConnect";
    public const string LOG_DOMAIN_BOSCAST = "BmConnect";
    public const string LOG_METHOD_ADD = "Subscribe";
    public const string LOG_METHOD_POLL = "Poll";
    public const string CMD_CONSOLE_PATH = "bmconnect";
    public const string CMD_CONSOLE_DISP_IP_COMMAND = "ip";
    public const string CMD_CONSOLE_DISP_IP_COMMAND_DESC = "Shows the public IP addresses";
    public const string CMD_CONSOLE_DISP_EXT_IP_COMMAND = "extip";
    public const string CMD_CONSOLE_DISP_EXT_IP_COMMAND_DESC = "Shows the router's external IP address (argument: ip)";
    public const string HTTP_POST = "POST";
    public const string URL_PREFIX = "http://";
    public const string URL_TARGET_FMT = "UPnP request to {0}";
    public const string SOAP_ACTION_SEPARATOR = "#";
    public const string NamespaceSchemaInstance = "http://schemas.xmlsoap.org/soap/envelope/";
    public const string PROTO_TCP = "TCP";
    public const string PROTO_UDP = "UDP";
    public const string RESPONSE_UNEXPECTED = "Unexpected UPnP response:";
    public const string GET_EXTERNAL_IP = "GetExternalIPAddress";
}
