using BosMon.Plugins;

namespace TelegramPopup
{
    /// <summary>
    /// The telegram popup plug-in: runs a TelegramPopupController while loaded. The controller adds the popup action
    /// provider to the alarm plug-in's providers when it is created (here, before the alarm plug-in starts).
    /// </summary>
    public class TelegramPopupPlugin : BosMonPlugin
    {
        private TelegramPopupController m_controller;

        public override string PluginName => "TelegramPopup";
        public override string PluginDescription => "Telegram popups";
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.Client;

        internal TelegramPopupController Controller => m_controller;

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            m_controller = new TelegramPopupController(this);
        }

        public override void StartPlugin()
        {
            base.StartPlugin();
            m_controller.Start();
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            m_controller.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_controller != null)
            {
                m_controller.Dispose();
                m_controller = null;
            }
            base.Dispose(disposing);
        }
    }
}
