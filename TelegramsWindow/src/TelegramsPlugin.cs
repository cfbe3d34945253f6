/*
 * Implements a plugin that opens any number of telegram list windows and stores their settings. It
 * reaches those windows through a menu entry, a config page, an HTTP API controller and an admin
 * access rule. The constructor registers the event processor and config page with the host right
 * away. Start adds the menu item, HTTP handler and access rule, then reopens windows from the
 * stored sections, and Stop removes them. Dispose calls Stop and also removes the config page and
 * the event processor. Helper classes supply a grid row for SDS telegrams, a serializer for a
 * window's date format and visible columns, and an owner-drawn list box with colour swatches.
 */
using BosMon;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Plugins;
using BosMon.UserManagement;
using BosMon.Utils;
using HttpPages.Handlers;
using HttpPages.Menu;
using HttpServer;
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Grid row for SDS telegrams: field 03 is the telegram target and fields 04, 31 and 32 come from
/// the parent of the ISSI description, each falling back to an empty string when the description or
/// its parent is null.
/// </summary>
internal sealed class SdsTelegramRow : TelegramDescriptionBase<SdsTelegram, TetraIssiDescription>
{
    public SdsTelegramRow(MainFormConfiguration configuration, System.Windows.Forms.DataGridViewCellStyle cellStyle, SdsTelegram telegram)
        : base(telegram, configuration, cellStyle)
    {
    }

    /// <summary>
    /// Loaded once per type and returned by every row's GetPreviewImage, so all rows share one
    /// Image instance.
    /// </summary>
    private static Image image = ResourceIcons.GetSdsLocationIcon();

    public override Image GetPreviewImage()
    {
        return image;
    }

    public override string GetTextField03()
    {
        return Telegram.To;
    }

    public override string GetTextField04()
    {
        return Description?.Parent?.Site ?? string.Empty;
    }

    public override string GetTextField31()
    {
        return Description?.Parent?.VehicleType ?? string.Empty;
    }

    public override string GetTextField32()
    {
        return Description?.Parent?.ExternalId ?? string.Empty;
    }
}

/// <summary>
/// Serializes one window as a single object: the date format is always written, the visible columns
/// only when the window reports a non-null set.
/// </summary>
internal sealed class FormSerializer : IBosMonSerializable
{
    private readonly TelegramsForm _window;

    public FormSerializer(TelegramsForm window)
    {
        // A null window is rejected here, so GetSerializedData can use _window without checking.
        _window = window ?? throw new BosMonArgumentNullException();
    }

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
    {
        MainFormConfiguration configuration = _window.GetFormConfiguration();
        // Begin and End bracket every Write, so both entries belong to the same serialized object.
        writer.Begin();
        writer.Write(ResourceStrings.GetString(-2076586460), configuration.GetDateFormat());
        if (_window.GetVisibleColumns() != null)
            writer.Write(ResourceStrings.GetString(-2076574210), _window.GetVisibleColumns(), info);
        writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
    {
        return ResourceStrings.GetString(-2076586443);
    }
}

internal sealed class TelegramListBox : ListBox
{
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        // WinForms raises DrawItem with index -1 when there is no item to draw, for example in an
        // empty list, so nothing is painted then.
        if (e.Index == -1)
        {
            return;
        }
        else if (Items[e.Index] is ColoredItem item)
        {
            // Colored items get their own background, a swatch string in the item's foreground
            // colour at the left edge, and their text 30 pixels to the right.
            using (var foreBrush = new SolidBrush(item.GetForegroundColor()))
            using (var backgroundBrush = new SolidBrush(item.GetBackgroundColor()))
            {
                if (SelectedIndex == e.Index)
                {
                    // The selected row is filled with the event's BackColor instead of the item's
                    // background, so the selection highlight stays visible.
                    using (var selectionBrush = new SolidBrush(e.BackColor))
                    {
                        e.Graphics.FillRectangle(selectionBrush, e.Bounds);
                    }
                }
                else
                {
                    e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
                }

                // Draw item colors
                e.Graphics.DrawString(ResourceStrings.GetString(-2076578963), Font, foreBrush, e.Bounds.X, e.Bounds.Y);

                // Draw string next to color
                using (var itemBrush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(Items[e.Index].ToString(), Font, itemBrush, e.Bounds.X + 30, e.Bounds.Y);
            }
        }
        else
        {
            // Other item types get no background fill and are drawn in the list box's own
            // ForeColor at the item's origin.
            using (var itemBrush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(Items[e.Index].ToString(), Font, itemBrush, e.Bounds.Location);
        }

        // The focus rectangle is drawn last so it sits on top of the fill, then the base call
        // raises DrawItem for any subscribers.
        e.DrawFocusRectangle();
        base.OnDrawItem(e);
    }
}

internal sealed class TelegramsPlugin : IDisposable
{
    private readonly ConfigurationTemplate _configStorage;
    private readonly WebHost _webModule;
    private readonly TelegramProcessedNotifier _eventProcessor;
    private PreferencesPanel _configPage;

    /// <summary>
    /// Starts empty and is never null; it is reassigned on every add and close instead of changed
    /// in place.
    /// </summary>
    private TelegramsForm[] _outputWindows = Array.Empty<TelegramsForm>();
    private ToolStripMenuItem _menuItem;
    /// <summary>
    /// Guards Start and Stop, so calling either twice in a row does nothing the second time.
    /// </summary>
    private bool _isRegistered;
    private bool _isDisposed;
    private AccessRule _accessRule;
    private TagRule _tagRule;
    private MenuLink _menuLink;
    private BosMonApiControllerFactory<ApiController> _apiControllerFactory;

    /// <summary>
    /// Stays null until Start looks it up from the host.
    /// </summary>
    public static ITelegramEventProcessor TelegramProcessor;

    /// <summary>
    /// Set by the constructor and cleared in Dispose; if two plugins are built, GetInstance returns
    /// the later one.
    /// </summary>
    private static TelegramsPlugin _instance;

    public TelegramsPlugin(TelegramsWindow.TelegramsWindowPlugin plugin)
    {
        _ = plugin ?? throw new BosMonArgumentNullException();

        _eventProcessor = new TelegramProcessedNotifier(this);
        _configStorage = new ConfigurationTemplate(plugin.ConfigurationStorage);
        _webModule = new WebHost();
        // Each time the factory invokes this lambda it creates a new ApiController bound to this
        // plugin.
        _apiControllerFactory = new BosMonApiControllerFactory<ApiController>(() => new ApiController(this));

        _instance = this;

        // The config page and event processor are registered here, not in Start, so they stay in
        // place while the plugin is stopped and go away only in Dispose.
        AddConfigPage();
        RegisterPluginToHost();
    }

    public static TelegramsPlugin GetInstance() => _instance;

    public TelegramProcessedNotifier GetEventProcessor() => _eventProcessor;

    public TelegramsForm[] GetWindows() => _outputWindows;

    public ConfigurationTemplate GetConfigStorage() => _configStorage;

    public WebHost GetWebModule() => _webModule;

    public IAccessRule GetAccessRule() => _accessRule;

    public TagRule GetTagRule() => _tagRule;

    public MenuLink GetMenuLink() => _menuLink;

    public void Start()
    {
        if (!_isRegistered)
        {
            TelegramProcessor = Instance.Host.GetEventProcessor<ITelegramEventProcessor>(ResourceStrings.GetString(-2076574829));

            DescriptionStyleCache.SubscribePlugin();
            RegisterMenuItem();
            RegisterHttpController();
            RegisterAccessRule();
            // Runs last, after the menu, HTTP handler and access rule are registered.
            RestoreWindowsFromConfig();

            _isRegistered = true;
        }
    }

    public void Stop()
    {
        if (_isRegistered)
        {
            // Windows are closed before the menu, HTTP handler and access rule are removed.
            CloseAllWindows();
            UnregisterMenuItem();
            UnregisterHttpController();
            UnregisterAccessRule();
            DescriptionStyleCache.UnsubscribePlugin();

            _isRegistered = false;
        }
    }

    private void RegisterPluginToHost()
    {
        Instance.Host.RegisterEventProcessor(_eventProcessor.Name, _eventProcessor);
    }

    private void UnregisterPluginFromHost()
    {
        Instance.Host.UnregisterEventProcessor(_eventProcessor);
    }

    private void RegisterMenuItem()
    {
        _menuItem = new ToolStripMenuItem(ResourceStrings.GetString(-2076579342));
        _menuItem.Click += MenuItem_Click;
        Instance.Host.RegisterMenuItem(MenuItemLocation.Telegrams, _menuItem);
    }

    private void UnregisterMenuItem()
    {
        // Only reached through Stop while registered, so _menuItem was set by RegisterMenuItem.
        _menuItem.Click -= MenuItem_Click;
        Instance.Host.UnregisterMenuItem(_menuItem);
    }

    private void RegisterHttpController()
    {
        _apiControllerFactory.RegisterHttpHandler(_webModule, ResourceStrings.GetString(-2076580445));
        _webModule.Register(HttpServerPlugin.GetInstance().PublicWebserver);
    }

    private void UnregisterHttpController()
    {
        _apiControllerFactory.UnregisterHttpHandler();
        _webModule.Unregister();
    }

    private void RegisterAccessRule()
    {
        // The access rule and the tag rule below are built from the same resource strings, so both
        // get the same UID and title.
        _accessRule = new AccessRule(Misc.CreateUID(ResourceStrings.GetString(-2076586384)), ResourceStrings.GetString(-2076587403), new[]
        {
            ResourceStrings.GetString(-2076581301),
            ResourceStrings.GetString(-2076581258),
            ResourceStrings.GetString(-2076581274),
            ResourceStrings.GetString(-2076581254),
            ResourceStrings.GetString(-2076587383),
            ResourceStrings.GetString(-2076587360),
            ResourceStrings.GetString(-2076587322),
        },
        AccountType.ADMIN);

        // Insert into ADMIN's rules
        _accessRule.Parent = AccessManager.GetInstance().AccessRules.Get(0);
        // Parent is set before Register, and Get(0) picks the first rule in the manager's list.
        _accessRule.Register();

        // Fancy header on config page
        _tagRule = new TagRule(Misc.CreateUID(ResourceStrings.GetString(-2076586384)), ResourceStrings.GetString(-2076587403), new object[]
        {
            _accessRule,
        }, null);
    }

    private void UnregisterAccessRule()
    {
        _accessRule.Unregister();
    }

    private void AddConfigPage()
    {
        _configPage = new PreferencesPanel(this);
        Instance.Host.RegisterConfigPage(ResourceStrings.GetString(-2076587297), ResourceStrings.GetString(-2076579342), _configPage);
    }

    private void RemoveConfigPage()
    {
        if (_configPage != null)
            Instance.Host.UnRegisterConfigPage(_configPage);
    }

    private void MenuItem_Click(object sender, EventArgs e)
    {
        // If AddSection throws, no window is created; if AddNewWindow throws, the new section
        // stays in storage and the error box is shown.
        MainFormConfiguration config = null;

        try
        {
            config = _configStorage.AddSection();
            AddNewWindow(config, true);
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private TelegramsForm AddNewWindow(MainFormConfiguration configuration, bool useInitialConfiguration)
    {
        // FormClosed is hooked before Show, so every window that gets shown is removed from
        // _outputWindows when it closes.
        var postOffice = new TelegramsForm(this, configuration);
        postOffice.FormClosed += Post_Close;
        _outputWindows = ArrayEx.Merge(_outputWindows, postOffice);
        postOffice.Show();

        // Windows opened from the menu show their settings dialog at once; restored windows pass
        // false and skip it.
        if (useInitialConfiguration)
            postOffice.ShowSettings(null);

        return postOffice;
    }

    private void RestoreWindowsFromConfig()
    {
        // If several stored windows are maximized, the last one restored is kept here.
        Form mostInUse = null;

        if (_configStorage.GetSections() != null)
        {
            foreach (MainFormConfiguration config in _configStorage.GetSections())
            {
                try
                {
                    // The try sits inside the loop, so a section that fails shows an error and the
                    // remaining sections are still restored.
                    if (config.WindowState == FormWindowState.Maximized)
                        mostInUse = AddNewWindow(config, false);
                    else
                        AddNewWindow(config, false);
                }
                catch (Exception ex)
                {
                    BosMonErrorBox.Show(ex);
                }
            }
        }

        // Only that one window is toggled from Normal back to Maximized.
        if (mostInUse != null)
        {
            // Force re-draw of Forms within windows
            mostInUse.WindowState = FormWindowState.Normal;
            mostInUse.WindowState = FormWindowState.Maximized;
        }
    }

    private void Post_Close(object sender, FormClosedEventArgs e)
    {
        if (sender is TelegramsForm window)
        {
            // The handler is detached so the plugin keeps no reference to a closed form.
            window.FormClosed -= Post_Close;
            _outputWindows = ArrayEx.RemoveItem(_outputWindows, window);
        }
    }

    private void CloseAllWindows()
    {
        // foreach reads the array reference once, so Post_Close reassigning _outputWindows during
        // Close does not disturb this loop.
        foreach (TelegramsForm window in _outputWindows)
            window.Close();

        // Cleared afterwards regardless of what the close handlers already removed.
        _outputWindows = Array.Empty<TelegramsForm>();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // Stop first closes windows and unregisters runtime hooks, then the config page
                // and event processor added by the constructor are removed, and the static
                // instance is cleared last.
                Stop();
                RemoveConfigPage();
                UnregisterPluginFromHost();
                _instance = null;
            }

            _isDisposed = true;
        }
    }
}
