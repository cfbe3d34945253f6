using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Gui;
using BosMon.Prefs;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

/// <summary>
/// Restart network event Provider
/// </summary>
internal sealed class MonitoredSourceRestartActionProvider : ActionProvider, IActionProvider
{
    /// <summary>
    /// Name
    /// </summary>
    public string Name => "Restart network event generation";
    /// <summary>
    /// Description
    /// </summary>
    public string Description => "Restart network event generation";
    /// <summary>
    /// Category
    /// </summary>
    public string Category => new BosMonString(001, 320).ToString(); //Network
    /// <summary>
    /// Image
    /// </summary>
    public Image Image => ActionIcons.amw();
    /// <summary>
    /// Action id
    /// </summary>
    public int ActionId => EventIds.RESTART_CHANNEL_ID;

    /// <summary>
    /// Edit Action
    /// </summary>
    /// <param name="a">action settings</param>
    /// <returns>DialogResult</returns>
    public DialogResult EditAction(IActionSettings a)
    {
        // The cast throws if the settings are not TimeoutActionSettings.
        RestartChannelSettingsDialog form = new RestartChannelSettingsDialog((TimeoutActionSettings)a);
        return form.ShowDialog();
    }

    /// <summary>
    /// Create Action
    /// </summary>
    /// <param name="a">Alarm Settings</param>
    /// <returns>created ActionSettings</returns>
    public IActionSettings CreateAction(IAlarmSettings a)
    {
        return new TimeoutActionSettings(this, a);
    }

    /// <summary>
    /// Read ActionSettings from stream
    /// </summary>
    /// <param name="a">Alarm Settings</param>
    /// <param name="reader">reader</param>
    /// <returns>read ActionSettings</returns>
    public IActionSettings ReadAction(IAlarmSettings a, IBosMonConfigurationStorage reader)
    {
        return new TimeoutActionSettings(this, a, reader);
    }

    /// <summary>
    /// Execute the action
    /// </summary>
    /// <param name="a">Action Settings</param>
    /// <param name="evt">Event source</param>
    /// <param name="name">Name</param>
    /// <param name="args">AlarmEventArguments</param>
    public void ExecuteAction(IActionSettings a, AlarmEvent evt, string name, AlarmEventArgs args)
    {
        TimeoutActionSettings action = (TimeoutActionSettings)a;
        if (action.Enabled)
        {
            // A nonzero timeout-seconds value is used as the channel key for the lookup. Zero
            // falls back to the source carried in the event arguments.
            IMonitoredSource src =
                action.GetTimeoutSeconds() != 0 ?
                GetSource(action.GetTimeoutSeconds()) :
                GetSource(args);

            // Only a source in SOURCE_STARTED is restarted. A null source, or one in any other
            // state, only gets the message below.
            if (src != null && src.SourceState == SourceState.SOURCE_STARTED)
            {
                //event source ... restarting network event engine
                BosMon.Instance.Host.ProtocolMessage(new BosMonString(001, 340).ToString() + src.MonitoredSourceName + new BosMonString(001, 319).ToString());

                // Stop, the one-second sleep and start all run on the caller's thread, which is
                // blocked for at least one second.
                src.SourceStop();
                // give it some time ... (to be sure that network stuff was stopped before re-start !)
                System.Threading.Thread.Sleep(1000);
                src.SourceStart();
                // Returning here skips the failure message below.
                return;
            }

            BosMon.Instance.Host.ProtocolMessage(new BosMonString(001, 321).ToString()); //source null or not started
        }
    }

    #region Hilfsroutinen
    /// <summary>
    /// Holt eine Quelle, vom Kanal
    /// </summary>
    /// <param name="channel">Kanal</param>
    /// <returns>Quelle</returns>
    private IMonitoredSource GetSource(int channel)
    {
        IMonitoredSource src = null;
        IMonitoredSourceCollection srcs = MonitoredSourcesManager.GetInstance().Sources;
        // A channel with no source yields null instead of an exception.
        if (srcs.TryGetValue(channel, out src))
            return src;
        else
            return null;
    }

    /// <summary>
    /// Holt eine Quelle von Alarm-Event-Args
    /// </summary>
    /// <param name="e">Alarm-Event-Args</param>
    /// <returns>Quell</returns>
    private IMonitoredSource GetSource(AlarmEventArgs e)
    {
        // This is null when the event arguments carry no source.
        IMonitoredSource src = e.GetAdditionalData<IMonitoredSource>();
        if (src != null)
            return src;
        else
            return null;
    }
    #endregion
}
