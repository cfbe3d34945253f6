/*
 * Exposes a browser-window action to the telegram-events alarm system. It supplies the action's
 * name, category, icon and fixed id, and it creates, reads and edits the action's settings. When
 * an alarm fires, the settings pick a target window from the plugin's web browser windows by id,
 * plus a mode. The mode either opens a URL built from the alarm's variables or stops or navigates
 * the page. ExecuteAction queues the window call onto the main form's thread with BeginInvoke,
 * while ExecuteAlarmAction calls the window directly.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using BosMon;
using BosMon.Data.Telegrams;
using BosMon.Utils;
using BosMon.Data.Variables;

using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;
using BosMon.Prefs;
using TelegramsEvents;

sealed class AlarmActionProvider2 : IActionProvider, IDisposable
{
    /// <summary>
    /// Controller given at construction; FindWindow asks it for the current browser windows on
    /// every lookup.
    /// </summary>
    private WindowPluginController plugin;

    public AlarmActionProvider2(WindowPluginController plugin)
    {
        this.plugin = plugin;
    }

    /// <summary>
    /// Computed once when the type is initialized and shared by every instance, so ActionId and
    /// GetActionId return the same value for all providers.
    /// </summary>
    private static int actionId = Misc.CreateUID(StringResources.Get(835306718));

    public WindowPluginController Plugin()
    {
        return plugin;
    }

    public string Name
    {
        get { return StringResources.Get(835306799); }
    }

    public string Description
    {
        get { return StringResources.Get(835306799); }
    }

    public string Category
    {
        get { return StringResources.Get(835306547); }
    }

    public Image Image
    {
        get { return ImageResources.BrowserIcon(); }
    }

    public int ActionId
    {
        get { return GetActionId(); }
    }

    public static int GetActionId()
    {
        return actionId;
    }

    /// <summary>
    /// Linear scan of the plugin's current browser windows; returns the first whose Id equals id,
    /// or null when the list is null or nothing matches.
    /// </summary>
    WebbrowserForm FindWindow(int id)
    {
        WebbrowserForm[] windows = plugin.GetWebBrowserWindows();

        if (windows != null)
        {
            foreach (WebbrowserForm item in windows)
            {
                if (item.Id == id)
                    return item;
            }
        }

        return null;
    }

    /// <summary>
    /// -1 means the index has not been looked up yet; GetExtensionIndex fills it on first use.
    /// </summary>
    int extensionIndex = -1;

    int GetExtensionIndex()
    {
        // Looked up lazily and cached; if the lookup returns a negative value, the next call looks
        // it up again.
        if (extensionIndex < 0)
            extensionIndex = TelegramExtensionManager.GetExtIndex(StringResources.Get(835306523));

        return extensionIndex;
    }

    #region IActionProvider Members

    /// <summary>
    /// Does nothing with the store or plugin it is given.
    /// </summary>
    public void Init(IBosMonConfigurationStorage store, TelegramsEventsPlugin plugin)
    {
    }

    public DialogResult EditAction(IActionSettings a)
    {
        // Expects settings made by CreateAction or ReadAction, which are
        // ActionSettingsConfiguration; any other IActionSettings makes the cast throw
        // InvalidCastException.
        return ShowEditorDialog((ActionSettingsConfiguration)a);
    }

    public DialogResult ShowEditorDialog(ActionSettingsConfiguration actionSettings)
    {
        return new AlertSettingsForm(actionSettings).ShowDialog();
    }

    public IActionSettings CreateAction(IAlarmSettings settings)
    {
        return new ActionSettingsConfiguration(this);
    }

    public IActionSettings ReadAction(IAlarmSettings settings, IBosMonConfigurationStorage store)
    {
        return new ActionSettingsConfiguration(this, store);
    }

    /// <summary>
    /// Joins non-empty parts with sep: with sb "a", sep ", " and str "b" the result is "a, b". An
    /// empty str leaves sb unchanged, and no separator goes before the first part. str must not be
    /// null, since its Length is read.
    /// </summary>
    void AppendStringIfNotEmpty(StringBuilder sb, string sep, string str)
    {
        if (str.Length > 0)
        {
            if (sb.Length > 0)
            {
                sb.Append(sep);
            }
            sb.Append(str);
        }
    }

    public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarm, string alarmId, AlarmEventArgs e)
    {
        // Resolves and caches the extension index first, before the enabled check; the returned
        // value is not used in this method.
        GetExtensionIndex();

        if (!actionSettings.Enabled) return;

        ITelegram tg = e.GetAdditionalData<ITelegram>();
        IVariablesCollection varsCol = e.GetAdditionalData<IVariablesCollection>();

        ActionSettingsConfiguration settings = (ActionSettingsConfiguration)actionSettings;
        // The value from GetSelectedIndex is matched against each window's Id, not used as a list
        // position.
        WebbrowserForm window = FindWindow(settings.GetSelectedIndex());

        // No matching window: the alarm id is logged and no action runs.
        if (window == null)
        {
            BosMon.Instance.Host.ProtocolMessage(StringResources.Get(835306602) +
                alarmId + StringResources.Get(835306807));
            return;
        }

        // A mode value other than these two falls through the switch and does nothing.
        switch (settings.GetMode())
        {
            case ActionSettingsConfiguration.ActionMode.StopOrNavigate:
                BosMon.Instance.Host.ProtocolMessage(StringResources.Get(835306602) + alarmId + StringResources.Get(835306867));
                // BeginInvoke queues StopOrNavigate to run on the thread that owns the main form
                // and returns at once, without waiting for it.
                BosMon.Instance.Host.GetMainFrm().BeginInvoke(new System.Action(window.StopOrNavigate));
                return;
            case ActionSettingsConfiguration.ActionMode.OpenUrl:
                // The log shows the stored text before its variables are replaced.
                BosMon.Instance.Host.ProtocolMessage(StringResources.Get(835306602) + alarmId + StringResources.Get(835306920) +
                    settings.GetText() + StringResources.Get(835306930));
                // The Uri is built here on the calling thread, so text that does not parse as an
                // absolute URI throws before anything is queued.
                string url = varsCol.ReplaceVariables(settings.GetText());
                Form mainForm = BosMon.Instance.Host.GetMainFrm();
                mainForm.BeginInvoke(new Action<Uri>(window.OpenUrl), new Uri(url));
                return;
        }
    }

    public void ExecuteAlarmAction(int packetNum, string actionUID, IActionSettings actionSettings, IVariablesCollection varCol, ITelegram tg)
    {
        // The cast makes the argument an ActionSettingsConfiguration, so overload resolution picks
        // the private typed overload below instead of calling this method again.
        ExecuteAlarmAction(packetNum, actionUID, (ActionSettingsConfiguration)actionSettings, varCol, tg);
    }

    /// <summary>
    /// Runs the browser action on the window the settings name: opens its URL with the variables filled in, or stops or
    /// reloads the page (the typed overload the call above means).
    /// </summary>
    private void ExecuteAlarmAction(int packetNum, string actionUID, ActionSettingsConfiguration settings, IVariablesCollection varCol, ITelegram tg)
    {
        // Unlike ExecuteAction, this path calls the window on the current thread and logs nothing.
        // It also treats every mode other than OpenUrl as StopOrNavigate.
        WebbrowserForm window = FindWindow(settings.GetSelectedIndex());
        if (!settings.Enabled || window == null)
            return;
        if (settings.GetMode() == ActionSettingsConfiguration.ActionMode.OpenUrl)
            window.OpenUrl(new Uri(varCol.ReplaceVariables(settings.GetText())));
        else
            window.StopOrNavigate();
    }
    #endregion

    #region IDisposable Members

    private bool alreadyDisposed = false;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases nothing and only records that disposal happened, so repeated calls do nothing
    /// further.
    /// </summary>
    private void Dispose(bool Disposing)
    {
        if (!alreadyDisposed)
        {
            alreadyDisposed = true;
        }
    }

    #endregion
}
