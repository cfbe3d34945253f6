/*
 * Restarts a monitored source (channel) as an alarm action. ExecuteAction takes the source from
 * the settings' SourceId, or from the alarm's additional data when SourceId is 0. It restarts the
 * source only when it is in the Running state, by stopping it, waiting one second and starting it
 * again. In every other enabled case, such as no matching source or a source that is not running,
 * it writes a protocol message saying the action was not carried out.
 */
using BosMon;
using BosMon.Data;
using BosMon.Gui;
using BosMon.Prefs;

using TelegramsEvents.Prefs;
using TelegramsEvents.Gui;
using System.Windows.Forms;
using System.Drawing;
using TelegramsEvents.Properties;

namespace TelegramsEvents.Actions
{
    class RestartChannelActionProvider : ActionProvider, IActionProvider
    {
        #region IActionProvider Members

        public string Name
        {
            get { return "Kanal neu starten"; }
        }

        public string Description
        {
            get { return "Kanal neu starten"; }
        }

        public string Category
        {
            get { return "Lokal"; }
        }

        public Image Image
        {
            get { return Resources.published_with_changes_24x24; }
        }

        public int ActionId
        {
            get { return 12; }
        }

        public DialogResult EditAction(IActionSettings item)
        {
            // Direct cast, so settings of another type throw InvalidCastException.
            RestartChannelActionSettings settings = (RestartChannelActionSettings)item;
            EditRestartChannelActionDlg dlg = new EditRestartChannelActionDlg(settings);
            return dlg.ShowDialog();
        }

        public IActionSettings CreateAction(IAlarmSettings alarmSettings)
        {
            return new RestartChannelActionSettings(this, alarmSettings);
        }

        public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
        {
            return new RestartChannelActionSettings(this, alarmSettings, storage);
        }

        public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
        {
            RestartChannelActionSettings settings = (RestartChannelActionSettings)actionSettings;
            if (settings.Enabled == true)
            {
                IMonitoredSource source;
                // For example, SourceId 3 looks up source 3 in the manager, while SourceId 0 uses
                // the source attached to the triggering alarm.
                if (settings.SourceId != 0)
                {
                    source = this.GetSource(settings.SourceId);
                }
                else
                {
                    source = this.GetSource(args);
                }
                if (source != null)
                {
                    if (source.SourceState == SourceState.Running)
                    {
                        BosMon.Instance.Host.ProtocolMessage("Starte Kanal " + source.MonitoredSourceName + " neu.");
                        source.SourceStop();
                        // Blocks the calling thread for 1000 ms between stop and start.
                        System.Threading.Thread.Sleep(1000);
                        source.SourceStart();
                        // Returning here skips the "not executed" protocol message below.
                        return;
                    }
                }
                // Reached when the source is null or not running; disabled actions log nothing.
                BosMon.Instance.Host.ProtocolMessage("Führe \"Kanal neu starten\" nicht aus.");
            }
        }
        
        #endregion

        private IMonitoredSource GetSource(int id)
        {
            IMonitoredSource source;
            IMonitoredSourcesManager manager = MonitoredSourcesManager.GetInstance();
            // An unknown id yields null, which ExecuteAction reports as not executed.
            if (manager.Sources.TryGetValue(id, out source)) return source;
            return null;
        }

        private IMonitoredSource GetSource(AlarmEventArgs args)
        {
            // Yields null when the alarm carries no source.
            IMonitoredSource source = args.GetAdditionalData<IMonitoredSource>();
            if (source != null) return source;
            return null;
        }
    }
}
