/// <summary>
/// Names the part uses: its own name, the host's telegram event processor and the keys of a
/// location source's settings.
/// </summary>
internal static class PluginInfo
{
    public const string FriendlyName = "VehicleLocationManager";
    /// <summary>Group of the location sources in the host's source list.</summary>
    public const string ApplicationIdentifier = "VehicleLocationManager";
    public const string EventProcessorIdentifier = "TelegramEventProcessor";

    public static class DefaultIntParameters
    {
        public const string DBConfigurationId = "DBConfigurationId";
    }

    public static class DefaultBoolParameters
    {
        public const string Enabled = "Enabled";
        public const string RestrictToMonitoredSources = "RestrictToMonitoredSources";
    }

    public static class DefaultStringParameters
    {
        public const string UniqueSourceId = "UniqueSourceId";
        public const string TelegramSources = "TelegramSources";
    }
}
