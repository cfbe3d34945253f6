using TelegramsEvents.Actions;
using TelegramsEvents.EventSources;
using TelegramsEvents.Gui;
using TelegramsEvents.Prefs;

namespace TelegramsEvents
{
    using PluginConfiguration = Prefs.PluginConfiguration; // the global layer's PluginConfiguration (e-mail receivers) would hide it
    /// <summary>
    /// The namespaced layer's view of the running alarm plug-in: its members forward to TelegramsPluginController, which
    /// holds the processor and the attached providers.
    /// </summary>
    internal sealed class TelegramsEventsHelper
    {
        private readonly TelegramsPluginController m_controller;

        private TelegramsEventsHelper(TelegramsPluginController controller)
        {
            m_controller = controller;
        }

        /// <summary>The helper of the running controller; null while no alarm plug-in runs.</summary>
        public static TelegramsEventsHelper GetInstance()
        {
            TelegramsPluginController controller = TelegramsPluginController.GetCurrent();
            return controller == null ? null : new TelegramsEventsHelper(controller);
        }

        /// <summary>The namespaced layer's settings (mute, mail, speech) and status-bar audio icon, one per running controller.</summary>
        private static TelegramsPluginController s_owner;
        private static PluginConfiguration s_configuration;
        private static AudioStatusIcon s_audioStatusIcon;

        public static implicit operator TelegramsPluginController(TelegramsEventsHelper helper) => helper.m_controller;

        public PluginConfiguration Configuration => Parts().Item1;

        public AudioStatusIcon AudioStatusIcon => Parts().Item2;

        private System.Tuple<PluginConfiguration, AudioStatusIcon> Parts()
        {
            lock (typeof(TelegramsEventsHelper))
            {
                if (s_owner != m_controller)
                {
                    s_configuration = new PluginConfiguration(this, m_controller.GetPlugin().ConfigurationStorage);
                    s_audioStatusIcon = new AudioStatusIcon(s_configuration);
                    s_owner = m_controller;
                }
                return System.Tuple.Create(s_configuration, s_audioStatusIcon);
            }
        }

        public AlarmEventProcessor AlarmEventProcessor => m_controller.GetEventProcessor();

        public bool TryGetActionProvider(int actionId, out IActionProvider provider)
        {
            return m_controller.TryFindActionProvider(actionId, out provider);
        }

        public bool TryGetEventSourceProvider(int sourceId, out IEventSourceProvider provider)
        {
            return m_controller.TryFindEventSourceProvider(sourceId, out provider);
        }
    }
}
