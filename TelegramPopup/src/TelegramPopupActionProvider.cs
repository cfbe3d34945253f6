/*
 * Plugs a popup action into the telegram events system. It creates and reads AlarmSettingsTemplate
 * objects and opens ActionEditorForm to edit them. On each enabled alarm, it turns the telegram
 * and variables carried by the event into a TelegramNotification queued on its
 * PopupTelegramHandler. GetTelegramsPlugin and GetActionSettings return null until Init runs,
 * while the handler exists from construction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Plugins;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Prefs;

using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;


internal sealed class TelegramPopupActionProvider : IActionProvider, IDisposable
{
    private PopupTelegramHandler m_popuphandler;
    private DisplaySettings m_settings;
    private TelegramsEventsPlugin m_evplug;
    private bool m_initialized;
    private IBosMonConfigurationStorage m_storage;


    public TelegramPopupActionProvider()
    {
        // The handler is created here and never reassigned, so it is available to ExecuteAction
        // whether or not Init has run.
        m_popuphandler = new PopupTelegramHandler( this );
    }


    /// <summary>
    /// ActionId reads this static field, so every instance reports the same identifier.
    /// </summary>
    public static int DefaultActionId = 4;
    public int ActionId {
        get { return DefaultActionId; }
    }

    public string Name
    {
        get { return StringTable.GetString( -275997259 ); }
    }

    public string Description
    {
        get { return StringTable.GetString( -275997259 ); }
    }

    public string Category
    {
        get { return StringTable.GetString( -275997176 ); }
    }

    public Image Image
    {
        get { return ImageResources.GetBitmap(); }
    }


    public TelegramsEventsPlugin GetTelegramsPlugin()
    {
        return m_evplug;
    }


    public DisplaySettings GetActionSettings()
    {
        return m_settings;
    }


    protected IBosMonConfigurationStorage GetConfigurationStorage()
    {
        return m_storage;
    }


    protected void SetConfigurationStorage( IBosMonConfigurationStorage storage )
    {
        m_storage = storage;
    }


    public bool IsInitialized()
    {
        return m_initialized;
    }


    protected void SetInitialized( bool initialized )
    {
        m_initialized = initialized;
    }


    public void Init( IBosMonConfigurationStorage storage, TelegramsEventsPlugin evplug )
    {
        // Both arguments are required. If either is null, nothing is stored and the provider stays
        // uninitialised.
        if ( evplug == null || storage == null ) {
            throw new BosMonArgumentNullException();
        }
        m_storage = storage;
        m_evplug = evplug;
        m_initialized = true;
        // DisplaySettings is built from the same storage and replaces any earlier instance if Init
        // is called again.
        m_settings = new DisplaySettings( storage );
    }


    public DialogResult ShowActionDialog( AlarmSettingsTemplate settings )
    {
        ActionEditorForm dialog = new ActionEditorForm( this, settings );
        return dialog.ShowDialog();
    }


    public DialogResult EditAction( IActionSettings settings )
    {
        // Only AlarmSettingsTemplate instances can be edited; any other settings type throws.
        AlarmSettingsTemplate s = settings as AlarmSettingsTemplate;
        if ( s == null ) {
            throw new BosMonArgumentException();
        }
        return ShowActionDialog( s );
    }


    /// <summary>
    /// Each call yields a fresh template bound to this provider.
    /// </summary>
    public IActionSettings CreateAction( IAlarmSettings alarm )
    {
        return new AlarmSettingsTemplate( this );
    }


    public IActionSettings ReadAction( IAlarmSettings alarm, IBosMonConfigurationStorage storage )
    {
        return new AlarmSettingsTemplate( this, storage );
    }


    public void ExecuteAction( IActionSettings settings, AlarmEvent evdata, string action_descr, AlarmEventArgs additional )
    {
        // Disabled actions return before any event data is read.
        if ( !settings.Enabled ) {
            return;
        }
        ITelegram telegram = additional.GetAdditionalData<ITelegram>();
        IVariablesCollection vars = additional.GetAdditionalData<IVariablesCollection>();

        // This direct cast throws InvalidCastException for any settings type other than
        // AlarmSettingsTemplate.
        AlarmSettingsTemplate ex_settings = (AlarmSettingsTemplate) settings;
        TelegramNotification alarmdata = new TelegramNotification( evdata.Id, telegram, vars, ex_settings );

        // Each enabled alarm adds one notification, and displaying it is left to the handler.
        m_popuphandler.Add( alarmdata );
    }


    public void Dispose() {
    }
}
