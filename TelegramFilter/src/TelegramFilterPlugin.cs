using BosMon.Plugins;

namespace TelegramFilter
{
    /// <summary>
    /// Plug-in of the telegram filter lists; the parts embedding the filter editors reach the host through it.
    /// </summary>
    public class TelegramFilterPlugin : BosMonPlugin
    {
        public override string PluginName => "TelegramFilterPlugin";
        public override string PluginDescription => "Telegram filter";
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.Empty;
    }
}
