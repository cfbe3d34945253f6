using BosMon.Plugins;

namespace TelegramInformation
{
    /// <summary>
    /// Plug-in of the location and keyword extraction: runs the PluginController, which registers the
    /// telegram extensions, variables, providers and the config page. The extension slots it got are
    /// kept here for the other parts.
    /// </summary>
    public class TelegramInformationPlugin : BosMonPlugin
    {
        private PluginController m_controller;

        public static int TelegramLocationIndex { get; private set; } = -1;
        public static int TelegramKeywordsIndex { get; private set; } = -1;

        internal static void SetTelegramLocationIndex(int index)
        {
            TelegramLocationIndex = index;
        }

        internal static void SetTelegramKeywordsIndex(int index)
        {
            TelegramKeywordsIndex = index;
        }

        public override string PluginName => "TelegramInformation";
        public override string PluginDescription => "Location and keyword extraction";
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.Processor;

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            m_controller = new PluginController(this);
        }

        public override void StartPlugin()
        {
            base.StartPlugin();
            m_controller.RegisterConfigPage();
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            m_controller.UnregisterConfigPage();
        }
    }
}
