namespace PushProvider.Properties
{
    /// <summary>
    /// The part's resource texts (the resource file is not in the source): each returns its own name, but the request
    /// methods, which their names give, the query delimiter, the HTTP Basic credentials' texts (RFC 7617), and the script
    /// wrapper, the embedded PushNotificationScript.txt.
    /// </summary>
    internal static class Resources
    {
        internal const string AlertSignalName = "AlertSignalName";
        internal const string AlertSignalName_V = "AlertSignalName_V";
        internal const string AlertTime = "AlertTime";
        internal const string AlertTime_V = "AlertTime_V";
        internal const string AlertType = "AlertType";
        internal const string AlertType_V = "AlertType_V";
        internal const string AuthorizationHeader = "Authorization";
        internal const string AuthorizationScheme = "Basic ";
        internal const string BosMonDeviceId = "BosMonDeviceId";
        internal const string ClassName = "ClassName";
        internal const string CredentialEncoding = "utf-8";
        internal const string CredentialSeparator = ":";
        internal const string Delimiter = "?";
        internal const string DeviceAccountDescription = "DeviceAccountDescription";
        internal const string DeviceAccountDescription_V = "DeviceAccountDescription_V";
        internal const string EnterValue = "EnterValue";
        internal const string FromBosMonToPushProvider = "FromBosMonToPushProvider";
        internal const string FromPushProviderToBosMon = "FromPushProviderToBosMon";
        internal const string MessageCreation = "MessageCreation";
        internal const string MessageSendTo = "MessageSendTo";
        internal const string MsgBreak = "MsgBreak";
        internal const string MsgBreak_V = "MsgBreak_V";
        internal static readonly string PushNotificationScript = new System.IO.StreamReader(typeof(Resources).Assembly.GetManifestResourceStream(nameof(PushNotificationScript))).ReadToEnd();
        internal const string RadarSystemName = "RadarSystemName";
        internal const string RadarSystemName_V = "RadarSystemName_V";
        internal const string RequestBodyString = "RequestBodyString";
        internal const string RequestTypeGet = "GET";
        internal const string RequestTypePost = "POST";
        internal const string ServerResponce = "ServerResponce";
        internal const string SourceLocationHeight = "SourceLocationHeight";
        internal const string SourceLocationHeight_V = "SourceLocationHeight_V";
        internal const string SourceLocationIntendedName = "SourceLocationIntendedName";
        internal const string SourceLocationIntendedName_V = "SourceLocationIntendedName_V";
        internal const string SourceLocationIntendedShortName = "SourceLocationIntendedShortName";
        internal const string SourceLocationIntendedShortName_V = "SourceLocationIntendedShortName_V";
        internal const string SourceLocationLatitude = "SourceLocationLatitude";
        internal const string SourceLocationLatitude_V = "SourceLocationLatitude_V";
        internal const string SourceLocationLongitude = "SourceLocationLongitude";
        internal const string SourceLocationLongitude_V = "SourceLocationLongitude_V";
        internal const string UserVariableEmpty = "UserVariableEmpty";
    }
}
