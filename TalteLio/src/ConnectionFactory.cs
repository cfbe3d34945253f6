/// <summary>
/// Creates the clients of the group-alarm web service at the address of the plug-in's settings.
/// </summary>
internal static class ConnectionFactory
{
    public static GroupsClient CreateGroupsClient(string apiKey)
    {
        return new GroupsClient(PluginEventRouter.Current.Plugin.GetConfigBridge().GetServerUrl(), apiKey);
    }
}
