/*
 * Central controller of the plugin. Construction builds LayoutSettings from the plugin's
 * configuration storage and a BackgroundDispatcher, and stores the instance in a static field that
 * Current returns. Subscribe runs once until the matching Unsubscribe: it adds a Plugins-menu
 * item, opens a MainForm for each saved window configuration, and listens for description changes
 * so open views refresh. A menu click adds a new window configuration and opens its form in edit
 * mode. Closed forms remove themselves from the tracked list. Dispose unsubscribes and unregisters
 * the settings page, once only.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BosMon;
using BosMon.Exceptions;
using BosMon.Data.Processors;
using BosMon.Gui;

using AddTelegramDescriptions;

using VehiclesWindow;

// Toolbar-resident main plugin controller
internal sealed class WindowController : IDisposable
{
    // The one and only instance of this class
    private static WindowController theInstance;

    private VehiclesWindowPlugin owner;
    private LayoutSettings settings;
    private HostPanel settingsCtrl;
    private ToolStripMenuItem menuIt;
    private BackgroundDispatcher dispatcher;

    /// <summary>
    /// A form is added in createNewForm and removed by formCloseHandler when it closes.
    /// </summary>
    private List<MainForm> forms = new List<MainForm>();

    /// <summary>
    /// Guards Subscribe and Unsubscribe, so repeated calls neither add a second menu item or
    /// handler nor remove them twice.
    /// </summary>
    private bool hooked = false;
    private bool disposed = false;

    // Controller constructor
    public WindowController(VehiclesWindowPlugin owner)
    {
        if (owner is null)
        {
            throw new BosMonArgumentNullException();
        }

        this.owner = owner;
        this.settings = new LayoutSettings(this.owner.ConfigurationStorage);
        this.dispatcher = new BackgroundDispatcher();
        // Each new controller replaces the one that Current returns.
        theInstance = this;
        this.registerStringDatastore();
    }

    // Get pointer to the one and only instance of this class
    public static WindowController Current()
    {
        return theInstance;
    }

    // Get dispatcher instance
    public BackgroundDispatcher GetWindowCatalog()
    {
        return this.dispatcher;
    }

    // Get plugin instance
    public VehiclesWindowPlugin GetPlugin()
    {
        return this.owner;
    }

    // Get settings instance
    public LayoutSettings GetLayoutSettings()
    {
        return this.settings;
    }

    // Open all forms from storage, register menu item
    public void Subscribe()
    {
        if (!this.hooked)
        {
            this.registerMenuIt();
            this.createAllForms();
            AddTelegramDescriptionsPlugin.OnStatusModified += this.descChangedHandler;
            this.hooked = true;
        }
    }

    // Handler for external descriptions changed
    private void descChangedHandler(object sender, DescriptionsModifiedEventArgs e)
    {
        // The event can arrive on another thread. The handler re-invokes itself on the host's UI
        // thread and returns, so the refresh loop runs only on that thread.
        if (this.owner.PluginHost.InvokeRequired)
        {
            this.owner.PluginHost.Invoke(new Action<object, DescriptionsModifiedEventArgs>(this.descChangedHandler), sender, e);
            return;
        }

        foreach (VehicleStatusView f in ProductInfo.GetAllInstances())
        {
            f.RefreshLayout();
        }
    }

    // Forget all forms without storing, remove menu item
    public void Unsubscribe()
    {
        if (this.hooked)
        {
            // closeAllForms only empties the list. The forms themselves are not closed here.
            this.closeAllForms();
            this.unregisterMenuIt();
            AddTelegramDescriptionsPlugin.OnStatusModified -= this.descChangedHandler;
            this.hooked = false;
        }
    }

    private void registerStringDatastore()
    {
    }

    // Remove plugin window page from SettingsWindow control list
    private void unregisterConfigPage()
    {
        if (this.settingsCtrl != null)
        {
            this.owner.PluginHost.UnRegisterConfigPage(this.settingsCtrl);
            this.settingsCtrl = null;
        }
    }

    // Plugin menu
    private void registerMenuIt()
    {
        this.menuIt = new ToolStripMenuItem("Vehicles Monitor");
        this.menuIt.Click += this.menuItemOnClick;
        this.owner.PluginHost.RegisterMenuItem(MenuItemLocation.PluginsMenu, this.menuIt);
    }

    private void unregisterMenuIt()
    {
        if (this.menuIt != null)
        {
            this.menuIt.Click -= this.menuItemOnClick;
            this.owner.PluginHost.UnregisterMenuItem(this.menuIt);
            this.menuIt = null;
        }
    }

    // Create new plugin window form and display it
    private MainForm createNewForm(MdiFormSettings config, bool edit)
    {
        // Every form gets the host's main form and the event processor registered as
        // "status_processor".
        MainForm f = new MainForm(config, this, this.owner.PluginHost.GetMainFrm(), this.owner.PluginHost.GetEventProcessor<IVehicleStatusEventProcessor>("status_processor"));
        // The close handler is attached before Show, so a form closed at any point is removed from
        // the list.
        f.FormClosed += this.formCloseHandler;
        this.forms.Add(f);
        f.Show();
        // Only the menu path passes true. Forms restored from storage open without the settings
        // editor.
        if (edit)
        {
            f.EditSettings();
        }

        return f;
    }

    // Load saved plugin window instances from storage
    private void createAllForms()
    {
        Form lastMax = null;

        if (this.settings.GetWindowConfigurations() != null)
        {
            foreach (MdiFormSettings formCfg in this.settings.GetWindowConfigurations())
            {
                try
                {
                    // lastMax ends up holding the last maximized form in configuration order.
                    if (formCfg.WindowState == FormWindowState.Maximized)
                    {
                        lastMax = this.createNewForm(formCfg, false);
                    }
                    else
                    {
                        this.createNewForm(formCfg, false);
                    }
                }
                catch (Exception ex)
                {
                    // A failing window shows an error box, and the remaining windows are still
                    // created.
                    BosMonErrorBox.Show(ex);
                }
            }
        }

        if (lastMax != null)
        {
            // Setting Normal and then Maximized after all forms exist applies the maximize again
            // once the later forms have been shown.
            lastMax.WindowState = FormWindowState.Normal;
            lastMax.WindowState = FormWindowState.Maximized;
        }
    }

    // Drop all plugin window instances from list
    private void closeAllForms()
    {
        this.forms.Clear();
    }

    // Remove closed plugin window instance from list
    private void formCloseHandler(object sender, FormClosedEventArgs e)
    {
        MainForm f = sender as MainForm;

        if (f != null)
        {
            f.FormClosed -= this.formCloseHandler;
            this.forms.Remove(f);
        }
    }

    // Menu click handler, creates a new plugin window instance
    private void menuItemOnClick(object sender, EventArgs e)
    {
        // AddWindow creates the section and updates the stored count before the form exists, so
        // the new window is saved even if editing is cancelled.
        MdiFormSettings newCfg = this.settings.AddWindow();
        this.createNewForm(newCfg, true);
    }

    #region Interface IDisposable implementation

    public void Dispose()
    {
        // Disposal runs in full here, so finalization is suppressed.
        this.disposeImplementation(true);
        GC.SuppressFinalize(this);
    }

    private void disposeImplementation(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                this.Unsubscribe();
                this.unregisterConfigPage();
            }

            this.disposed = true;
        }
    }
    #endregion
}
