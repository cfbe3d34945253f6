/*
 * Provides an alarm action that takes the location carried by the alarm's telegram and opens it in
 * a map window held by the controller. Settings are created, read and edited through
 * ActionSettings and ActionSettingsForm. On execution the provider looks up the location extension
 * index and caches it, then picks the map window: the single window if only one exists, otherwise
 * the one whose Id equals the settings' storage index. ExecuteAction reports a missing location or
 * window to the host protocol, while ExecuteAction2 just does nothing in those cases.
 */
#pragma warning disable CS1591
using System;
using System.Windows.Forms;
using BosMon.Data.Location;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Prefs;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed partial class AlarmActionProvider : IActionProvider, IDisposable
{
    #region Fields

    private WindowPluginController controller;
    private bool disposed;
    /// <summary>
    /// A value below zero means the index has not been looked up yet. GetLocationExtensionIndex
    /// queries again on every call until it holds a non-negative result.
    /// </summary>
    private int locationExtensionIndex = -1;

    #endregion

    #region Constructors / Finalizers

    public AlarmActionProvider( WindowPluginController controller )
    {
        this.controller = controller;
    }

    #endregion

    #region Properties

    public WindowPluginController GetAlarmSettings()
    {
        return this.controller;
    }

    public string Name
    {
        get { return StringResources.GetString( 835306542 ); }
    }

    public string Description
    {
        get { return StringResources.GetString( 835306542 ); }
    }

    public string Category
    {
        get { return StringResources.GetString( 835306547 ); }
    }

    public System.Drawing.Image Image
    {
        get { return ImageResources.GetActionImage(); }
    }

    public int ActionId
    {
        // Not stored: each read recomputes the value through ComputeActionId from a resource
        // string.
        get { return ComputeActionId(); }
    }

    #endregion

    #region Methods

    public static int ComputeActionId()
    {
        return BosMon.Utils.Misc.CreateUID( StringResources.GetString( 835306509 ) );
    }

    private MapWindow FindMapWindow( int id )
    {
        // With exactly one window, that window is returned whatever the id. With several, the
        // first whose Id equals id is returned. For windows with Ids 3 and 7, id 7 gives the
        // second window and id 5 gives null. A null array also gives null.
        MapWindow[] windows = controller.GetServerWindows();
        if( windows != null )
        {
            if( windows.Length == 1 )
                return windows[0];

            foreach( MapWindow window in windows )
            {
                if( window.Id == id )
                    return window;
            }
        }

        return null;
    }

    private int GetLocationExtensionIndex()
    {
        if( locationExtensionIndex < 0 )
            locationExtensionIndex = TelegramExtensionManager.GetExtIndex( StringResources.GetString( 835306523 ) );

        return locationExtensionIndex;
    }

    public void Init( IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin )
    {
    }

    public DialogResult EditAction( IActionSettings settings )
    {
        return ShowSettingsDialog( (ActionSettings)settings );
    }

    public DialogResult ShowSettingsDialog( ActionSettings settings )
    {
        var form = new ActionSettingsForm( settings );
        return form.ShowDialog();
    }

    public IActionSettings CreateAction( IAlarmSettings alarmSettings )
    {
        return new ActionSettings( this );
    }

    public IActionSettings ReadAction( IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage )
    {
        return new ActionSettings( this, storage );
    }

    public void ExecuteAction( IActionSettings settings, AlarmEvent alarmEvent, string alarmName, AlarmEventArgs args )
    {
        // Must come first, because the lookup below reads the locationExtensionIndex field
        // directly instead of calling this method.
        GetLocationExtensionIndex();
        if( !settings.Enabled )
            return;

        ITelegram telegram = args.GetAdditionalData<ITelegram>();
        args.GetAdditionalData<IVariablesCollection>();
        ActionSettings actionSettings = (ActionSettings)settings;

        // The as cast gives null when the extension at that index is not an ILocation. That case
        // is logged with the alarm name and ends the action.
        ILocation location = telegram.Extensions[locationExtensionIndex] as ILocation;
        if( location == null )
        {
            BosMon.Instance.Host.ProtocolMessage( StringResources.GetString( 835306602 ) + alarmName + StringResources.GetString( 835306622 ) );
            return;
        }

        // The storage index from the settings serves as the map window Id that FindMapWindow
        // matches.
        MapWindow window = FindMapWindow( actionSettings.GetStorageIndex() );
        if( window == null )
        {
            BosMon.Instance.Host.ProtocolMessage( StringResources.GetString( 835306602 ) + alarmName + StringResources.GetString( 835306665 ) );
            return;
        }

        window.OpenLocation( location, true );
    }

    public void ExecuteAction2( int id, string text, IActionSettings settings, IVariablesCollection variables, ITelegram telegram )
    {
        // The explicit cast selects the private typed overload below. Settings of any other
        // IActionSettings type throw InvalidCastException here.
        ExecuteAction2( id, text, (ActionSettings)settings, variables, telegram );
    }

    /// <summary>
    /// Opens the telegram's location in the map window the settings name (the typed overload the call above means).
    /// </summary>
    private void ExecuteAction2( int id, string text, ActionSettings settings, IVariablesCollection variables, ITelegram telegram )
    {
        if( !settings.Enabled )
            return;
        // Unlike ExecuteAction, this path logs nothing; it returns quietly when either the
        // location or the window is missing.
        ILocation location = telegram.Extensions[GetLocationExtensionIndex()] as ILocation;
        MapWindow window = FindMapWindow( settings.GetStorageIndex() );
        if( location != null && window != null )
            window.OpenLocation( location, true );
    }

    public void Dispose()
    {
        Dispose( true );
        GC.SuppressFinalize( this );
    }

    private void Dispose( bool disposing )
    {
        // Dispose only sets the flag, so calling it again has no further effect.
        if( !disposed )
            disposed = true;
    }

    #endregion
}
#pragma warning restore CS1591
