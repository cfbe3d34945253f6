/*
 * Owns one sectioned configuration store and opens one BrowserMdiForm per stored section.
 * Initialize must run before any form is created: it fetches the response event processor, adds
 * the host menu item, attaches the menu pages module to both web servers and creates the parent
 * access rule. Only then, on the main window's thread, does it open the configured forms, which
 * read processor, registry and rule through the getters. Shutdown reverses the menu, web server
 * and access rule registrations. Titles are made unique, ignoring case, before a form is created,
 * because each form builds its URL paths from its title.
 */
using System;
using System.Collections.Generic;

internal sealed class WebBrowserPlugin {
    private readonly global::BosMon.Plugins.IBosMonHost bosmonHost;
    /// <summary>
    /// Registered with editorFormHandler in Initialize, after that module is attached to the web
    /// servers.
    /// </summary>
    private global::HttpPages.Handlers.FilesystemHandler filesystemEditordatenHandler = new global::HttpPages.Handlers.FilesystemHandler(ResourceStringLoader.DecodeString(-151790440), ResourceStringLoader.DecodeString(-151790428));
    private global::ResponseManager.IResponseEventProcessor responseEventProcessor;
    private global::BosMon.UserManagement.AccessRule accessRule;
    private MenuPagesModule editorFormHandler = new MenuPagesModule();
    private global::System.Windows.Forms.ToolStripMenuItem mnuEditorForm;
    private SectionedConfiguration conf;
    private readonly List<BrowserMdiForm> forms = new List<BrowserMdiForm>();

    public WebBrowserPlugin(global::BosMon.Plugins.IBosMonHost bosmonHost, global::ResponseUI.ResponseUIPlugin editorPlugin)
    {
        if (bosmonHost == null)
        {
            throw new global::BosMon.Exceptions.BosMonArgumentNullException();
        }

        this.bosmonHost = bosmonHost;
        // New windows from the menu get a fresh section from this store.
        this.conf = new SectionedConfiguration(editorPlugin.ConfigurationStorage);
    }

    public SectionedConfiguration GetConfigStorage()
    {
        return this.conf;
    }

    /// <summary>
    /// Returns null until Initialize has run.
    /// </summary>
    public global::ResponseManager.IResponseEventProcessor GetEventProcessor()
    {
        return this.responseEventProcessor;
    }

    public MenuPagesModule GetHandlerRegistry()
    {
        return this.editorFormHandler;
    }

    /// <summary>
    /// Null until Initialize has run; each form sets it as Parent of its own rule.
    /// </summary>
    public global::BosMon.UserManagement.IAccessRule GetAccessRule()
    {
        return this.accessRule;
    }

    public void Initialize()
    {
        // The processor and the access rule must exist before ShowConfiguredForms, because each
        // form's RegisterPages reads both.
        this.responseEventProcessor = this.bosmonHost.GetEventProcessor<global::ResponseManager.IResponseEventProcessor>(ResourceStringLoader.DecodeString(-151790257));
        this.RegisterMenuItem();
        this.RegisterWebserver();
        this.RegisterAccessRule();
        this.filesystemEditordatenHandler.Register(this.editorFormHandler);
        // Invoke runs the form creation on the main window's UI thread and blocks until it
        // returns.
        this.bosmonHost.GetMainFrm().Invoke(new Action(this.ShowConfiguredForms));
    }

    public void Shutdown()
    {
        this.UnregisterMenuItem();
        this.UnregisterWebserver();
        this.UnregisterAccessRule();
    }
    
    /// <summary>
    /// Scans backwards while characters are digits. Example: "Window12" gives baseName "Window" and
    /// number "12"; "Window" gives number ""; "123" leaves index at -1, so baseName is "" and
    /// number is "123".
    /// </summary>
    private void SplitTrailingNumber(string formTitle, out string baseName, out string number)
    {
        number = string.Empty;
        int index = formTitle.Length - 1;
        for (; index >= 0; index--)
        {
            if (!char.IsDigit(formTitle[index]))
            {
                break;
            }
            number = formTitle[index].ToString() + number;
        }
        baseName = formTitle.Substring(0, index + 1);
    }
    
    /// <summary>
    /// After every rename the whole pass starts again, because the new title may collide with
    /// another section. Example: a second "Log2" while "Log3" also exists becomes "Log3", clashes
    /// again, and ends as "Log4".
    /// </summary>
    private void SetUniqueTitle(AccessTagConfiguration conf)
    {
        string oldFormTitle = conf.WindowTitle;
        bool titleChanged = true;
        while (titleChanged)
        {
            titleChanged = false;
            foreach (AccessTagConfiguration c in this.conf.GetSectionArray())
            {
                // Reference comparison, so the section being renamed is never compared with
                // itself.
                if (c == conf) continue;
                if (c.WindowTitle.Equals(oldFormTitle, StringComparison.OrdinalIgnoreCase))
                {
                    string baseName;
                    string number;
                    this.SplitTrailingNumber(oldFormTitle, out baseName, out number);
                    if (number.Length == 0)
                    {
                        // A title without trailing digits gets a resource-loaded suffix; the next
                        // pass checks the result again.
                        oldFormTitle += ResourceStringLoader.DecodeString(-151790105);
                    }
                    else
                    {
                        // "Log99" becomes "Log100"; a digit run beyond the int range makes
                        // int.Parse throw an OverflowException.
                        oldFormTitle = baseName + (int.Parse(number) + 1).ToString();
                    }
                    titleChanged = true;
                    break;
                }
            }
        }
        if (conf.WindowTitle != oldFormTitle)
        {
            conf.WindowTitle = oldFormTitle;
        }
    }

    private BrowserMdiForm CreateForm(AccessTagConfiguration c, bool showOptionsDialogOnFirstShow)
    {
        global::BosMon.Log.BosMonLog.WriteLine(global::BosMon.Log.LogSeverity.INFORMATION, ResourceStringLoader.DecodeString(-151790504), ResourceStringLoader.DecodeString(-151790081), ResourceStringLoader.DecodeString(-151790202));
        // The title is fixed before construction because the form's constructor registers its
        // pages under that title.
        this.SetUniqueTitle(c);
        BrowserMdiForm form = new BrowserMdiForm(this, c);
        form.FormClosed += this.Form_FormClosed;
        this.forms.Add(form);
        // The form is shown first so the optional settings dialog can open modally over it.
        form.Show();
        if (showOptionsDialogOnFirstShow)
            form.ShowSettings();
        return form;
    }

    private void ShowConfiguredForms()
    {
        global::System.Windows.Forms.Form maximisedForm = null;
        if (this.conf.GetSectionArray() != null)
        {
            foreach (var c in this.conf.GetSectionArray())
            {
                // Each section gets its own try block, so one failing form shows an error box and
                // the rest still open.
                try {
                    if (c.WindowState == global::System.Windows.Forms.FormWindowState.Maximized)
                    {
                        // If several sections are maximized, the last one created is the one kept
                        // here.
                        maximisedForm = this.CreateForm(c, false);
                    }
                    else
                    {
                        this.CreateForm(c, false);
                    }
                }
                catch (Exception e)
                {
                    global::BosMon.Gui.BosMonErrorBox.Show(e);
                }
            }
        }
        // -> BugFix for not maximized windows
        if (maximisedForm != null)
        {
            // Switching to Normal and back applies the maximized state again once all forms exist.
            maximisedForm.WindowState = global::System.Windows.Forms.FormWindowState.Normal;
            maximisedForm.WindowState = global::System.Windows.Forms.FormWindowState.Maximized;
        }
    }

    private void Form_FormClosed(object sender, global::System.Windows.Forms.FormClosedEventArgs e)
    {
    }

    #region Menu

    /// <summary>
    /// Erstellt das Menü Editor, Erstellt ein Fenster, für jede Konfiguration.
    /// </summary>
    private void RegisterMenuItem()
    {
        this.mnuEditorForm = new global::System.Windows.Forms.ToolStripMenuItem(ResourceStringLoader.DecodeString(-151792054));
        // Each click adds a new configuration section and opens a form for it with the settings
        // dialog shown at once.
        this.mnuEditorForm.Click += new global::System.EventHandler((sender, e) => {
            AccessTagConfiguration newConf = this.conf.AddSection();
            this.CreateForm(newConf, true);
        });
        this.bosmonHost.RegisterMenuItem(global::BosMon.Gui.MenuItemLocation.FormMenu, this.mnuEditorForm);
    }

    /// <summary>
    /// Entfernt das Editormenü.
    /// </summary>
    private void UnregisterMenuItem()
    {
        this.bosmonHost.UnregisterMenuItem(this.mnuEditorForm);
    }

    #endregion

    #region Http Interface

    /// <summary>
    /// RegisterWebserver.
    /// </summary>
    private void RegisterWebserver()
    {
        // Both the public and the private web server get the module, as with the JSON status
        // channel in each form.
        this.editorFormHandler.Register(new global::HttpServer.IBosMonWebServer[] { global::HttpServer.HttpServerPlugin.GetInstance().PublicWebserver, global::HttpServer.HttpServerPlugin.GetInstance().PrivateWebserver });
    }

    /// <summary>
    /// UnregisterWebserver.
    /// </summary>
    private void UnregisterWebserver()
    {
        this.editorFormHandler.Unregister();
    }

    #endregion

    #region Zugriffs-Verwaltung

    /// <summary>
    /// Registriert den Knoten für den die Zugriff-Einstellungen
    /// im Formular durchgeführt werden.
    /// </summary>
    private void RegisterAccessRule()
    {
        // The rule gets an id from CreateUID, allows admin and user accounts, and is parented to
        // the entry at index 0 of the access manager's rule list.
        this.accessRule = new global::BosMon.UserManagement.AccessRule(global::BosMon.Utils.Misc.CreateUID(ResourceStringLoader.DecodeString(-151790256)),
            ResourceStringLoader.DecodeString(-151790218),
            new string[] { ResourceStringLoader.DecodeString(-151791845),
                           ResourceStringLoader.DecodeString(-151791818),
                           ResourceStringLoader.DecodeString(-151790311),
                           ResourceStringLoader.DecodeString(-151791670),
                           ResourceStringLoader.DecodeString(-151790296),
                           ResourceStringLoader.DecodeString(-151790285),
                           ResourceStringLoader.DecodeString(-151790119)
            },
            global::BosMon.UserManagement.AccountType.ADMIN | global::BosMon.UserManagement.AccountType.USER)
            { Parent = global::BosMon.UserManagement.AccessManager.GetInstance().AccessRules.Get(0) };
        this.accessRule.Register();
    }

    /// <summary>
    /// Entfernt den registierten Knoten für die EditorForm-Access-Node
    /// </summary>
    private void UnregisterAccessRule()
    {
        // Forms remove their own child rules in their UnregisterPages.
        this.accessRule.Unregister();
    }

    #endregion
}
