namespace Webbrowser
{
    /// <summary>
    /// Created by the plug-in once it is initialized, and kept as long as the plug-in lives.
    /// </summary>
    internal class BrowserPluginHost
    {
        private readonly WebbrowserPlugin _plugin;

        public BrowserPluginHost(WebbrowserPlugin plugin)
        {
            _plugin = plugin;
        }
    }
}
