using BosMon.Plugins;

namespace TelegramsEvents
{
    /// <summary>
    /// The alarm plug-in: runs a TelegramsPluginController while loaded. Other plug-ins' action and event source providers
    /// (ActionProviders, EventProviders) are attached when it starts.
    /// </summary>
    public class TelegramsEventsPlugin : BosMonPlugin
    {
        private static TelegramsEventsPlugin s_instance;
        private TelegramsPluginController m_controller;

        public TelegramsEventsPlugin()
        {
            s_instance = this;
        }

        public static TelegramsEventsPlugin GetInstance()
        {
            return s_instance;
        }

        public override string PluginName => "TelegramsEvents";
        public override string PluginDescription => "Alarms";
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.Processor;
        /// <summary>The controller registers the live alarm endpoints on the public web server as it is made.</summary>
        public override string[] StartPluginAfter => new[] { "HttpServer" };

        internal TelegramsPluginController Controller => m_controller;

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            m_controller = new TelegramsPluginController(this);
            // other parts look the processor up as "TN" and "AlarmEventProcessor"; it registers itself as "Alarms"
            PluginHost.RegisterEventProcessor("TN", m_controller.GetEventProcessor());
            PluginHost.RegisterEventProcessor("AlarmEventProcessor", m_controller.GetEventProcessor());
        }

        public override void StartPlugin()
        {
            base.StartPlugin();
            m_controller.Start();
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            m_controller.Deactivate();
        }

        /// <summary>Queues an alarm for the alarm processor (event sources of other parts call this).</summary>
        public void EnqueueAlarm(object sender, AlarmEventArgs args)
        {
            m_controller.GetEventProcessor().EnqueueAlarm(sender, args);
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
