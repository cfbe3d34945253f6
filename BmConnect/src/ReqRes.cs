/// <summary>
/// Element names and XPaths of the UPnP SOAP requests and replies.
/// </summary>
internal static class ReqRes
{
    public const string SchemaInstance = "s";
    public const string MessageFaultNodeName = "u";

    public static class Req
    {
        public const string Service = "NewRemoteHost";
        public const string Port = "NewExternalPort";
        public const string Protocol = "NewProtocol";
    }

    public static class Res
    {
        public const string AddPortMappingFaultNode = "//s:Fault//*[local-name()='UPnPError']";
        public const string ErrorCodeNode = "errorCode";
        public const string ErrorDescriptionNode = "errorDescription";
        public const string AddPortMappingResNode = "//u:AddPortMappingResponse";
        public const string ArrayOfConnections = "//u:DeletePortMappingResponse";
        public const string DestAdress = "//u:GetExternalIPAddressResponse";
        public const string DestAddressNode = "NewExternalIPAddress";
        public const string AddCheckNodeEffective = "//u:GetSpecificPortMappingEntryResponse[NewEnabled='1']";
        public const string AddCheckNodeNonEffective = "//u:GetSpecificPortMappingEntryResponse[NewEnabled='0']";
    }
}
