using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Plugins;
using BosMon.Prefs;
using TelegramsEvents.Gui;
using TelegramsEvents.Prefs;

namespace TelegramsEvents.Actions
{
    /// <summary>
    /// Ids the action settings write as their provider id.
    /// </summary>
    enum ActionIds
    {
        Undefined = -1,
        ActionScreenSettings = 10
    }

    /// <summary>
    /// Screen action: on the alarm it sets the main window's state and the perspective its settings name; the stop delay
    /// (seconds) after the alarm it sets the "after alarm" state and perspective. The screensaver and monitor settings are
    /// kept but not acted on (no screen saver or monitor here).
    /// </summary>
    class ScreenActionProvider : ActionProvider, IActionProvider
    {
        private readonly List<KeyValuePair<long, ScreenSettings>> m_pending = new List<KeyValuePair<long, ScreenSettings>>();
        private bool m_tickListenerRegistered;

        public int ActionId => (int)ActionIds.ActionScreenSettings;

        public string Name => "Bildschirm";

        public string Description => "Bildschirm";

        public string Category => "Anzeige";

        public Image Image => ActionIcons.GetActiveImage();

        public DialogResult EditAction(IActionSettings item)
        {
            ScreenSettings settings = item as ScreenSettings;
            if (settings == null)
                throw new BosMonArgumentException();
            using (EditScreenActionDlg dlg = new EditScreenActionDlg(this, settings))
                return dlg.ShowDialog();
        }

        public IActionSettings CreateAction(IAlarmSettings alarmSettings) => new ScreenSettings(this, alarmSettings);

        public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage) => new ScreenSettings(this, alarmSettings, storage);

        public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
        {
            ScreenSettings settings = (ScreenSettings)actionSettings;
            if (!settings.Enabled)
                return;
            Apply(settings.EnableStartWindowState, settings.StartMainWindowState, settings.EnableStartPerspective, settings.StartPerspectiveId);
            lock (m_pending)
            {
                m_pending.Add(new KeyValuePair<long, ScreenSettings>(DateTime.Now.Ticks + settings.StopDelayTime * TimeSpan.TicksPerSecond, settings));
                if (!m_tickListenerRegistered)
                {
                    TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick += OnTick;
                    m_tickListenerRegistered = true;
                }
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            List<ScreenSettings> due = new List<ScreenSettings>();
            lock (m_pending)
            {
                long now = DateTime.Now.Ticks;
                due.AddRange(m_pending.FindAll(p => p.Key <= now).ConvertAll(p => p.Value));
                m_pending.RemoveAll(p => p.Key <= now);
                if (m_pending.Count == 0)
                {
                    TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick -= OnTick;
                    m_tickListenerRegistered = false;
                }
            }
            foreach (ScreenSettings settings in due)
                Apply(settings.EnableStopWindowState, settings.StopMainWindowState, settings.EnableStopPerspective, settings.StopPerspectiveId);
        }

        /// <summary>Sets the window state and activates the perspective on the main window's thread.</summary>
        private static void Apply(bool setState, ExtendedWindowState state, bool setPerspective, int perspectiveId)
        {
            IBosMonHost host = Instance.Host;
            host.Invoke(new Action(() =>
            {
                if (setState)
                    host.SetMainFrmState(state);
                IPerspective perspective;
                if (setPerspective && host.GetPerspectives().TryGet(perspectiveId, out perspective))
                    host.GetPerspectives().Activate(perspective);
            }));
        }
    }
}
