/*
 * An MDI child window that shows a web page from the host's HTTP server for one access-tag
 * configuration, or an alert label when that server is not running or no response profile is set.
 * Construction creates the browser control and registers a menu link, a template page, a settings
 * page, status channels, an access rule and, if tags exist, a tag mapping, all under one URL path
 * built from the trimmed window title. UnregisterPages removes them again, and ShowSettings
 * re-registers them after the options dialog, so a changed title moves every URL. On load the form
 * subscribes to the server status event and picks browser or label through SetContent. Status
 * changes arrive on another thread and are marshalled to the UI thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class BrowserMdiForm : global::BosMon.Gui.BosMonMdiForm
{
    private global::Webbrowser.WebbrowserControl wb;
	private AccessTagConfiguration conf;
	private WebBrowserPlugin plugin;
	private global::HttpPages.Menu.MenuLink filesystemMenuLink;
	private LocalTemplatePage windowPage;
	private SerializingApiPage settingsHttpPage;
	private AccountCachePage xmlStatusChannel;
	private AccountCachePage jsonStatusChannel;
    private global::BosMon.UserManagement.AccessRule accessRule;
    private global::BosMon.UserManagement.TagMapping tagMapping;
    /// <summary>
    /// Last server state applied by SetContent; the status handler compares against it so only a
    /// real change of state rebuilds the content.
    /// </summary>
    private bool isAlreadyRunning;
    /// <summary>
    /// Counts Timer_Tick calls; it is never reset, so once it reaches 2 every later tick stops the
    /// timer at once.
    /// </summary>
    private int counter;
    private global::System.ComponentModel.IContainer components;
    private global::System.Windows.Forms.MenuStrip mainMenu;
    private global::System.Windows.Forms.ToolStripMenuItem menuItemWindows;
    private global::System.Windows.Forms.ToolStripMenuItem menuItemQuit;
    private global::System.Windows.Forms.ToolStripMenuItem menuItemClose;
    private global::System.Windows.Forms.Label lblAlertText;
    private global::System.Windows.Forms.Timer timer;
    private global::System.Windows.Forms.ToolStripMenuItem menuItemCefBrowser;

    public BrowserMdiForm(WebBrowserPlugin s, AccessTagConfiguration c) : base(ResourceStringLoader.DecodeString(-151792054), c)
    {
        // Both arguments are required, because every later method uses conf and plugin
        // without checking them again.
        if (c == null || s == null) throw new global::BosMon.Exceptions.BosMonArgumentNullException();

        this.conf = c;
		this.plugin = s;
        // Order matters: InitializeComponent must create the label and menus before SetContent can
        // use them, and RegisterPages needs conf and plugin assigned because it reads the title
        // and the plugin's handler registry.
        this.InitializeComponent();
        this.CreateBrowser();
        this.RegisterPages();
    }
    
    private void SetText()
    {
        this.Text = this.conf.WindowTitle;
    }
    
    /// <summary>
    /// Erstellt das WebbrowserControl.
    /// </summary>
    public void CreateBrowser()
    {
        // The control is only created here; it stays outside the form's Controls until SetContent
        // finds the server running.
        this.wb = new global::Webbrowser.WebbrowserControl((global::Webbrowser.BrowserSettings)null);
    }
    
    /// <summary>
    /// Fügt das WebbrowserControl dem Form hinzu.
    /// </summary>
    private void AddWebbrowserControl()
    {
        // The Parent check keeps repeated SetContent(true) calls from adding the same control
        // twice; docking makes it fill the client area in place of the label.
        if (this.wb.Parent == null)
        {
            this.Controls.Add(this.wb);
            this.wb.Dock = global::System.Windows.Forms.DockStyle.Fill;
        }
    }
    
    /// <summary>
    /// Entfernt das WebbrowserControl vom Form.
    /// </summary>
    private void RemoveWebbrowserControl()
    {
        // Removing a control that is not in the collection does nothing, so this also works when
        // the browser was never added.
        this.Controls.Remove(this.wb);
    }
    
    /// <summary>
    /// Zeigt einen Text anstelle des Webbrowsers im Formular an.
    /// </summary>
    private void ShowText(string text)
    {
        // InitializeComponent adds the label at start; RemoveText takes it out while the browser
        // shows, so it has to be added back here.
        if (this.lblAlertText.Parent == null)
        {
            this.Controls.Add(this.lblAlertText);
        }
        this.lblAlertText.Text = text;
    }
    
    /// <summary>
    /// Entfernt den Text statt der Statusdaten aus dem Fenster.
    /// </summary>
    private void RemoveText()
    {
        this.Controls.Remove(this.lblAlertText);
    }
    
    /// <summary>
    /// Zeigt den Optionendialog des Bildschirms an.
    /// </summary>
    public void ShowSettings()
    {
        SettingsForm opsDialog = new SettingsForm(this.conf);
        if (opsDialog.ShowDialog(this) == global::System.Windows.Forms.DialogResult.OK)
        {
			// setting title text, because the setting can also be changed
			this.SetText();
			
			// update http handle pages
			this.UnregisterPages();
			// Unregistering first matters: RegisterPages overwrites the fields holding the
			// registered objects, so the old handlers, link and rule would otherwise stay
			// registered with no reference left to remove them.
			this.RegisterPages();

            // The content is re-evaluated because the response profile or title may have changed
            // in the dialog; the server name is the same one used in Load and in the status
            // handler.
            if (global::HttpServer.HttpServerPlugin.GetInstance().TryGetStartedServer(ResourceStringLoader.DecodeString(-151792018), out global::HttpServer.ServerInfo serverinfo))
            {
                this.SetContent(true, serverinfo.ListenAddress);
            }
            else
            {
                this.SetContent(false);
            }
        }
    }

    private string GetUrlEncodedTitle()
    {
        // Trimmed as in RegisterPages; URL encoding escapes reserved characters, e.g. the title
        // "My Window" becomes "My+Window".
        return global::System.Net.WebUtility.UrlEncode(this.conf.WindowTitle.Trim());
    }

    /// <summary>
    /// Entfernt den zuvor erstellten Handler.
    /// </summary>
    public void UnregisterPages()
    {
        // Each channel drops its HTTP and WebSocket handlers and then closes its open contexts;
        // each field is then set to null so a later call skips it.
        this.plugin.GetHandlerRegistry().RemoveMenuLink(this.filesystemMenuLink);
        if (this.xmlStatusChannel != null)
        {
            this.xmlStatusChannel.UnregisterHttpHandler();
            this.xmlStatusChannel.UnregisterWsHandler();
            this.xmlStatusChannel.CloseAllContexts();
            this.xmlStatusChannel = null;
        }
        if (this.jsonStatusChannel != null)
        {
            this.jsonStatusChannel.UnregisterHttpHandler();
            this.jsonStatusChannel.UnregisterWsHandler();
            this.jsonStatusChannel.CloseAllContexts();
            this.jsonStatusChannel = null;
        }
        if (this.settingsHttpPage != null)
        {
            this.settingsHttpPage.Unregister();
            this.settingsHttpPage = null;
        }
        if (this.windowPage != null)
        {
            this.windowPage.Unregister();
            this.windowPage = null;
        }
        // tagMapping exists only when the configuration had report account tags, hence the null
        // checks.
        if (this.tagMapping != null) this.tagMapping.Unregister();
        if (this.accessRule != null) this.accessRule.Unregister();
    }
    
    /// <summary>
    /// Erzeugt den Http-Handler.
    /// </summary>
    public void RegisterPages()
    {
        Assembly thisAssembly = Assembly.GetExecutingAssembly();
        // Every registration shares pageUrl: the same resource string on both sides of menuKey,
        // then the trimmed window title; each endpoint appends its own resource-loaded suffix.
        string pageUrl = ResourceStringLoader.DecodeString(-151792032) + MenuPagesModule.menuKey + ResourceStringLoader.DecodeString(-151792032)
            + this.conf.WindowTitle.Trim();
        
        var menuData = new Dictionary<string, object> {
            { ResourceStringLoader.DecodeString(-151792008), string.Empty }
        };
        // The returned link is kept so UnregisterPages can remove this exact instance; the link
        // and the template page use the same URL.
        this.filesystemMenuLink = this.plugin.GetHandlerRegistry().AddMenuLink(
            pageUrl + ResourceStringLoader.DecodeString(-151792118),
            this.conf.WindowTitle,
            ResourceStringLoader.DecodeString(-151792104));

        LocalTemplatePage editorPage = new LocalTemplatePage(
            ResourceStringLoader.DecodeString(-151792086) + this.conf.WindowTitle,
            thisAssembly,
            ResourceStringLoader.DecodeString(-151792079),
            menuData,
            ResourceStringLoader.DecodeString(-151791903));
        editorPage.RegisterAsPage(this.plugin.GetHandlerRegistry(), pageUrl + ResourceStringLoader.DecodeString(-151792118));
        this.windowPage = editorPage;

        // Exposes the configuration through AccountSerializable as JSON under the settings suffix
        // of pageUrl.
        SerializingApiPage settingsPage = new SerializingApiPage(
            ResourceStringLoader.DecodeString(-151791887),
            new global::BosMon.Data.Serialization.BosMonJsonSerializationWriterFactory(true, 0),
            new AccountSerializable(this.conf));
        settingsPage.RegisterAsPage(this.plugin.GetHandlerRegistry(), pageUrl + ResourceStringLoader.DecodeString(-151791973));
        this.settingsHttpPage = settingsPage;

        this.xmlStatusChannel = new AccountCachePage(
            this.conf,
            this.plugin.GetEventProcessor().DefaultGroup,
            new global::BosMon.Data.Serialization.BosMonXmlSerializationWriterFactory(global::BosMon.Data.Serialization.BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.SELF_CLOSING_TAG_INCLUDED_IN_START_TAG),
            pageUrl + ResourceStringLoader.DecodeString(-151791962),
            ResourceStringLoader.DecodeString(-151791946));

        this.jsonStatusChannel = new AccountCachePage(
            this.conf,
            this.plugin.GetEventProcessor().DefaultGroup,
            new global::BosMon.Data.Serialization.BosMonJsonSerializationWriterFactory(false, 0),
            pageUrl + ResourceStringLoader.DecodeString(-151791799),
            ResourceStringLoader.DecodeString(-151791784));
        // The WebSocket handler is attached to both the public and the private web server.
        this.jsonStatusChannel.RegisterHttpHandler(this.plugin.GetHandlerRegistry());
        this.jsonStatusChannel.RegisterWsHandler(new global::HttpServer.IBosMonWebServer[] { global::HttpServer.HttpServerPlugin.GetInstance().PublicWebserver, global::HttpServer.HttpServerPlugin.GetInstance().PrivateWebserver });

        // The rule is keyed by the configuration Id, allows both admin and user accounts, and is
        // parented to the plugin's rule from GetAccessRule, which is null until the plugin's
        // Initialize has run.
        this.accessRule = new global::BosMon.UserManagement.AccessRule(this.conf.Id, ResourceStringLoader.DecodeString(-151791773) + this.conf.WindowTitle + ResourceStringLoader.DecodeString(-151791861),
            new string[] { ResourceStringLoader.DecodeString(-151791845), ResourceStringLoader.DecodeString(-151791834), ResourceStringLoader.DecodeString(-151791818), ResourceStringLoader.DecodeString(-151791670), ResourceStringLoader.DecodeString(-151791652), ResourceStringLoader.DecodeString(-151791639), ResourceStringLoader.DecodeString(-151791632), ResourceStringLoader.DecodeString(-151791719), ResourceStringLoader.DecodeString(-151791706), ResourceStringLoader.DecodeString(-151792563), ResourceStringLoader.DecodeString(-151791719) + this.conf.WindowTitle + ResourceStringLoader.DecodeString(-151792557) },
            global::BosMon.UserManagement.AccountType.ADMIN | global::BosMon.UserManagement.AccountType.USER)
            { Parent = this.plugin.GetAccessRule() };
        this.accessRule.Register();

        // A tag mapping is created only for a non-null, non-empty tag array; it links those tags
        // to this access rule and to form settings whose Url is built from the title.
        if (this.conf.GetReportAccountTags() != null && this.conf.GetReportAccountTags().Length > 0)
        {
            this.tagMapping = new global::BosMon.UserManagement.TagMapping(this.conf.GetReportAccountTags(), new object[] { this.accessRule,
                new global::TelegramNetIO.Models.FormSettings{ Description = conf.WindowTitle, Type = 2,
                    Url = ResourceStringLoader.DecodeString(-151791719) + this.conf.WindowTitle + ResourceStringLoader.DecodeString(-151792536) } });
            this.tagMapping.Register();
        }
    }

    private void EditorForm_Load(object sender, EventArgs e)
    {
        // Subscribing here pairs with the unsubscribe in Dispose; the server may already be
        // running, so its current state is read once instead of waiting for an event.
        global::HttpServer.HttpServerPlugin.GetInstance().ServerStatusChangedEvent += this.ServerStatusChangedEventHandler;
        if (global::HttpServer.HttpServerPlugin.GetInstance().TryGetStartedServer(ResourceStringLoader.DecodeString(-151792018), out global::HttpServer.ServerInfo serverinfo))
        {
            this.SetContent(true, serverinfo.ListenAddress);
        }
        else
        {
            this.SetContent(false);
        }
        this.SetText();
    }
    
    private void ServerStatusChangedEventHandler(object sender, global::HttpServer.HttpServerStatusChangedEventArgs e)
    {
        if (e.ServerName == ResourceStringLoader.DecodeString(-151792018))
        {
            // Every state other than STARTED counts as not running.
            bool isRunning = e.State == global::HttpServer.HttpServerStatusChangedEventArgs.STATE.STARTED;
            // Repeated events carrying the state already shown are ignored, so the page is not
            // navigated again.
            if (isRunning != this.isAlreadyRunning)
            {
                // we must invoke, because ServerStateChanged is triggered by another thread here
                this.Invoke(new Action<bool, string>(this.SetContentFromServerThread), new object[] { isRunning, e.ListenAddress });
            }
        }
    }

    /// <summary>
    /// Setzt den Inhalt des EditorFormulars, je nach Umstand entweder eine Webbrowserseite oder einen Hinweistext
    /// auf den aktuellen Status der Http-Schnittstelle.
    /// </summary>
    private void SetContent(bool serverState, string listenAddress = null)
    {
        // Example: server started but no response profile takes the else branch and leaves
        // isAlreadyRunning false, so the next STARTED event differs from it and calls SetContent
        // again.
        if (serverState && this.conf.GetResponseProfile() != null) // alert text nur anzeigen, wenn http-server nicht gestartet, oder keine Schnittstelle für dieses Formular eingetragen ist
        {
            this.RemoveText();
            this.AddWebbrowserControl();
            // Navigation comes after the control is added, so the page loads into a control that
            // is already docked in the form.
            this.NavigateToEditorSite(listenAddress);

            this.isAlreadyRunning = true;
        }
        else
        {
            this.RemoveWebbrowserControl();
            this.ShowText(ResourceStringLoader.DecodeString(-151792609));

            this.isAlreadyRunning = false;
        }
    }

    /// <summary>
    /// Navigiert zur Seite mit Übergabe des Titels des Fensters.
    /// </summary>
    private void NavigateToEditorSite(string listenAddress)
    {
        string title = this.GetUrlEncodedTitle();
        // Example: with listen address A, menu key K and title "My Window", the URL is A, K, the
        // same resource string used in pageUrl, "My+Window" and a final resource suffix.
        this.wb.Navigate(listenAddress + MenuPagesModule.menuKey + ResourceStringLoader.DecodeString(-151792032) + title + ResourceStringLoader.DecodeString(-151792623));
    }

    /// <summary>
    /// DropdownButton_Schnittstelle_Optionen_Click.
    /// </summary>
    private void DropdownButton_Schnittstelle_Optionen_Click(object sender, EventArgs e)
    {
        this.ShowSettings();
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        this.counter++;
        if (this.counter >= 2)
        {
            this.timer.Stop();
        }
    }

    private void EditorForm_FormDeleting(object sender, EventArgs e)
    {
        // Removes this window's configuration from the storage that the plugin reads its sections
        // from when opening configured forms.
        this.plugin.GetConfigStorage().RemoveConfiguration(this.conf);
    }

    protected override void Dispose(bool disposing)
    {
        // The plugin instance outlives this form, so without unsubscribing its event would keep a
        // reference to the disposed form and still invoke its handler.
        if (disposing && global::HttpServer.HttpServerPlugin.GetInstance() != null)
        {
            global::HttpServer.HttpServerPlugin.GetInstance().ServerStatusChangedEvent -= this.ServerStatusChangedEventHandler;
        }
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Designer setup: the menu strip stays hidden and its Windows item merges into the parent's
    /// menu with MatchOnly at index 3. Its three entries open the settings dialog, close the form,
    /// and navigate again if the server is started. FormClosing unregisters all pages unless
    /// another handler cancelled the close.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new global::System.ComponentModel.Container();
        global::System.ComponentModel.ComponentResourceManager resources =
            new MissingResourceManager(typeof(BrowserMdiForm));
        this.mainMenu = new global::System.Windows.Forms.MenuStrip();
        this.menuItemWindows = new global::System.Windows.Forms.ToolStripMenuItem();
        this.menuItemQuit = new global::System.Windows.Forms.ToolStripMenuItem();
        this.menuItemClose = new global::System.Windows.Forms.ToolStripMenuItem();
        this.menuItemCefBrowser = new System.Windows.Forms.ToolStripMenuItem();
        this.lblAlertText = new System.Windows.Forms.Label();
        this.timer = new System.Windows.Forms.Timer(this.components);
        this.mainMenu.SuspendLayout();
        this.SuspendLayout();
        // 
        // mainMenu
        // 
        this.mainMenu.ImageScalingSize = new global::System.Drawing.Size(18, 18);
        this.mainMenu.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.menuItemWindows});
        this.mainMenu.Location = new global::System.Drawing.Point(0, 0);
        this.mainMenu.Name = ResourceStringLoader.DecodeString(-151792590);
        this.mainMenu.Size = new global::System.Drawing.Size(800, 24);
        this.mainMenu.TabIndex = 5;
        this.mainMenu.Text = ResourceStringLoader.DecodeString(-151792590);
        this.mainMenu.Visible = false;
        // 
        // menuItemWindows
        // 
        this.menuItemWindows.DropDownItems.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.menuItemQuit,
            this.menuItemClose,
            this.menuItemCefBrowser});
        this.menuItemWindows.MergeAction = global::System.Windows.Forms.MergeAction.MatchOnly;
        this.menuItemWindows.MergeIndex = 3;
        this.menuItemWindows.Name = ResourceStringLoader.DecodeString(-151792445);
        this.menuItemWindows.Size = new global::System.Drawing.Size(66, 20);
        this.menuItemWindows.Text = ResourceStringLoader.DecodeString(-151792414);
        // 
        // menuItemQuit
        // 
        this.menuItemQuit.Name = ResourceStringLoader.DecodeString(-151792396);
        this.menuItemQuit.Size = new global::System.Drawing.Size(173, 24);
        this.menuItemQuit.Text = ResourceStringLoader.DecodeString(-151792495);
        this.menuItemQuit.Click += new global::System.EventHandler(this.DropdownButton_Schnittstelle_Optionen_Click);
        // 
        // menuItemClose
        // 
        this.menuItemClose.Name = ResourceStringLoader.DecodeString(-151792455);
        this.menuItemClose.Size = new global::System.Drawing.Size(173, 24);
        this.menuItemClose.Text = ResourceStringLoader.DecodeString(-151792296);
        this.menuItemClose.Click += new System.EventHandler((sender, e) => { this.Close(); });
        // 
        // menuItemCefBrowser
        // 
        this.menuItemCefBrowser.Name = ResourceStringLoader.DecodeString(-151792277);
        this.menuItemCefBrowser.Size = new global::System.Drawing.Size(173, 24);
        this.menuItemCefBrowser.Text = ResourceStringLoader.DecodeString(-151792380);
        this.menuItemCefBrowser.Click += new System.EventHandler((sender, e) =>
        {
            if (global::HttpServer.HttpServerPlugin.GetInstance().TryGetStartedServer(ResourceStringLoader.DecodeString(-151792018), out global::HttpServer.ServerInfo serverinfo))
            {
                this.NavigateToEditorSite(serverinfo.ListenAddress);
            }
        });
        // 
        // lblAlertText
        // 
        this.lblAlertText.Dock = global::System.Windows.Forms.DockStyle.Fill;
        this.lblAlertText.Font = new global::System.Drawing.Font(ResourceStringLoader.DecodeString(-151792367), 14.25F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblAlertText.Location = new global::System.Drawing.Point(0, 0);
        this.lblAlertText.Name = ResourceStringLoader.DecodeString(-151792332);
        this.lblAlertText.Size = new global::System.Drawing.Size(800, 450);
        this.lblAlertText.TabIndex = 6;
        this.lblAlertText.Text = ResourceStringLoader.DecodeString(-151792190);
        this.lblAlertText.TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // timer
        // 
        this.timer.Tick += new System.EventHandler(this.Timer_Tick);
        // 
        // EditorForm
        // 
        this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new global::System.Drawing.Size(800, 450);
        this.Controls.Add(this.lblAlertText);
        this.Controls.Add(this.mainMenu);
        this.Icon = ((global::System.Drawing.Icon)(resources.GetObject(ResourceStringLoader.DecodeString(-151792166))));
        this.Name = ResourceStringLoader.DecodeString(-151792149);
        this.Text = ResourceStringLoader.DecodeString(-151792149);
        this.FormDeleting += new System.EventHandler(this.EditorForm_FormDeleting);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler((sender, e) => {
            if (!e.Cancel)
            {
                this.UnregisterPages();
            }
        });
        this.Load += this.EditorForm_Load;
        this.mainMenu.ResumeLayout(false);
        this.mainMenu.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
    
    /// <summary>
    /// Target of the Invoke in the status handler, so SetContent runs on the UI thread.
    /// </summary>
    private void SetContentFromServerThread(bool serverState, string listenAddress)
    {
		this.SetContent(serverState, listenAddress);
	}
}
