using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

/// <summary>
/// Das PlugIn für die Weitergabe von Telegrammen an Handler.
/// </summary>
internal sealed class TelegramHandlerActionProvider : ActionProvider, IActionProvider
{

    /// <summary>
    /// This holds the most recently constructed instance. GetInstance returns null until a
    /// constructor has run, and a later instance replaces an earlier one.
    /// </summary>
    private static TelegramHandlerActionProvider me;

    private CloseHub[] _sources;

    /// <summary>
    /// Konstruktor.
    /// </summary>
    public TelegramHandlerActionProvider()
    {
        me = this;
    }

    /// <summary>
    /// Liefert Instanz
    /// </summary>
    /// <returns>Instanz</returns>
    public static TelegramHandlerActionProvider GetInstance()
    {
        return me;
    }

    #region IActionProvider Member
    /// <summary>
    /// Aktions-ID. Wird verwendet um zu unterscheiden um welche Aktion es sich handelt
    /// </summary>
    public int ActionId => EventIds.WEBSERVER_ID;

    /// <summary>
    /// Der Name, der in der GUI angezeigt wird.
    /// </summary>
    public string Name => "Über Server bereitstellen"; // the code said "E-Mail" (id 9's name); the namespaced copy of id 6 names it so

    /// <summary>
    /// Die Beschreibung, die in der GUI angezeigt wird.
    /// </summary>
    public string Description => "Über Server bereitstellen";

    /// <summary>
    /// Die Kategorie der Aktion
    /// </summary>
    public string Category => new BosMonString(001, 320).ToString(); //Network

    /// <summary>
    /// Icon der Aktion
    /// </summary>
    public Image Image => ActionIcons.amv();

    /// <summary>
    /// Gibt alle Handler zurück, an die Telegramme weitergegeben werden.
    /// </summary>
    /// <returns>Handler-Array</returns>
    public CloseHub[] GetHandlers()
    {
        // This returns null until SetHandlers is called. The array is stored and returned exactly
        // as passed.
        return _sources;
    }

    /// <summary>
    /// Setzt die Handler, an die Telegramme weitergegeben werden.
    /// </summary>
    /// <param name="sources">Handler</param>
    public void SetHandlers(CloseHub[] sources)
    {
        // The reference is kept, not a copy, so later changes to the caller's array reach
        // ExecuteAction.
        this._sources = sources;
    }

    /// <summary>
    /// Zeigt den Dialog zum Bearbeiten der Aktion.
    /// </summary>
    /// <param name="action">Aktion.</param>
    /// <returns>Ergebnis des Dialogs.</returns>
    public DialogResult ShowActionEditor(AlarmActionSettings action)
    {
        AlarmSettingsDialog form = new AlarmSettingsDialog(this, action);
        return form.ShowDialog();
    }

    /// <summary>
    /// Ändern einer bestehenden Aktion
    /// </summary>
    /// <param name="action">Aktion.</param>
    public DialogResult EditAction(TelegramsEvents.Prefs.IActionSettings action)
    {
        // Only AlarmActionSettings is accepted. Any other settings type, or null, throws instead
        // of opening an editor.
        AlarmActionSettings localAction = action as AlarmActionSettings;
        if (localAction == null)
            throw new BosMonArgumentException();

        return ShowActionEditor(localAction);
    }

    /// <summary>
    /// Erzeugt ein neue Aktion.
    /// </summary>
    /// <param name="a">Alarm-Einstellungen.</param>
    /// <returns>Aktions-Einstellungen.</returns>
    public TelegramsEvents.Prefs.IActionSettings CreateAction(TelegramsEvents.Prefs.IAlarmSettings a)
    {
        return new AlarmActionSettings(this, a);
    }

    /// <summary>
    /// Liest von einem Stream Aktions-Einstellungen.
    /// </summary>
    /// <param name="a">Alarm-Einstellungen.</param>
    /// <param name="reader">Stream.</param>
    /// <returns>Aktions-Einstellungen.</returns>
    public TelegramsEvents.Prefs.IActionSettings ReadAction(TelegramsEvents.Prefs.IAlarmSettings a, IBosMonConfigurationStorage reader)
    {
        return new AlarmActionSettings(this, a, reader);
    }

    /// <summary>
    /// Führt die Aktion aus.
    /// </summary>
    /// <param name="action">Aktions-Einstellungen.</param>
    /// <param name="evt">Ereignis.</param>
    /// <param name="name">Name der aufgetretenen Ereignis.</param>
    /// <param name="args">Ereignis-Argumente.</param>
    public void ExecuteAction(TelegramsEvents.Prefs.IActionSettings action, AlarmEvent evt, string name, AlarmEventArgs args)
    {
        // This cast runs before the null check. A settings object of the wrong type therefore
        // throws even when the event carries no telegram.
        ITelegram telegram = args.GetAdditionalData<ITelegram>();
        AlarmActionSettings localAction = (AlarmActionSettings)action;
        if (telegram == null)
            return;

        // Nothing is sent when the action is disabled or no handlers are set.
        if (localAction.Enabled && GetHandlers() != null)
        {
            // SendAsync is called for each handler in array order, and its result is not awaited.
            // One telegram reaches all handlers without waiting for any of them.
            foreach (CloseHub handler in GetHandlers())
                handler.SendAsync(telegram);
        }
    }
    #endregion
}
