/*
 * Sets up the Tetra actions for the plugin. The constructor checks its parent, then at once
 * creates the SDS and group-switch providers and adds each to the global ActionProviders list,
 * keeping references in fields. Start and Stop do nothing, so the providers are registered from
 * construction onward rather than on Start.
 */
using BosMon;

using TelegramsEvents;
using System.Net.NetworkInformation;
using BosMon.Data.Processors;
using BosMon.Prefs;
using TelegramsEvents.Prefs;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Log;
using TelegramsEvents.Actions;
using BosMon.Data.Telegrams;
using BosMon.Utils;

using TelegramsEvents.Gui;
using TetraEvents.Provider;

namespace TetraEvents
{
    class TetraEventsHelper
    {
        TetraEventsPlugin m_parent;
        TetraSdsActionProvider m_sdsActionProvider;
        ControlDeviceActionProvider m_controlDeviceProvider;
        public TetraEventsHelper(TetraEventsPlugin parent)
        {
            // A null parent throws before any provider is registered.
            m_parent = parent ?? throw new BosMonArgumentNullException(nameof(parent));

            RegisterActionProvider();
        }

        public void Start()
        {

        }

        public void Stop()
        {
        }

        public void RegisterActionProvider()
        {
            m_sdsActionProvider = new TetraSdsActionProvider();
            ActionProviders.Add(m_sdsActionProvider);

            m_controlDeviceProvider = new ControlDeviceActionProvider();
            ActionProviders.Add(m_controlDeviceProvider);
        }
    }
}
