using System;
using System.Collections.Generic;
using System.Drawing;

using System.Windows.Forms;

using BosMon;
using BosMon.Gui;
using BosMon.Plugins;
using BosMon.Exceptions;

using TetraInput;
using TetraInput.Models;

using TetraUI;

/// <summary>
/// initializes state of ui-element groups
/// tracks creation and destruction of ui-elements
/// </summary>
internal sealed class PluginHost {
    private BosMon.Plugins.IBosMonHost iHost;
    private AppConfiguration iConfiguration;
    private ToolStripMenuItem

          iStatusMenuItem
        , iFormMenuItem
        , iTerminalMenuItem
        , iGrafMenuItem;

    private SdsTemplatesControl iPageTinaForm;

    private DeviceInfoForm iShowTerminalForm;

    private List<TalkingInfoForm> iStatusesForms = new List<TalkingInfoForm>();

    private List<TetraGroupsForm> iTerminalForms = new List<TetraGroupsForm>();

    private List<TelegramLogForm> iFormsForms = new List<TelegramLogForm>();

#if CELL_MONITOR // the cell monitor (MainForm) is left out: nothing opens it
    private List<MainForm> iPageGraphForms = new List<MainForm>();
#endif

    private HttpPagesHandler iConfigurationStorage = new HttpPagesHandler();

    public PluginHost(TetraUIPlugin aPlugin) {
        // The host is required. Construction fails when BosMon has no host instance.
        iHost = BosMon.Instance.Host ?? throw new BosMonArgumentNullException(); ;
        iConfiguration = new AppConfiguration(aPlugin.ConfigurationStorage);
    }

    public AppConfiguration GetConfigStore() {
        return iConfiguration;
    }

    public HttpPagesHandler GetLayoutStore() {
        return iConfigurationStorage;
    }

    /// <summary>
    /// The status-icon hook and menu come first. Saved windows are restored last, so each group
    /// opens after the host UI is set up.
    /// </summary>
    public void Start() {
        InitStatusIcon();
        InitMenu();
        InitConfigurationPage();
        InitStatusForms();
        InitFormForms();
        InitTerminals();
    }

    /// <summary>
    /// The status-icon handler is removed near the end, and the graphical monitor list is cleared
    /// last. Order otherwise mirrors Start.
    /// </summary>
    public void Stop() {
        CleanupMenu();
        CleanupConfigurationPage();
        CleanupStatusForms();
        CleanupFormForms();
        CleanupTerminals();
        CleanupStatusIcon();
        CleanupPageGraphicalMonitors();
    }

    /// <summary>
    /// overall configuration of plugin
    /// </summary>
    private void InitConfigurationPage() {
        iPageTinaForm = new SdsTemplatesControl(this);
        iHost.RegisterConfigPage("tetra_BDK01", @"Online aktualisieren: TetraUI", iPageTinaForm);
    }

    /// <summary>
    /// overall configuration of plugin
    /// </summary>
    private void CleanupConfigurationPage() {
        // The page is unregistered only if Start created it, so calling Stop without Start skips
        // this step.
        if (iPageTinaForm != null) {
            iHost.UnRegisterConfigPage(iPageTinaForm);
        }
    }

    /// <summary>
    /// depends on plugin-classes
    /// </summary>
    private void InitStatusIcon() {
        TetraInput.TetraInputPlugin.StatusIconClick += TetraInput_StatusIconClick;
    }

    /// <summary>
    /// depends on plugin-classes
    /// </summary>
    private void CleanupStatusIcon() {
        TetraInput.TetraInputPlugin.StatusIconClick -= TetraInput_StatusIconClick;
    }

    private void TetraInput_StatusIconClick(object sender, StatusIconClickEventArgs e) {
        // The sender is cast to ToolStripItem without a check, so the event must always be raised
        // by a tool strip item, or this throws.
        var iStatusIcon = (ToolStripItem)sender;

        // A second click on the same port's icon closes the open popup and shows nothing, so the
        // icon toggles it. A click from another port closes the old popup and opens one for the
        // new port.
        if (iShowTerminalForm != null) {
            bool samePort = iShowTerminalForm.Port == e.Port;
            // The field is set to null right after Close, so it never points to a form that has
            // already closed.
            iShowTerminalForm.Close();
            iShowTerminalForm = null;
            if (samePort) {
                return;
            }
        }
        iShowTerminalForm = new DeviceInfoForm(e.Port);
        // This handler clears the field when the user closes the popup, so the next click opens a
        // fresh popup instead of touching a disposed one.
        iShowTerminalForm.FormClosed += IShowTerminalForm_FormClosed;
        Form mainFrm = iHost.GetMainFrm();
        // The popup's right edge is aligned with the icon's left edge. Its bottom sits one pixel
        // above the bottom of the main form's client area. For example, with the main form at
        // (100,50), client height 600, icon X 300, popup client width 250 and height 200, it is
        // placed at (150,449).
        iShowTerminalForm.Location = new System.Drawing.Point(mainFrm.Location.X + iStatusIcon.Bounds.Location.X - iShowTerminalForm.ClientSize.Width, mainFrm.Location.Y + mainFrm.ClientSize.Height - iShowTerminalForm.Height - 1);
        iShowTerminalForm.Show(mainFrm);
    }

    //////////////////////////////////////////////////////
    /// menu-initialization

    private void InitMenu() {
        iStatusMenuItem = new ToolStripMenuItem("Tetra: neues Status-Bild");
        iStatusMenuItem.Click += IStatusMenuItem_Click;
        iHost.RegisterMenuItem(PluginMenu.FENSTER, iStatusMenuItem);

        iFormMenuItem = new ToolStripMenuItem("Tetra: neues Form-Bild");
        iFormMenuItem.Click += IFormMenuItem_Click;
        iHost.RegisterMenuItem(PluginMenu.FENSTER, iFormMenuItem);

        iTerminalMenuItem = new ToolStripMenuItem("Tetra-Monitor: neu");
        iTerminalMenuItem.Click += ITerminalMenuItem_Click;
        iHost.RegisterMenuItem(PluginMenu.FENSTER, iTerminalMenuItem);
    }

    private void InitTerminals() {
        System.Windows.Forms.Form iMax = null;
        foreach(var i in iConfiguration.GetTalkgroupConfigurations()) {
            // Each saved window is restored on its own. A failing entry is reported and skipped,
            // and the rest still open.
            try {
                if (i.WindowState == FormWindowState.Maximized) {
                    iMax = InitBosMonTetraTerminalForm(i, false);
                } else {
                    InitBosMonTetraTerminalForm(i, false);
                }
            } catch (Exception ex) {
                BosMonErrorBox.Show(ex);
            }
        }
        // Cycling through Normal and then Maximized re-applies the maximized state after all
        // restored windows are shown. Only the last maximized entry in the list gets this; a plain
        // re-assignment of Maximized would be a no-op.
        if (iMax != null) {
            iMax.WindowState = System.Windows.Forms.FormWindowState.Normal;
            iMax.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        }
    }

    private void InitStatusForms() {
        System.Windows.Forms.Form iMax = null;
        foreach(var i in iConfiguration.GetConfigurationEntries()) {
            try {
                if (i.WindowState == FormWindowState.Maximized) {
                    iMax = InitBosMonStatusForm(i, false);
                } else {
                    InitBosMonStatusForm(i, false);
                }
            } catch (Exception ex) {
                BosMonErrorBox.Show(ex);
            }
        }
        if (iMax != null) {
            iMax.WindowState = System.Windows.Forms.FormWindowState.Normal;
            iMax.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        }
    }

    private void InitFormForms() {
        System.Windows.Forms.Form iMax = null;
        foreach(var i in iConfiguration.GetChannelConfigurations()) {
            try {
                if (i.WindowState == FormWindowState.Maximized) {
                    iMax = InitBosMonTetraFormForm(i, false);
                } else {
                    InitBosMonTetraFormForm(i, false);
                }
            } catch (Exception ex) {
                BosMonErrorBox.Show(ex);
            }
        }
        if (iMax != null) {
            iMax.WindowState = System.Windows.Forms.FormWindowState.Normal;
            iMax.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        }
    }

    private void IFormMenuItem_Click(object sender, EventArgs e) {
        // Create on the collection makes a new configuration entry, and the new window is then
        // bound to it.
        var iBosMonTetraFormForm = iConfiguration.GetChannelConfigurations().Create();
        InitBosMonTetraFormForm(iBosMonTetraFormForm, true);
    }

    private void ITerminalMenuItem_Click(object sender, EventArgs e) {
        var iBosMonTetraTerminalForm = iConfiguration.GetTalkgroupConfigurations().Create();
        InitBosMonTetraTerminalForm(iBosMonTetraTerminalForm, true);
    }

    private void IStatusMenuItem_Click(object sender, EventArgs e) {
        var iBosMonStatusForm = iConfiguration.GetConfigurationEntries().Create();
        InitBosMonStatusForm(iBosMonStatusForm, true);
    }

    private TalkingInfoForm InitBosMonStatusForm(DisplayConfiguration aConfiguration, bool aMaximize ) {
        var xForm = new TalkingInfoForm(this, aConfiguration);
        xForm.FormClosed += IBosMonStatusForm_FormClosed;
        iStatusesForms.Add(xForm);
        xForm.Show();
        // Only windows opened from the menu show their settings at once. Restored windows pass
        // false and open without them.
        if (aMaximize) {
            xForm.ShowSettings();
        }
        return xForm;
    }

    private TelegramLogForm InitBosMonTetraFormForm(PreferencesForm aConfiguration, bool aMaximize ) {
        var xForm = new TelegramLogForm(this, aConfiguration);
        xForm.FormClosed += IBosMonTetraFormForm_FormClosed;
        iFormsForms.Add(xForm);
        xForm.Show();
        if (aMaximize) {
            xForm.ShowSettings();
        }
        return xForm;
    }

    private TetraGroupsForm InitBosMonTetraTerminalForm(MdiFormSettings aConfiguration, bool aMaximize ) {
        var xForm = new TetraGroupsForm(this, aConfiguration);
        xForm.FormClosed += IBosMonTetraTerminalForm_FormClosed;
        iTerminalForms.Add(xForm);
        xForm.Show();
        if (aMaximize) {
            xForm.ShowSettings();
        }
        return xForm;
    }

    private void IBosMonTetraTerminalForm_FormClosed(object sender, FormClosedEventArgs e) {
        var x = sender as TetraGroupsForm;
        // The handler is unhooked and the form is dropped from the list, so the list holds only
        // windows that are still open.
        x.FormClosed -= IBosMonTetraTerminalForm_FormClosed;
        iTerminalForms.Remove(x);
    }

    private void IBosMonTetraFormForm_FormClosed(object sender, FormClosedEventArgs e) {
        var x = sender as TelegramLogForm;
        x.FormClosed -= IBosMonTetraFormForm_FormClosed;
        iFormsForms.Remove(x);
    }

    private void IBosMonStatusForm_FormClosed(object sender, FormClosedEventArgs e) {
        var x = sender as TalkingInfoForm;
        x.FormClosed -= IBosMonStatusForm_FormClosed;
        iStatusesForms.Remove(x);
    }

    /// <summary>
    /// This clears only the tracking list. The open windows are neither closed nor unhooked here.
    /// </summary>
    private void CleanupStatusForms() {
        iStatusesForms.Clear();
    }

    private void CleanupFormForms() {
        iFormsForms.Clear();
    }

    private void CleanupTerminals() {
        iTerminalForms.Clear();
    }

    private void CleanupPageGraphicalMonitors() {
#if CELL_MONITOR
        iPageGraphForms.Clear();
#endif
    }

    /// <summary>
    /// depends on plugin-classes.
    /// </summary>
    private void CleanupMenu() {
        iHost.UnregisterMenuItem(iStatusMenuItem);
        iHost.UnregisterMenuItem(iFormMenuItem);
        iHost.UnregisterMenuItem(iTerminalMenuItem);
        // iGrafMenuItem is never assigned in InitMenu, so it is checked for null. The other three
        // are unregistered without a check and assume InitMenu has run.
        if (iGrafMenuItem != null) {
            iHost.UnregisterMenuItem(iGrafMenuItem);
        }
    }

    private void IShowTerminalForm_FormClosed(object sernder, FormClosedEventArgs e)
    {
        iShowTerminalForm = null;
    }
}
