/*
 * Hosts a browser control in an MDI child window whose title, docking, start address, script error
 * suppression and timed reload come from a per-window configuration object. The constructor builds
 * the controls, puts the browser into the panel and hooks the navigation events.
 * ApplyConfiguration runs on Load and again after the settings dialog is accepted. The isLoading
 * flag is set when navigation starts and cleared when it ends; StopOrNavigate reads it to decide
 * whether the go button stops loading or loads the typed address. Deleting the window removes its
 * configuration from the controller's storage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;
using MiscWindows;
using Webbrowser;

/// <summary>
/// MDI child hosting an embedded browser with an address bar, a combined stop/go button and an
/// optional timed reload.
/// </summary>
sealed class WebbrowserForm : BosMonMdiForm, IWebbrowserForm
{
    private WebbrowserControl browser;
    private BrowserConfiguration configuration;
    private WindowPluginController controller;
    /// <summary>
    /// True from a Navigating event until the next Navigated event; StopOrNavigate reads it.
    /// </summary>
    private Boolean isLoading;
    private IContainer components;
    private ContextMenuStrip contextMenu;
    private ToolStripMenuItem contextMenuItem;
    private TextBox urlTextBox;
    private Label urlLabel;
    private Button goButton;
    private ImageList imageList;
    private MenuStrip menuStrip;
    private ToolStripMenuItem windowMenuItem;
    private ToolStripMenuItem settingsMenuItem;
    private ToolStripMenuItem closeMenuItem;
    private Timer refreshTimer;
    private Panel browserPanel;

    public WebbrowserForm(WindowPluginController controller, BrowserConfiguration configuration) : base(StringResources.aum(835310257), configuration)
    {
        // Both arguments are stored and used later with no further checks, so a null for either is
        // rejected before any control is built.
        if (configuration == null || controller == null)
        {
            throw new BosMonArgumentNullException();
        }

        this.configuration = configuration;
        this.controller = controller;

        // This call must come first because it creates browserPanel, goButton and urlTextBox,
        // which the browser setup and the Navigating handler below use.
        InitializeComponent();

        browser = new WebbrowserControl();
        browserPanel.Controls.Add(browser);
        browser.Dock = DockStyle.Fill;
        browser.Navigating += (sender, e) =>
        {
            // Image 1 marks loading; browser_Navigated sets image 0 back. isLoading decides
            // whether the button stops or navigates.
            goButton.ImageIndex = 1;
            urlTextBox.Text = browser.Url;
            isLoading = true;
        };
        browser.Navigated += browser_Navigated;
        browser.Completed += browser_Completed;

        return;
    }

    public BrowserConfiguration GetConfiguration()
    {
        return configuration;
    }

    /// <summary>
    /// The Return handler of the address box catches a UriFormatException from here, but other
    /// callers such as refreshTimer_Tick receive it directly.
    /// </summary>
    public void NavigateTo(String url)
    {
        // Input lacking the marker string gets a prefix before parsing; text that still isn't a
        // valid URI makes the Uri constructor throw.
        if (!url.Contains(StringResources.aum(835310238)))
        {
            NavigateTo(new Uri(StringResources.aum(835310228) + url));
            return;
        }

        NavigateTo(new Uri(url));
    }

    public void NavigateTo(Uri uri)
    {
        browser.Navigate($"{uri}");
    }

    /// <summary>
    /// Runs on Load and again each time the settings dialog returns OK, so every step sets its
    /// value outright. For example, the timer is disabled whenever reload is off, so an interval
    /// set by an earlier call stops firing.
    /// </summary>
    private void ApplyConfiguration()
    {
        Text = configuration.WindowTitle;

        if (browser.BrowserControl is Webbrowser.Legacy.InternalWebbrowserControl legacyControl)
        {
            // Script error suppression applies only when the legacy browser control is in use.
            legacyControl.ScriptErrorsSuppressed = configuration.GetScriptErrorsSuppressed();
        }

        // With a fixed size the panel keeps its designed location and anchors; otherwise it fills
        // the client area.
        if (configuration.GetFixedSize())
        {
            browserPanel.Dock = DockStyle.None;
        }
        else
        {
            browserPanel.Dock = DockStyle.Fill;
        }

        if (!string.IsNullOrEmpty(configuration.GetUrl()))
        {
            // Each time settings are applied, the configured start address is loaded again if one
            // is set.
            browser.Navigate(configuration.GetUrl());
        }

        // The interval is configured in seconds and Timer takes milliseconds, e.g. 30 becomes
        // 30000; zero or less leaves the timer off.
        if (configuration.GetReload() && configuration.GetReloadSeconds() > 0)
        {
            refreshTimer.Interval = configuration.GetReloadSeconds() * 1000;
            refreshTimer.Enabled = true;
        }
        else
        {
            refreshTimer.Enabled = false;
        }
    }

    private void WebbrowserForm_Load(Object sender, EventArgs e)
    {
        ApplyConfiguration();
    }

    private void contextMenuItem_Click(Object sender, EventArgs e)
    {
        browser.Navigate(StringResources.aum(835310310));
    }

    /// <summary>
    /// The interface reports the configuration's Id and title rather than form properties, so the
    /// window is identified by its stored settings.
    /// </summary>
    int IWebbrowserForm.Id => configuration.Id;

    string IWebbrowserForm.Name => configuration.WindowTitle;

    FormWindowState IWebbrowserForm.WindowState
    {
        get => base.WindowState;
        set => base.WindowState = value;
    }

    public void OpenUrl(Uri uri)
    {
        browser.Navigate($"{uri}");

        // Restores a minimized window so a page opened by an alarm is visible.
        if (WindowState == FormWindowState.Minimized)
        {
            WindowState = FormWindowState.Normal;
        }
    }

    /// <summary>
    /// While a page loads this stops it; otherwise the address box text goes straight to the
    /// browser and skips the prefix check in NavigateTo(String).
    /// </summary>
    public void StopOrNavigate()
    {
        if (isLoading)
        {
            browser.Stop();
        }
        else
        {
            browser.Navigate(urlTextBox.Text);
        }
    }

    public void ShowConfiguration()
    {
        var dialog = new WindowPreferencesDialog2(configuration);

        // Any result other than OK leaves the window unchanged.
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            ApplyConfiguration();
        }
    }

    private void browser_Completed(object sender, WebBrowserDocumentCompletedEventArgs e)
    {
    }

    private void goButton_Click(object sender, EventArgs e)
    {
        StopOrNavigate();
    }

    private void browser_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
    {
        // This handler is not attached to any browser event in this class.
        if (e.CurrentProgress < e.MaximumProgress)
        {
            isLoading = false;
        }
    }

    /// <summary>
    /// Undoes what the Navigating handler set, so the next button click navigates again.
    /// </summary>
    private void browser_Navigated(Object sender, WebBrowserNavigatedEventArgs e)
    {
        goButton.ImageIndex = 0;
        isLoading = false;
    }

    private void closeMenuItem_Click(Object sender, EventArgs e)
    {
        Close();
    }

    private void settingsMenuItem_Click(Object sender, EventArgs e)
    {
        ShowConfiguration();
    }

    private void refreshTimer_Tick(Object sender, EventArgs e)
    {
        // The configured address takes precedence on each reload; otherwise the current page is
        // reloaded.
        if (!string.IsNullOrEmpty(configuration.GetUrl()))
        {
            NavigateTo(configuration.GetUrl());
        }
        else
        {
            // The current address goes through NavigateTo(String), so it gets the same prefix
            // check and can throw the same UriFormatException.
            NavigateTo(browser.Url);
        }
    }

    /// <summary>
    /// Deleting the window also drops its configuration from the plug-in's storage so it is not
    /// recreated.
    /// </summary>
    private void WebbrowserForm_FormDeleting(Object sender, EventArgs e)
    {
        var storage = controller.GetConfigStorage();

        storage.RemoveEntry(GetConfiguration());
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and wires the menus, button, timer and the Load and FormDeleting handlers; the
    /// browser itself is added later by the constructor. The menu strip is hidden, and its Window
    /// item uses MatchOnly merging, so Settings and Close appear under the matching item of the
    /// parent's menu.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        var resources = new MissingResourceManager(typeof(WebbrowserForm));
        contextMenu = new ContextMenuStrip(components);
        contextMenuItem = new ToolStripMenuItem();
        urlTextBox = new TextBox();
        urlLabel = new Label();
        imageList = new ImageList(components);
        menuStrip = new MenuStrip();
        windowMenuItem = new ToolStripMenuItem();
        settingsMenuItem = new ToolStripMenuItem();
        closeMenuItem = new ToolStripMenuItem();
        refreshTimer = new Timer(components);
        browserPanel = new Panel();
        goButton = new Button();
        contextMenu.SuspendLayout();
        menuStrip.SuspendLayout();
        SuspendLayout();

        contextMenu.ImageScalingSize = new System.Drawing.Size(18, 18);
        contextMenu.Items.AddRange(new ToolStripItem[] { contextMenuItem });
        contextMenu.Name = StringResources.aum(835309197);
        contextMenu.Size = new System.Drawing.Size(133, 28);

        contextMenuItem.Name = StringResources.aum(835310274);
        contextMenuItem.Size = new System.Drawing.Size(132, 24);
        contextMenuItem.Text = StringResources.aum(835310380);
        contextMenuItem.Click += new EventHandler(contextMenuItem_Click);

        urlTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        urlTextBox.Location = new System.Drawing.Point(60, 3);
        urlTextBox.Name = StringResources.aum(835310393);
        urlTextBox.Size = new System.Drawing.Size(543, 20);
        urlTextBox.TabIndex = 1;
        urlTextBox.KeyDown += new KeyEventHandler((sender, e) =>
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    NavigateTo(urlTextBox.Text);
                }
                catch (UriFormatException)
                {
                    // Text that is not a valid address is left in the box and not loaded.
                }
            }
        });

        urlLabel.AutoSize = true;
        urlLabel.Location = new System.Drawing.Point(0, 6);
        urlLabel.Name = StringResources.aum(835307394);
        urlLabel.Size = new System.Drawing.Size(54, 15);
        urlLabel.TabIndex = 2;
        urlLabel.Text = StringResources.aum(835310347);

        imageList.Images.AddRange(ImageResources.Blanks(3)); // the image stream of the missing .resx: blank images
        imageList.TransparentColor = System.Drawing.Color.Transparent;
        imageList.Images.SetKeyName(0, StringResources.aum(835310439));
        imageList.Images.SetKeyName(1, StringResources.aum(835310407));
        imageList.Images.SetKeyName(2, StringResources.aum(835310423));

        menuStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
        menuStrip.Items.AddRange(new ToolStripItem[] { windowMenuItem });
        menuStrip.Location = new System.Drawing.Point(0, 0);
        menuStrip.Name = StringResources.aum(835307301);
        menuStrip.Size = new System.Drawing.Size(655, 24);
        menuStrip.TabIndex = 4;
        menuStrip.Text = StringResources.aum(835307301);
        menuStrip.Visible = false;

        windowMenuItem.DropDownItems.AddRange(new ToolStripItem[] { settingsMenuItem, closeMenuItem });
        windowMenuItem.MergeAction = MergeAction.MatchOnly;
        windowMenuItem.MergeIndex = 3;
        windowMenuItem.Name = StringResources.aum(835309388);
        windowMenuItem.Size = new System.Drawing.Size(70, 20);
        windowMenuItem.Text = StringResources.aum(835306547);

        settingsMenuItem.Name = StringResources.aum(835307284);
        settingsMenuItem.Size = new System.Drawing.Size(191, 26);
        settingsMenuItem.Text = StringResources.aum(835307337);
        settingsMenuItem.Click += new EventHandler(settingsMenuItem_Click);

        closeMenuItem.Name = StringResources.aum(835307344);
        closeMenuItem.Size = new System.Drawing.Size(191, 26);
        closeMenuItem.Text = StringResources.aum(835309456);
        closeMenuItem.Click += new EventHandler(closeMenuItem_Click);

        refreshTimer.Tick += new EventHandler(refreshTimer_Tick);

        browserPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        browserPanel.Location = new System.Drawing.Point(3, 29);
        browserPanel.Name = StringResources.aum(835310527);
        browserPanel.Size = new System.Drawing.Size(649, 471);
        browserPanel.TabIndex = 5;

        goButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        goButton.Image = (Image)resources.GetObject(StringResources.aum(835310465));
        goButton.Location = new System.Drawing.Point(609, 1);
        goButton.Name = StringResources.aum(835310571);
        goButton.Size = new System.Drawing.Size(43, 22);
        goButton.TabIndex = 3;
        goButton.UseVisualStyleBackColor = true;
        goButton.Click += new EventHandler(goButton_Click);

        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(655, 501);
        Controls.Add(browserPanel);
        Controls.Add(menuStrip);
        Controls.Add(goButton);
        Controls.Add(urlLabel);
        Controls.Add(urlTextBox);
        Icon = (Icon)resources.GetObject(StringResources.aum(835307488));
        MainMenuStrip = menuStrip;
        Name = StringResources.aum(835310587);
        StartPosition = FormStartPosition.CenterParent;
        Text = StringResources.aum(835307423);
        FormDeleting += new EventHandler(WebbrowserForm_FormDeleting);
        this.Load += new EventHandler(WebbrowserForm_Load);

        contextMenu.ResumeLayout(false);
        menuStrip.ResumeLayout(false);
        menuStrip.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
