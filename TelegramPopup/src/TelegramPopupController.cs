/*
 * Ties the popup plugin's parts together. The constructor builds the appearance configuration, the
 * telegram commands and the settings page, and adds a TelegramPopupActionProvider to the shared
 * action list. Start registers the settings page and commands and creates the popup manager. The
 * manager runs while the main window is minimised and stops otherwise. Stop undoes Start, and
 * Dispose calls Stop once.
 */
using System;
using System.Windows.Forms;
using TelegramPopup;


internal sealed class TelegramPopupController : IDisposable {
    private TelegramPopupManager m_msgwindow;
    private bool m_disposed;
    private TelegramPopupPlugin m_evplug;
    private NotificationSettingsControl m_configpage;
    private AppearanceConfiguration m_config;
    private GenerateTelegramsCommand m_methods;
    private TelegramPopupActionProvider m_actionprovider;


    public TelegramPopupController( TelegramPopupPlugin evplug )
    {
        if ( evplug == null ) {
            throw new BosMon.Exceptions.BosMonArgumentNullException();
        }
        m_config = new AppearanceConfiguration( evplug.ConfigurationStorage );
        m_evplug = evplug;
        m_methods = new GenerateTelegramsCommand( this );
        m_configpage = new NotificationSettingsControl( this );
        // The provider is created and added only when this controller has none yet, so one
        // controller adds at most one provider.
        EnsureThatActionIsRegistered();
    }


    public TelegramPopupPlugin GetPlugin()
    {
        return m_evplug;
    }


    public AppearanceConfiguration GetConfiguration()
    {
        return m_config;
    }


    public TelegramPopupManager GetPopupWindow()
    {
        return m_msgwindow;
    }


    private void RegisterConfigDialog()
    {
        GetPlugin().PluginHost.RegisterConfigPage( StringTable.GetString( -275996983 ),
                                                   StringTable.GetString( -275996933 ), m_configpage );
    }


    private void UnregisterConfigDialog()
    {
        if ( m_configpage == null ) {
            return;
        }

        GetPlugin().PluginHost.UnRegisterConfigPage( m_configpage );
    }


    private void EnsureThatActionIsRegistered()
    {
        if ( m_actionprovider == null ) {
            m_actionprovider = new TelegramPopupActionProvider();
            TelegramsEvents.Actions.ActionProviders.Add( m_actionprovider );
        }
    }


    /// <summary>
    /// Before Start and after Stop there is no manager, so resize events are ignored.
    /// </summary>
    private void OnMainWindowResize( object sender, EventArgs e )
    {
        if ( GetPopupWindow() == null ) {
            return;
        }

        FormWindowState state = GetPlugin().PluginHost.GetMainFrm().WindowState;
        // Restoring or maximising the main window stops the popups; only minimising starts them.
        if ( state != FormWindowState.Minimized ) {
            m_msgwindow.Stop();
            return;
        }

        m_msgwindow.Start();
    }


    public void Start()
    {
        RegisterConfigDialog();

        m_msgwindow = new TelegramPopupManager( this );
        // Popup activity follows later window state changes. A window that is already minimised at
        // Start starts nothing until it is resized again.
        GetPlugin().PluginHost.GetMainFrm().Resize += OnMainWindowResize;

        m_methods.RegisterMethods();
    }


    public void Stop()
    {
        UnregisterConfigDialog();
        m_methods.UnregisterMethods();

        GetPlugin().PluginHost.GetMainFrm().Resize -= OnMainWindowResize;
        // This null check lets Stop run when Start never ran or Stop already ran.
        if ( m_msgwindow != null ) {
            m_msgwindow.Dispose();
            m_msgwindow = null;
        }
    }


    public void Dispose()
    {
        Dispose( true );
        GC.SuppressFinalize( this );
    }


    private void Dispose( bool disposing )
    {
        // The flag makes repeated Dispose calls do nothing, so Stop runs at most once through
        // Dispose.
        if ( m_disposed ) {
            return;
        }

        if ( disposing ) {
            Stop();
        }

        m_disposed = true;
    }
}
