using TelegramsEvents.Actions;
using TelegramsEvents.EventSources;

namespace TelegramsEvents
{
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
