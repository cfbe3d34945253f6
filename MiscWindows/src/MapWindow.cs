/*
 * Shows a map page inside an embedded browser, next to a collapsible left panel that holds a
 * layout list, an account-tag list and a vehicle filter list. The constructor checks its
 * arguments, builds the controls, routes right clicks in the browser to the context menu and
 * collects the map sources. On Load, RefreshActiveMapSelection fills the lists from the
 * configuration, picks the map source and registers the page at the HTTP server. Load then centres
 * the map and subscribes to four events, which FormClosed removes again. Check changes and search
 * clicks send JSON commands to the page, and messages from the page can open a telegram details
 * dialog. Two flags stop handlers from re-entering while code changes check states itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Gui;
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Location;
using BosMon.Data.Telegrams;
using BosMon.Log;
using BosMon.Utils;
using BosMon.UserManagement;
using BosMon.Collections;
using MiscWindows;
using MiscWindows.Gui;
using MiscWindows.Res;
using Res = MiscWindows.Res;
using Strings = MiscWindows.Res.Strings;

using Webbrowser;

using System.Net;


internal sealed partial class MapWindow : BosMonMdiForm, IMapForm
{
    /// <summary>
    /// Fetched once in the constructor with an empty key. Load and FormClosed use it without a null
    /// check. Load reads the current telegram from it, and its events move the map while an alarm
    /// is shown or idle.
    /// </summary>
    private readonly IAlarmMonitorEventProcessor alarmMonitorEventProcessor = null;
    /// <summary>
    /// Supplies the module handler used for the HTTP route, and the config storage from which this
    /// window's configuration link is removed on FormDeleting.
    /// </summary>
    private readonly WindowPluginController windowPluginController;
    /// <summary>
    /// Single source for the title, view mode, account tags, help topic, location, toolbar flag and
    /// MDI flag. It is read many times but never replaced after the constructor.
    /// </summary>
    private readonly MapConfiguration configuration;
    /// <summary>
    /// Replaced with a new array by each InitializeMapSources call. RefreshActiveMapSelection uses
    /// element 0 as the fallback source.
    /// </summary>
    private CategoryInfo[] _MapSources;
    /// <summary>
    /// Re-entrance guard for CenterSelection. Setting Checked on a layout item raises ItemChecked,
    /// which would call CenterSelection again without this flag.
    /// </summary>
    private bool ignoreItemCheck = false;

    /// <summary>
    /// Dispose releases it only when it is non-null.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private MenuStrip menuStrip;
    private ToolStripMenuItem windowToolStripMenuItem;
    private ToolStripMenuItem refreshSelectionToolStripMenuItem;
    private ToolStripMenuItem closeToolStripMenuItem;
    private ContextMenuStrip contextMenuStrip;
    private ToolStripMenuItem refreshMenuItem;
    private ToolStripMenuItem centerSelectionMenuItem;
    private ToolStripMenuItem showAllMenuItem;
    private ToolStripSeparator toolStripSeparator1;
    private MapsControl mapsControl;
    private BetterSplitContainer mainSplitContainer;
    private Panel leftSplitPanel;
    private Panel leftSplitPanelInner;
    private BosMonSectionBox taggedVehiclesSectionBox;
    private BosMonSectionBox vehicleSelectionSectionBox;
    private BosMonFilterListControl vehicleFilterTextBox;
    private BosMonListView vehicleSelectionListView;
    private ColumnHeader vehicleSelectionColumnHeader;
    private BetterSplitContainer splitContainer3;
    private BosMonCollapsibleBox collapsibleBox1;
    private BetterSplitContainer splitter;
    private BosMonSectionBox vehicleAllSectionBox;
    private BosMonListView allVehiclesListView;
    private ColumnHeader tagColumnHeader;
    private ToolStripMenuItem manageSelectionToolStripMenuItem;
    private ColumnHeader vehicleFilterColumn;

    #region properties

    /// <summary>
    /// Exposes the form's Name through the interface. InitializeComponent sets that name to
    /// "TrackWindow".
    /// </summary>
    string IMapForm.Name => base.Name;

    /// <summary>
    /// Reads and writes the form's own window state directly.
    /// </summary>
    FormWindowState IMapForm.WindowState { get => base.WindowState; set => base.WindowState = value; }

    #endregion

    /// <summary>
    /// The order matters here. InitializeComponent must run before the browser click handler is
    /// attached because mapsControl is created there. InitializeMapSources runs last so that the
    /// Load handler finds at least one source. A null configuration or controller throws before any
    /// control is built.
    /// </summary>
    public MapWindow(WindowPluginController controller, MapConfiguration configuration) : base(Strings.TRACK_WINDOW_HEAD, configuration) {
        if (configuration == null)
            throw new BosMonArgumentNullException(nameof(configuration));

        this.configuration = configuration;
        if (controller == null)
            throw new BosMonArgumentNullException(StringResources.aum(835308636));

        windowPluginController = controller;
        // Load and the alarm handler dereference this processor without a check, so the host has
        // to provide one for the empty key.
        alarmMonitorEventProcessor = BosMon.Instance.Host.GetEventProcessor<IAlarmMonitorEventProcessor>(string.Empty);
        InitializeComponent();

        // Right clicks inside the browser open the context menu at the X/Y the event reports. Any
        // other button closes a context menu that is already open.
        this.mapsControl.Webbrowser.BrowserMouseClick += (s, e) =>
        {
            if (e.Button == MouseButtons.Right) {
                this.contextMenuStrip.Show(new Point(e.X, e.Y));
            } else {
                this.contextMenuStrip.Close();
            }
        };

        // After this call MapSources holds at least one entry, because the two built-in sources
        // are appended whenever no file already supplies them.
        InitializeMapSources();
    }
    #region object methods

    /// <summary>
    /// Plain wrapper around _MapSources. It does no copying and no validation.
    /// </summary>
    private CategoryInfo[] MapSources {
        get {
            return _MapSources;
        }
        set {
            _MapSources = value;
        }
    }

    /// <summary>
    /// Returns the instance passed to the constructor, so callers that change it affect this window
    /// on its next refresh.
    /// </summary>
    public MapConfiguration GetConfiguration()
    {
        return configuration;
    }

    /// <summary>
    /// Returns the live array. A later InitializeMapSources replaces the field but leaves arrays
    /// already handed out unchanged.
    /// </summary>
    public CategoryInfo[] GetVehicleTagArray()
    {
        return MapSources;
    }

    #endregion

    #region private methods

    /// <summary>
    /// Builds the source list from the .html files in the server's web map folder, then adds the
    /// built-in sources. Each file becomes a source named after its lower-cased file name without
    /// the extension. For example, "Terrain.html" becomes "terrain", with that file path as its
    /// target. When two files reduce to the same title, the first one found is kept.
    /// </summary>
    private void InitializeMapSources()
    {
        List<CategoryInfo> sources = new List<CategoryInfo>();

        //
        // Load HTML sources from the maps folder...
        //
        string[] filepaths = BosMonEnvironment.GetDataFiles(BosMonEnvironment.BosMonFolder.Server, Constants.SERVER_WEBFILESFOLDERNAME + @"\" + Constants.SERVER_WEBFILESMAPSUBFOLDERNAME, Constants.SERVER_RAZORFILESCANPATTERNS);
        // A null result is treated as no files, so the list then contains only the built-in
        // sources.
        if (filepaths != null) {
            foreach (string filepath in filepaths) {
                string filename = System.IO.Path.GetFileName(filepath);
                // The length test rejects a bare ".html". Substring cuts off the five extension
                // characters, so "terrain.html" (12 characters) yields "terrain". EndsWith is
                // case-sensitive here, so "Terrain.HTML" is skipped.
                if ((filename.Length > 5) && filename.EndsWith(@".html")) {
                    string title = filename.Substring(0, filename.Length - 5).ToLower();
                    // Titles are already lower case, so "A.html" and "a.html" collide and only the
                    // first one is added.
                    if (!sources.Any((a) => a.Name == title)) {
                        CategoryInfo source = new CategoryInfo(title, Misc.CreateUID(title.ToLower()), filepath);
                        sources.Add(source);
                    }
                }
            }
        }

        // A built-in source is added only when no file's title matches its reserved name, ignoring
        // case. A file named after a built-in therefore replaces it. The display name and UID come
        // from the localized string, while the test uses a fixed resource name.
        if (!sources.Any((a) => string.Equals(a.Name, StringResources.aum(835308566), StringComparison.InvariantCultureIgnoreCase)))
            sources.Add(new CategoryInfo(Strings.GOOGLEMAPS_NAME, Misc.CreateUID(Strings.GOOGLEMAPS_NAME), StringResources.aum(835308745)));
        if (!sources.Any((a) => string.Equals(a.Name, StringResources.aum(835308666), StringComparison.InvariantCultureIgnoreCase)))
            sources.Add(new CategoryInfo(Strings.OPENSTREETMAPS_NAME, Misc.CreateUID(Strings.OPENSTREETMAPS_NAME), StringResources.aum(835308836)));

        // Publishes a fresh array. List items and menu items built earlier still hold the previous
        // CategoryInfo objects.
        MapSources = sources.ToArray();
    }

    /// <summary>
    /// Only VEHICLE_STORED events are handled. BeginInvoke queues InitializeFilterVehicles on the
    /// form's thread, so the refresh runs after this handler returns, whichever thread raised the
    /// event.
    /// </summary>
    private void VehicleStatusManagerPlugin_StorageEvent(object sender, VehicleStatusManager.Core.StorageEventArgs e)
    {
        if (e.Action == VehicleStatusManager.Core.StorageEventArgs.STORAGE_EVENT.VEHICLE_STORED) {
            base.BeginInvoke(new Action<BosMonFilterListControl,ListView>(InitializeFilterVehicles), new object[] { this.vehicleFilterTextBox, this.allVehiclesListView});
        }
    }
    /// <summary>
    /// Lazily yields every vehicle that has a current position or non-empty base coordinates.
    /// Vehicles with neither are skipped. Nothing runs until the result is enumerated. For example,
    /// a vehicle with no tracked position but with base coordinates set is still yielded.
    /// </summary>
    private IEnumerable<IVehicleWithStatus> GetVehicleWithStatus(IVehicleStatusEventProcessor vehicleStatusEventProcessor, IPositionEventProcessor posProcessor)
    {
        foreach (IVehicleWithStatus vehicleWithStatus in vehicleStatusEventProcessor.GetVehicles()) {
            if (posProcessor.TryGetPosition(vehicleWithStatus.Address, out Position p)) {
                yield return vehicleWithStatus;
            } else if (!vehicleWithStatus.Description.BaseCoordinates.IsEmpty()) {
                yield return vehicleWithStatus;
            }
        }
    }

    /// <summary>
    /// Rebuilds the tag list from every account tag, checking the tags that the configuration
    /// holds. suspendAccountTagEvent is raised so that the check changes caused by this rebuild do
    /// not reach OnItemCheckedForAllVehicles. That handler would otherwise overwrite the map's tags
    /// and post JSON for every added item. The finally block clears the flag even if enumeration
    /// throws.
    /// </summary>
    private void PopulateAllVehicles(ListView listView)
    {
        try {
            this.suspendAccountTagEvent = true;
            IAccountTags vehicleTags = AccessManager.GetInstance().AccountTags;
#pragma warning disable CS0612
            listView.Items.Clear();
            foreach(AccountTag vehicleTag in vehicleTags) {
                 // GetAccountTags is called once per tag, so the check state reflects the
                 // configuration at the moment each item is added.
                 listView.Items.Add (new ListViewItem (vehicleTag.Name) {
                        Tag = vehicleTag,
                        Checked = configuration.GetAccountTags().Contains (vehicleTag)
					});
            }
#pragma warning restore
        } finally {
            this.suspendAccountTagEvent = false;
        }
    }

    /// <summary>
    /// Lists one item per map source and checks the one whose Order equals the configured view
    /// mode. Each item's Tag holds the CategoryInfo instance, which CenterSelection later compares
    /// by reference.
    /// </summary>
    private void PopulateLayouts(ListView listView)
    {
        listView.Items.Clear();
        foreach(CategoryInfo mapSource in this.MapSources) {
            ListViewItem listViewItem = new ListViewItem(mapSource.Name) {
                 Tag = mapSource,
                 Checked = configuration.GetViewMode() == mapSource.Order
            };
            listView.Items.Add(listViewItem);
        }
    }

    /// <summary>
    /// Applies the whole configuration to the window. It fills the three lists, pushes the tags and
    /// help topic to the map, selects the source, re-registers the HTTP route and shows or hides
    /// the left panel. Load and an OK in the settings dialog both call it, so every step must
    /// tolerate running again.
    /// </summary>
    private void RefreshActiveMapSelection ()
    {
        base.WindowTitle = configuration.WindowTitle;
        PopulateLayouts (vehicleSelectionListView);
        PopulateAllVehicles(allVehiclesListView);
        InitializeFilterVehicles (this.vehicleFilterTextBox, this.allVehiclesListView);
        // Uses the configured tags, replacing any selection made earlier through the tag list's
        // check boxes.
        this.mapsControl.VehicleTags = configuration.GetAccountTags();
        mapsControl.Topic =configuration.GetHelpTopic().ToString();

        // Falls back to the first source when no source's Order matches the view mode. For
        // example, a view mode left over from a removed file still shows a map.
        this.mapsControl.SetCustomMap (this.MapSources.FirstOrDefault (a => a.Order == configuration.GetViewMode()) ?? MapSources[0]);

        // Unregistering first means a second call, for example after a title change, does not
        // leave the old route registered. The route is "/map/" plus the trimmed title, so " North
        // " becomes "/map/North".
        mapsControl.UnregisterFromHttpServer();
        mapsControl.RegisterAtHttpServer(windowPluginController.GetModuleHandler(), @"/map/" + configuration.WindowTitle.Trim());

        // A false toolbar flag collapses the left panel completely. This is separate from the
        // 30-pixel collapsed state that the splitter buttons use.
        mainSplitContainer.Panel1Collapsed = !configuration.GetShowToolbar();
    }
    /// <summary>
    /// Rescans the map folder before the dialog opens so that newly added files can be chosen. Only
    /// an OK applies the settings: it sets the MDI mode, refreshes everything, then centres on the
    /// configured location, or reloads the page when no location is set. A cancel still leaves the
    /// rescanned MapSources in place.
    /// </summary>
    public void ShowSettings()
    {
        InitializeMapSources();
        PreferencesEditorDialog dlg = new PreferencesEditorDialog(this);
        if (dlg.ShowDialog() == DialogResult.OK) {
            base.IsMdi = configuration.IsMdiChild;
            RefreshActiveMapSelection();
            if (configuration.GetLocation() != GeoCoordinates.Empty) {
                mapsControl.NavigateToCoordinates(configuration.GetLocation());
            } else {
                mapsControl.Reload();
            }
        }
    }

    /// <summary>
    /// A null location throws. Otherwise the map centres on it, and when activateWindow is set a
    /// minimized window is restored and brought to the front. A maximized window stays maximized.
    /// </summary>
    public void OpenLocation(ILocation location, bool activateWindow)
    {
        if (location == null)
            throw new BosMonArgumentNullException();

        mapsControl.NavigateToCoordinates(location.Coordinates);
        if (activateWindow) {
            if (this.WindowState == FormWindowState.Minimized)
                this.WindowState = FormWindowState.Normal;
            this.BringToFront();
        }
    }

    /// <summary>
    /// Same as OpenLocation but takes bare coordinates, so there is no null check. The alarm
    /// handler passes false here so that returning to idle does not steal focus.
    /// </summary>
    public void NavigateToLocation(GeoCoordinates location, bool activateWindow)
    {
        mapsControl.NavigateToCoordinates(location);
        if (activateWindow) {
            if (this.WindowState == FormWindowState.Minimized)
                this.WindowState = FormWindowState.Normal;
            this.BringToFront();
        }
    }

    /// <summary>
    /// Places a dialog at the cursor, but flips it left or up when it would overflow the working
    /// area of the form's screen, and only if the flipped position stays at or above zero. For
    /// example, with the cursor at (900, 500), a 300x200 dialog and a 1024x768 area: 1200 &gt; 1024
    /// and 600 &gt;= 0, so X becomes 600. Since 700 &lt;= 768, Y stays 500.
    /// </summary>
    private Point GetDialogLocation(Point cursorPosition, Form form)
    {
        Point location = cursorPosition;
        Rectangle workingArea = Screen.GetWorkingArea(form);
        Size size = form.Size;
        if (cursorPosition.X + size.Width > workingArea.Width) {
            if (cursorPosition.X - size.Width >= 0) {
                location.X = cursorPosition.X - size.Width;
            }
        }
        if (cursorPosition.Y + size.Height > workingArea.Height && cursorPosition.Y - size.Height >= 0) {
            location.Y = cursorPosition.Y - size.Height;
        }
        return location;
    }

    /// <summary>
    /// Escapes backslashes before quotes, so the backslashes added for quotes are not doubled
    /// again. For example, a"b\c becomes a\"b\\c. A null input is returned unchanged, and string
    /// concatenation then turns it into an empty filter.
    /// </summary>
    private static string EscapeJsonString(string value)
    {
        if (value == null)
            return value;
        return value.Replace(@"\", @"\\").Replace("\"", "\\\"");
    }

    #endregion

    #region event handler

    #region menu event handler

    /// <summary>
    /// Menu entry point that forwards to ShowSettings.
    /// </summary>
    private void ReceiveSettings (object sender, EventArgs e)
    {
        ShowSettings ();
    }

    /// <summary>
    /// Closing raises FormClosed, which removes the route and every event subscription made in
    /// Load.
    /// </summary>
    private void Exit (object sender, EventArgs e)
    {
        Close ();
    }

    /// <summary>
    /// Runs each time the context menu opens. It first removes the layout entries added last time,
    /// which are recognized by their non-null Tag, and keeps the static items, whose Tag is null.
    /// It then appends one entry per current map source.
    /// </summary>
    private void UpdateContextMenu (object sender, System.ComponentModel.CancelEventArgs e)
    {
        for (int i = 0; i < this.contextMenuStrip.Items.Count; ++i) {
            if (this.contextMenuStrip.Items[i].Tag != null) {
                this.contextMenuStrip.Items.RemoveAt(i);
                // Steps back after RemoveAt so the item that moves into slot i is not skipped. For
                // example, with tagged items at indices 4 and 5, removing index 4 moves the second
                // item to 4, and the loop checks index 4 again.
                --i;
            }
        }
        foreach(CategoryInfo mapSource in this.MapSources) {
            ToolStripMenuItem item = new ToolStripMenuItem(mapSource.Name);
            item.Tag = mapSource;
            item.Click += new EventHandler(LayoutItem_Click);
            // Checks the entry whose Order matches the map's current source. If GetCustomMap
            // returns null, the null-conditional yields null and no entry is checked.
            if (this.mapsControl.GetCustomMap()?.Order == mapSource.Order) {
                item.Checked = true;
            }
            this.contextMenuStrip.Items.Add(item);
        }
    }

    /// <summary>
    /// Switches the map to a layout, reloads it, then makes that layout the only checked item in
    /// the list. It returns at once while a previous call is still running, because the check
    /// changes below raise ItemChecked, which calls back into this method. Tags are compared by
    /// reference, so the layout must be the same instance the list items hold.
    /// </summary>
    private void CenterSelection(MapsControl mapViewApp, ListView listView, CategoryInfo layout)
    {
        if (this.ignoreItemCheck)
            return;
        this.ignoreItemCheck = true;
        try {
            mapViewApp.SetCustomMap (layout);
            mapViewApp.Reload();

            // Checking the new item before unchecking the others keeps at least two items checked
            // during the sweep. OnItemCheckForVehicleSelection would otherwise refuse to uncheck
            // the last remaining checked item.
            foreach (ListViewItem item1 in listView.Items) {
                if (item1.Tag != layout) {
                    continue;
                }
                item1.Checked = true;
            }

            foreach (ListViewItem item in listView.Items) {
                if (item.Tag != layout) {
                    item.Checked = false;
                }
            }
        } finally {
            this.ignoreItemCheck = false;
        }
    }

    /// <summary>
    /// Every layout entry in the context menu carries its CategoryInfo in Tag, set by
    /// UpdateContextMenu, and selects it like a check in the list.
    /// </summary>
    private void LayoutItem_Click(object sender, EventArgs e)
    {
        ToolStripMenuItem switchedOnMenuItem = (ToolStripMenuItem) sender;
        CategoryInfo layout = (CategoryInfo) switchedOnMenuItem.Tag;
        this.CenterSelection(this.mapsControl, this.vehicleSelectionListView, layout);
    }

    private void DropDownItem_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
    }

    /// <summary>
    /// Builds a URL-encoded form of the trimmed title, so "North Map" becomes "North+Map".
    /// </summary>
    private string GenerateWindowTitleForUrl()
    {
        return WebUtility.UrlEncode(configuration.WindowTitle.Trim());
    }

    /// <summary>
    /// Context menu entry point that forwards to ShowSettings.
    /// </summary>
    private void OnSettingsMenuItemClick(object sender, EventArgs e)
    {
        ShowSettings();
    }

    /// <summary>
    /// Rescans the map folder and refreshes only the layout list. The map keeps its current source
    /// until another layout is chosen.
    /// </summary>
    private void OnShowAllButtonClick(object sender, EventArgs e)
    {
        InitializeMapSources();
        PopulateLayouts(vehicleSelectionListView);
    }

    #endregion

    #region form event handler

    /// <summary>
    /// RefreshActiveMapSelection runs first so the source and route are in place before navigation.
    /// While the alarm monitor is displaying a telegram that has a location, that location replaces
    /// the configured one. Nothing is navigated when neither is set. The panel then starts
    /// collapsed, and the four subscriptions are made, each of which FormClosed removes.
    /// </summary>
    private void MapWindow_Load(object sender, EventArgs e)
    {
        RefreshActiveMapSelection();
        GeoCoordinates coordinates = configuration.GetLocation();
        if (alarmMonitorEventProcessor.CurrentAction == ALARM_MONITOR_ACTION.TelegramDisplay) {
            // The extension slot may hold something other than an ILocation. In that case `as`
            // yields null and the configured location is kept.
            ILocation l = alarmMonitorEventProcessor.CurrentTelegram.Extensions[ExtensionIndexes.ExtensionIndexLocation] as ILocation;
            if (l != null) {
                coordinates = l.Coordinates;
            }
        }
        if (!coordinates.IsEmpty()) {
            mapsControl.NavigateToCoordinates(coordinates);
        }

        // Sets the splitter to the minimum size, 30, which the code treats as collapsed. The
        // resulting size change lets OnPanel1SizeChanged hide the inner panel.
        this.mainSplitContainer.SplitterDistance = this.mainSplitContainer.Panel1MinSize;
        alarmMonitorEventProcessor.AlarmMonitorEvent += new AlarmMonitorEventHandler (AlarmMonitorEventProcessor_AlarmMonitorEvent);
        VehicleStatusManager.VehicleStatusManagerPlugin.StorageEvent += VehicleStatusManagerPlugin_StorageEvent;
        BosMon.UserManagement.AccessManager.GetInstance().AccountTags.OnModified += AccountTags_OnModified;
        this.mapsControl.Webbrowser.MessageReceived += this.Webbrowser_MessageReceived;
    }

    /// <summary>
    /// Mirrors Load. Removing with a new delegate instance works because delegate removal matches
    /// the target and method, not the instance.
    /// </summary>
    private void MapWindow_FormClosed(object sender, FormClosedEventArgs e)
    {
        mapsControl.UnregisterFromHttpServer();
        alarmMonitorEventProcessor.AlarmMonitorEvent -= new AlarmMonitorEventHandler (AlarmMonitorEventProcessor_AlarmMonitorEvent);
        VehicleStatusManager.VehicleStatusManagerPlugin.StorageEvent -= VehicleStatusManagerPlugin_StorageEvent;
        BosMon.UserManagement.AccessManager.GetInstance().AccountTags.OnModified -= AccountTags_OnModified;
        this.mapsControl.Webbrowser.MessageReceived -= this.Webbrowser_MessageReceived;
    }

    /// <summary>
    /// Raised by the base form's FormDeleting event. It detaches this window's configuration from
    /// the plugin's config storage.
    /// </summary>
    private void FoundFormDeleting(object sender, EventArgs e) {
        windowPluginController.GetConfigStorage().RemoveLink(configuration);
    }

    /// <summary>
    /// The page's JSON fills WebMessage. When the type matches the expected resource string, the
    /// vehicle is looked up by id. An unknown id does nothing. The dialog is queued with
    /// BeginInvoke, so the modal loop runs after this handler has returned. The vehicle's Status1
    /// must be a Telegram, because the hard cast throws otherwise.
    /// </summary>
    private void Webbrowser_MessageReceived(object sender, WebBrowserMessageReceivedEventArgs e)
    {
        WebMessage message = SimpleJson.DeserializeObject<WebMessage>(e.JsonMessage);
        if (message.GetMessageType() == StringResources.aum(835308891)) {
            IVehicleWithStatus vehicle = VehicleStatusManager.VehicleStatusManagerPlugin.GetVehicle(message.GetVehicleId());
            if (vehicle != null) {
                base.BeginInvoke(new Action<IVehicleWithStatus>((v) => {
                    using (TelegramDetailsDlg dlg = new TelegramDetailsDlg(this, ((Telegram) v.Status1).Extensions)) {
                        // Positions the dialog at the cursor, flipped as needed, and the using
                        // block disposes it after ShowDialog returns.
                        dlg.Location = GetDialogLocation(Cursor.Position, dlg);
                        dlg.ShowDialog();
                    }
                }), new object[] { vehicle });
            }
        }
    }

    /// <summary>
    /// When raised off the form's thread, it re-posts itself with the same arguments and returns.
    /// The second call then refreshes the tag list, resets the map's tags from the configuration
    /// and reloads the page.
    /// </summary>
    private void AccountTags_OnModified(object sender, NotifyListChangedEventArgs<AccountTag> e)
    {
        if (base.InvokeRequired) {
            base.BeginInvoke(new Action<object, NotifyListChangedEventArgs<AccountTag>>(AccountTags_OnModified), new object[] { sender, e });
            return;
        }
        PopulateAllVehicles(allVehiclesListView);
        this.mapsControl.VehicleTags = configuration.GetAccountTags();
        mapsControl.Reload();
    }

    /// <summary>
    /// Idle moves the map back to the configured location without activating the window.
    /// TelegramDisplay opens the telegram's location and brings the window forward. Other actions
    /// are ignored. Any exception is logged with its message and stack trace and is not rethrown,
    /// so the event source continues.
    /// </summary>
    private void AlarmMonitorEventProcessor_AlarmMonitorEvent(object sender, AlarmMonitorMessageEventArgs e)
    {
        try {
            ALARM_MONITOR_ACTION action = e.Action;
            if (action == ALARM_MONITOR_ACTION.Idle) {
                GeoCoordinates coordinates = configuration.GetLocation();
                if (!coordinates.IsEmpty()) {
                    NavigateToLocation(coordinates, false);
                }
            } else if (action == ALARM_MONITOR_ACTION.TelegramDisplay) {
                ILocation l = e.Telegram.Extensions[ExtensionIndexes.ExtensionIndexLocation] as ILocation;
                if (l != null) {
                    OpenLocation(l, true);
                }
            }
        } catch (Exception ex) {
            BosMonLog.WriteLine(LogSeverity.Error, StringResources.aum(835308974), StringResources.aum(835308988), string.Concat(StringResources.aum(835308954), ex.Message, StringResources.aum(835308951), ex.StackTrace));
        }
    }
    #endregion

    #region button event handler

    /// <summary>
    /// Reloads the page without changing the source, tags or position.
    /// </summary>
    private void OnRefreshButtonClick(object sender, EventArgs e)
    {
        mapsControl.Reload();
    }

    /// <summary>
    /// Toggles the left panel. A distance equal to the minimum, 30, becomes 200, and any other
    /// distance, such as 157 or 200, becomes 30.
    /// </summary>
    private void OnCenterSelectionButtonClick(object sender, EventArgs e)
    {
        int currentDistance = this.mainSplitContainer.SplitterDistance;
        if (currentDistance == this.mainSplitContainer.Panel1MinSize) {
            this.mainSplitContainer.SplitterDistance = 200;
        } else {
            this.mainSplitContainer.SplitterDistance = this.mainSplitContainer.Panel1MinSize;
        }
    }

    /// <summary>
    /// Expands the panel to the same 200-pixel width the toggle uses.
    /// </summary>
    private void OnExpandPanelClick(object sender, EventArgs e)
    {
        this.mainSplitContainer.SplitterDistance = 200;
    }

    /// <summary>
    /// Collapses the panel to the minimum size, which OnPanel1SizeChanged treats as the collapsed
    /// state.
    /// </summary>
    private void OnCollapsePanelClick(object sender, EventArgs e)
    {
        this.mainSplitContainer.SplitterDistance = this.mainSplitContainer.Panel1MinSize;
    }

    /// <summary>
    /// Toggles based on the box's current state. The box's IsCollapsed is then updated by
    /// OnPanel1SizeChanged after the resize, not here.
    /// </summary>
    private void vehicleCollapsibleBox_CollapseClick(object sender, EventArgs e)
    {
        if (this.collapsibleBox1.IsCollapsed) {
            this.mainSplitContainer.SplitterDistance = 200;
        } else {
            this.mainSplitContainer.SplitterDistance = this.mainSplitContainer.Panel1MinSize;
        }
    }

    /// <summary>
    /// Sends the current search text to the page, for example ab"c becomes {"Command":
    /// "filter-vehicles", "Filter": "ab\"c"}.
    /// </summary>
    private void OnSearchButtonClick (object sender, EventArgs e)
    {
        this.mapsControl.Webbrowser.PostWebMessageAsJson (@"{ ""Command"": ""filter-vehicles"", ""Filter"": """ + EscapeJsonString(this.vehicleFilterTextBox.SearchText) + @""""+"}");
    }

    #endregion

    #region list event handler

    #region list-view event handler
    /// <summary>
    /// Only a change to checked acts. Unchecks are ignored here, because CenterSelection clears the
    /// other items itself.
    /// </summary>
    private void OnItemCheckedForVehicleSelection (object sender, ItemCheckedEventArgs e)
    {
        if (e.Item.Checked) {
            CategoryInfo mapSource = (CategoryInfo) e.Item.Tag;
            this.CenterSelection(this.mapsControl, this.vehicleSelectionListView, mapSource);
        }
    }

    /// <summary>
    /// ItemCheck fires before the change is applied, so restoring CurrentValue cancels the uncheck
    /// when the item is the only checked one. At least one layout therefore stays selected.
    /// </summary>
    private void OnItemCheckForVehicleSelection(object sender, ItemCheckEventArgs e)
    {
        if ((e.NewValue == CheckState.Unchecked) && (this.vehicleSelectionListView.CheckedIndices.Count == 1) && (this.vehicleSelectionListView.CheckedIndices[0] == e.Index)) {
            // Do not allow the current checked item to be unchecked.
            e.NewValue = e.CurrentValue;
        }
    }

    /// <summary>
    /// Raised by PopulateAllVehicles while it rebuilds the list, so that the rebuild's check events
    /// are ignored.
    /// </summary>
    private bool suspendAccountTagEvent = false;
    /// <summary>
    /// Collects the tags of every checked item and sends them to the map and the page. With nothing
    /// checked, the tags become null and the page gets a null type list. Nothing here writes the
    /// selection back to the configuration, so the next refresh or tag modification restores the
    /// configured tags.
    /// </summary>
    private void OnItemCheckedForAllVehicles (object sender, ItemCheckedEventArgs e)
    {
        if (this.suspendAccountTagEvent) {
            return;
        }
        AccountTag[] items = this.allVehiclesListView.CheckedItems.Cast<ListViewItem>().Select (
            a => a.Tag as AccountTag).ToArray ();
        if (items.Length > 0) {
            this.mapsControl.VehicleTags = items;
            // ArrayEx.Concat builds the Types value from the tag ids.
            this.mapsControl.Webbrowser.PostWebMessageAsJson (@"{ ""Command"":""available-vehicle-types"", ""Types"":"+ ArrayEx.Concat ("[", items.Select(a=>a.Id).ToArray()) + "}");
        } else {
            this.mapsControl.VehicleTags = null;
            this.mapsControl.Webbrowser.PostWebMessageAsJson(@"{ ""Command"":""available-vehicle-types"", ""Types"":null}");
        }
        this.InitializeFilterVehicles (this.vehicleFilterTextBox, this.allVehiclesListView);
    }

    #endregion

    /// <summary>
    /// The collapsed state follows from the splitter distance alone. Exactly the minimum, 30,
    /// collapses the box, hides the inner panel and tints the background. Any other distance, even
    /// 31, restores the normal view.
    /// </summary>
    private void OnPanel1SizeChanged (object sender, EventArgs e)
    {
        int currentDistance = this.mainSplitContainer.SplitterDistance;
        if (currentDistance == this.mainSplitContainer.Panel1MinSize) {
           this.collapsibleBox1.IsCollapsed = true;
            this.leftSplitPanelInner.Visible = false;
            this.leftSplitPanel.BackColor = Color.FromKnownColor(KnownColor.LightSteelBlue);
        } else {
            this.collapsibleBox1.IsCollapsed = false;
            this.leftSplitPanelInner.Visible = true;
            this.leftSplitPanel.BackColor = SystemColors.Window;
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// Builds the control tree. Panel1 holds the collapsible header and the scrolling left panel
    /// with two nested horizontal splitters: layouts, all tags, and the filter list. Panel2 holds
    /// the map. Layout is suspended for every container until the tree is complete.
    /// </summary>
    private void InitializeComponent ()
    {
        System.ComponentModel.ComponentResourceManager resources = new MissingResourceManager(typeof(MapWindow));
        this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
        this.refreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.manageSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.centerSelectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.menuStrip = new System.Windows.Forms.MenuStrip();
        this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.refreshSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.showAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.mainSplitContainer = new BosMon.Gui.BetterSplitContainer();
        this.leftSplitPanel = new System.Windows.Forms.Panel();
        this.leftSplitPanelInner = new System.Windows.Forms.Panel();
        this.splitContainer3 = new BosMon.Gui.BetterSplitContainer();
        this.vehicleSelectionSectionBox = new BosMon.Gui.BosMonSectionBox();
        this.vehicleSelectionListView = new BosMon.Gui.BosMonListView();
        this.vehicleSelectionColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.splitter = new BosMon.Gui.BetterSplitContainer();
        this.vehicleAllSectionBox = new BosMon.Gui.BosMonSectionBox();
        this.allVehiclesListView = new BosMon.Gui.BosMonListView();
        this.tagColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.taggedVehiclesSectionBox = new BosMon.Gui.BosMonSectionBox();
        this.vehicleFilterTextBox = new BosMon.Gui.BosMonFilterListControl();
        this.mapsControl = new MiscWindows.Gui.MapsControl();
        this.collapsibleBox1 = new BosMon.Gui.BosMonCollapsibleBox();
        this.vehicleFilterColumn = new System.Windows.Forms.ColumnHeader();
        this.contextMenuStrip.SuspendLayout();
        this.menuStrip.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
        ((System.Windows.Forms.SplitContainer)(this.mainSplitContainer)).Panel1.SuspendLayout();
        ((System.Windows.Forms.SplitContainer)(this.mainSplitContainer)).Panel2.SuspendLayout();
        this.mainSplitContainer.SuspendLayout();
        this.leftSplitPanel.SuspendLayout();
        this.leftSplitPanelInner.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
        this.splitContainer3.Panel1.SuspendLayout();
        this.splitContainer3.Panel2.SuspendLayout();
        this.splitContainer3.SuspendLayout();
        this.vehicleSelectionSectionBox.ContentsPanel.SuspendLayout();
        this.vehicleSelectionSectionBox.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitter)).BeginInit();
        this.splitter.Panel1.SuspendLayout();
        this.splitter.Panel2.SuspendLayout();
        this.splitter.SuspendLayout();
        this.vehicleAllSectionBox.ContentsPanel.SuspendLayout();
        this.vehicleAllSectionBox.SuspendLayout();
        this.taggedVehiclesSectionBox.ContentsPanel.SuspendLayout();
        this.taggedVehiclesSectionBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // contextMenuStrip
        // 
        this.contextMenuStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
        // These static items keep a null Tag, which UpdateContextMenu relies on to tell them apart
        // from the layout entries it adds.
        this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.refreshMenuItem,
        this.manageSelectionToolStripMenuItem,
        this.centerSelectionMenuItem,
        this.toolStripSeparator1});
        this.contextMenuStrip.Name = "contextMenuStrip1";
        this.contextMenuStrip.Size = new System.Drawing.Size(156, 76);
        this.contextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.DropDownItem_Closed);
        this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.UpdateContextMenu);
        // 
        // refreshMenuItem
        // 
        this.refreshMenuItem.Name = "refreshMenuItem";
        this.refreshMenuItem.Size = new System.Drawing.Size(155, 22);
        this.refreshMenuItem.Text = global::MiscWindows.Res.Strings.JMM_REFRESH_MENUITEM_TEXT;
        this.refreshMenuItem.Click += new System.EventHandler(this.OnRefreshButtonClick);
        // 
        // manageSelectionToolStripMenuItem
        // 
        this.manageSelectionToolStripMenuItem.Name = "manageSelectionToolStripMenuItem";
        this.manageSelectionToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
        this.manageSelectionToolStripMenuItem.Text = global::MiscWindows.Res.Strings.MANAGE_SELECTION_MENUITEM_TEXT;
        // Shows a message when no location is configured. Otherwise it centres there without
        // activating the window.
        this.manageSelectionToolStripMenuItem.Click += new System.EventHandler((object sender, EventArgs e) => {
            if (this.configuration.GetLocation() == GeoCoordinates.Empty) {
                BosMonMessageBox.Show(Strings.JMM_NOCOORDINATES_TEXT, Strings.JMM_NOCOORDINATES_CAPTION);
            } else {
                NavigateToLocation(this.configuration.GetLocation(), false);
            }
        });
        // 
        // centerSelectionMenuItem
        // 
        this.centerSelectionMenuItem.Name = "centerSelectionMenuItem";
        this.centerSelectionMenuItem.Size = new System.Drawing.Size(155, 22);
        this.centerSelectionMenuItem.Text = StringResources.aum(835307337);
        // Despite its name, this item opens the settings dialog.
        this.centerSelectionMenuItem.Click += new System.EventHandler(this.OnSettingsMenuItemClick);
        // 
        // toolStripSeparator1
        // 
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        this.toolStripSeparator1.Size = new System.Drawing.Size(152, 6);
        // 
        // menuStrip
        // 
        this.menuStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
        this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.windowToolStripMenuItem});
        this.menuStrip.Location = new System.Drawing.Point(0, 0);
        this.menuStrip.Name = "menuStrip1";
        this.menuStrip.Size = new System.Drawing.Size(771, 28);
        this.menuStrip.TabIndex = 5;
        this.menuStrip.Text = "menuStrip1";
        // The strip stays hidden. With MatchOnly, its Window entry is merged into a matching entry
        // of the parent form's menu, at merge index 3.
        this.menuStrip.Visible = false;
        // 
        // windowToolStripMenuItem
        // 
        this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.showAllMenuItem,
        this.refreshSelectionToolStripMenuItem,
        this.closeToolStripMenuItem});
        this.windowToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
        this.windowToolStripMenuItem.MergeIndex = 3;
        this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
        this.windowToolStripMenuItem.Size = new System.Drawing.Size(57, 24);
        this.windowToolStripMenuItem.Text = global::MiscWindows.Res.Strings.JMM_MAIN_MENU_WINDOW;
        // 
        // refreshSelectionToolStripMenuItem
        // 
        this.refreshSelectionToolStripMenuItem.Name = "refreshSelectionToolStripMenuItem";
        this.refreshSelectionToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
        this.refreshSelectionToolStripMenuItem.Text = StringResources.aum(835307337);
        this.refreshSelectionToolStripMenuItem.Click += new System.EventHandler(this.ReceiveSettings);
        // 
        // closeToolStripMenuItem
        // 
        this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
        this.closeToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
        this.closeToolStripMenuItem.Text = global::MiscWindows.Res.Strings.JMM_CLOSE_MENUITEM_TEXT;
        this.closeToolStripMenuItem.Click += new System.EventHandler(this.Exit);
        // 
        // showAllMenuItem
        // 
        this.showAllMenuItem.Name = "showAllMenuItem";
        this.showAllMenuItem.Size = new System.Drawing.Size(163, 22);
        this.showAllMenuItem.Text = global::MiscWindows.Res.Strings.SHOW_ALL_MENUITEM_TEXT;
        this.showAllMenuItem.Click += new System.EventHandler(this.OnShowAllButtonClick);
        // 
        // mainSplitContainer
        // 
        this.mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
        // Keeps the left panel's width fixed when the form is resized, so only the map grows or
        // shrinks.
        this.mainSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
        this.mainSplitContainer.Location = new System.Drawing.Point(0, 0);
        this.mainSplitContainer.Name = "mainSplitContainer";
        // 
        // mainSplitContainer.Panel1
        // 
        this.mainSplitContainer.Panel1.Controls.Add(this.collapsibleBox1);
        this.mainSplitContainer.Panel1.Controls.Add(this.leftSplitPanel);
        // Every change to the left panel's width goes through OnPanel1SizeChanged, which derives
        // the collapsed state from it.
        this.mainSplitContainer.Panel1.ClientSizeChanged += new System.EventHandler(this.OnPanel1SizeChanged);
        // This minimum doubles as the collapsed marker that every toggle compares against.
        this.mainSplitContainer.Panel1MinSize = 30;
        // 
        // mainSplitContainer.Panel2
        // 
        this.mainSplitContainer.Panel2.Controls.Add(this.mapsControl);
        this.mainSplitContainer.Size = new System.Drawing.Size(771, 456);
        // The designer width; Load replaces it with the collapsed minimum.
        this.mainSplitContainer.SplitterDistance = 157;
        this.mainSplitContainer.SplitterWidth = 2;
        this.mainSplitContainer.TabIndex = 7;
        // 
        // collapsibleBox1
        // 
        this.collapsibleBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.collapsibleBox1.IsCollapsed = false;
        this.collapsibleBox1.Location = new System.Drawing.Point(0, 0);
        this.collapsibleBox1.Name = "collapsibleBox1";
        this.collapsibleBox1.Size = new System.Drawing.Size(155, 37);
        this.collapsibleBox1.TabIndex = 2;
        this.collapsibleBox1.Title = StringResources.aum(835309511);
        this.collapsibleBox1.CollapseClick += new System.EventHandler(this.vehicleCollapsibleBox_CollapseClick);
        // 
        // leftSplitPanel
        // 
        this.leftSplitPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.leftSplitPanel.AutoScroll = true;
        this.leftSplitPanel.BackColor = System.Drawing.SystemColors.Window;
        this.leftSplitPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.leftSplitPanel.Controls.Add(this.leftSplitPanelInner);
        this.leftSplitPanel.Location = new System.Drawing.Point(0, 36);
        this.leftSplitPanel.Margin = new System.Windows.Forms.Padding(0);
        this.leftSplitPanel.Name = "leftSplitPanel";
        this.leftSplitPanel.Size = new System.Drawing.Size(155, 420);
        this.leftSplitPanel.TabIndex = 1;
        // 
        // leftSplitPanelInner
        // 
        this.leftSplitPanelInner.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.leftSplitPanelInner.Controls.Add(this.splitContainer3);
        this.leftSplitPanelInner.Location = new System.Drawing.Point(3, 3);
        this.leftSplitPanelInner.Name = "leftSplitPanelInner";
        this.leftSplitPanelInner.Size = new System.Drawing.Size(147, 412);
        this.leftSplitPanelInner.TabIndex = 0;
        // 
        // splitContainer3
        // 
        this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer3.Location = new System.Drawing.Point(0, 0);
        this.splitContainer3.Name = "splitContainer3";
        this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
        // 
        // splitContainer3.Panel1
        // 
        this.splitContainer3.Panel1.Controls.Add(this.vehicleSelectionSectionBox);
        this.splitContainer3.Panel2.Controls.Add(this.splitter);
        this.splitContainer3.Size = new System.Drawing.Size(147, 412);
        this.splitContainer3.SplitterDistance = 111;
        this.splitContainer3.TabIndex = 3;
        // 
        // vehicleSelectionSectionBox
        // 
        // 
        // vehicleSelectionSectionBox.ContentsPanel
        // 
        this.vehicleSelectionSectionBox.ContentsPanel.Controls.Add(this.vehicleSelectionListView);
        this.vehicleSelectionSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.vehicleSelectionSectionBox.ContentsPanel.Enabled = true;
        this.vehicleSelectionSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.vehicleSelectionSectionBox.ContentsPanel.Name = "contentsPanel";
        this.vehicleSelectionSectionBox.ContentsPanel.Size = new System.Drawing.Size(147, 83);
        this.vehicleSelectionSectionBox.ContentsPanel.TabIndex = 3;
        this.vehicleSelectionSectionBox.ContentsPanel.Visible = true;
        this.vehicleSelectionSectionBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.vehicleSelectionSectionBox.Location = new System.Drawing.Point(0, 0);
        this.vehicleSelectionSectionBox.Name = "vehicleSelectionSectionBox";
        this.vehicleSelectionSectionBox.Size = new System.Drawing.Size(147, 111);
        this.vehicleSelectionSectionBox.TabIndex = 2;
        this.vehicleSelectionSectionBox.Title = Res.Strings.VEHICLE_LAYOUT_SELECTION_SECTION_TEXT;
        // 
        // vehicleSelectionListView
        // 
        this.vehicleSelectionListView.CheckBoxes = true;
        this.vehicleSelectionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.vehicleSelectionColumnHeader});
        this.vehicleSelectionListView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.vehicleSelectionListView.DoubleClickActivation = false;
        this.vehicleSelectionListView.FullRowSelect = true;
        this.vehicleSelectionListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        this.vehicleSelectionListView.HideSelection = false;
        this.vehicleSelectionListView.Location = new System.Drawing.Point(0, 0);
        this.vehicleSelectionListView.Name = "vehicleSelectionListView";
        this.vehicleSelectionListView.Size = new System.Drawing.Size(147, 83);
        this.vehicleSelectionListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.vehicleSelectionListView.TabIndex = 0;
        this.vehicleSelectionListView.UseCompatibleStateImageBehavior = false;
        this.vehicleSelectionListView.View = System.Windows.Forms.View.Details;
        // ItemCheck vetoes unchecking the last layout, and ItemChecked then applies the new
        // layout.
        this.vehicleSelectionListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnItemCheckForVehicleSelection);
        this.vehicleSelectionListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnItemCheckedForVehicleSelection);
        // 
        // vehicleSelectionColumnHeader
        // 
        this.vehicleSelectionColumnHeader.Width = 130;
        // 
        // splitter
        // 
        this.splitter.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitter.Location = new System.Drawing.Point(0, 0);
        this.splitter.Name = "splitter";
        this.splitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
        // 
        // splitter.Panel1
        // 
        this.splitter.Panel1.Controls.Add(this.vehicleAllSectionBox);
        this.splitter.Panel2.Controls.Add(this.taggedVehiclesSectionBox);
        this.splitter.Size = new System.Drawing.Size(147, 297);
        this.splitter.SplitterDistance = 147;
        this.splitter.TabIndex = 1;
        // 
        // vehicleAllSectionBox
        // 
        // 
        // vehicleAllSectionBox.ContentsPanel
        // 
        this.vehicleAllSectionBox.ContentsPanel.Controls.Add(this.allVehiclesListView);
        this.vehicleAllSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.vehicleAllSectionBox.ContentsPanel.Enabled = true;
        this.vehicleAllSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.vehicleAllSectionBox.ContentsPanel.Name = "contentsPanel";
        this.vehicleAllSectionBox.ContentsPanel.Size = new System.Drawing.Size(147, 119);
        this.vehicleAllSectionBox.ContentsPanel.TabIndex = 3;
        this.vehicleAllSectionBox.ContentsPanel.Visible = true;
        this.vehicleAllSectionBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.vehicleAllSectionBox.Location = new System.Drawing.Point(0, 0);
        this.vehicleAllSectionBox.Name = "vehicleAllSectionBox";
        this.vehicleAllSectionBox.Size = new System.Drawing.Size(147, 147);
        this.vehicleAllSectionBox.TabIndex = 0;
        this.vehicleAllSectionBox.Title = Res.Strings.VEHICLE_ALL_SELECTION_SECTION_TEXT;
        // 
        // allVehiclesListView
        // 
        this.allVehiclesListView.AutoSizeLastColumn = true;
        this.allVehiclesListView.CheckBoxes = true;
        this.allVehiclesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.tagColumnHeader});
        this.allVehiclesListView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.allVehiclesListView.DoubleClickActivation = false;
        this.allVehiclesListView.FullRowSelect = true;
        this.allVehiclesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        this.allVehiclesListView.HideSelection = false;
        this.allVehiclesListView.Location = new System.Drawing.Point(0, 0);
        this.allVehiclesListView.Name = "allVehiclesListView";
        this.allVehiclesListView.Size = new System.Drawing.Size(147, 119);
        this.allVehiclesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.allVehiclesListView.TabIndex = 0;
        this.allVehiclesListView.UseCompatibleStateImageBehavior = false;
        this.allVehiclesListView.View = System.Windows.Forms.View.Details;
        // Only ItemChecked is handled here, so the tag list may end up with no item checked.
        this.allVehiclesListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnItemCheckedForAllVehicles);
        // 
        // tagColumnHeader
        // 
        this.tagColumnHeader.Width = 141;
        // 
        // taggedVehiclesSectionBox
        // 
        // 
        // taggedVehiclesSectionBox.ContentsPanel
        // 
        this.taggedVehiclesSectionBox.ContentsPanel.Controls.Add(this.vehicleFilterTextBox);
        this.taggedVehiclesSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.taggedVehiclesSectionBox.ContentsPanel.Enabled = true;
        this.taggedVehiclesSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.taggedVehiclesSectionBox.ContentsPanel.Name = "contentsPanel";
        this.taggedVehiclesSectionBox.ContentsPanel.Size = new System.Drawing.Size(147, 118);
        this.taggedVehiclesSectionBox.ContentsPanel.TabIndex = 3;
        this.taggedVehiclesSectionBox.ContentsPanel.Visible = true;
        this.taggedVehiclesSectionBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.taggedVehiclesSectionBox.Location = new System.Drawing.Point(0, 0);
        this.taggedVehiclesSectionBox.Name = "taggedVehiclesSectionBox";
        this.taggedVehiclesSectionBox.Size = new System.Drawing.Size(147, 146);
        this.taggedVehiclesSectionBox.TabIndex = 3;
        this.taggedVehiclesSectionBox.Title = Res.Strings.VEHICLE_FILTER_SECTION_TEXT;
        // 
        // vehicleFilterTextBox
        // 
        this.vehicleFilterTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.vehicleFilterTextBox.CheckBoxes = false;
        this.vehicleFilterTextBox.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.vehicleFilterColumn});
        this.vehicleFilterTextBox.Items = ((System.Collections.Generic.IReadOnlyList<System.Windows.Forms.ListViewItem>)(resources.GetObject("vehicleFilterTextBox.Items")));
        this.vehicleFilterTextBox.Location = new System.Drawing.Point(0, 5);
        this.vehicleFilterTextBox.Name = "vehicleFilterTextBox";
        this.vehicleFilterTextBox.ShowGroups = false;
        this.vehicleFilterTextBox.Size = new System.Drawing.Size(143, 110);
        this.vehicleFilterTextBox.TabIndex = 0;
        // The filter control's search button sends the filter-vehicles command to the page.
        this.vehicleFilterTextBox.SearchClick += new System.EventHandler(this.OnSearchButtonClick);
        // 
        // mapsControl
        // 
        this.mapsControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.mapsControl.Location = new System.Drawing.Point(0, 0);
        this.mapsControl.Name = "mapsControl";
        this.mapsControl.Size = new System.Drawing.Size(612, 456);
        this.mapsControl.TabIndex = 6;
        this.mapsControl.Topic = null;
        this.mapsControl.VehicleTags = null;
        // 
        // vehicleFilterColumn
        // 
        this.vehicleFilterColumn.Width = 137;
        // 
        // MapWindow
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.ClientSize = new System.Drawing.Size(771, 456);
        this.Controls.Add(this.mainSplitContainer);
        this.Controls.Add(this.menuStrip);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        // This is the name returned through IMapForm.Name.
        this.Name = "TrackWindow";
        // FormDeleting, FormClosed and Load tie the form's lifetime to the configuration link, the
        // subscriptions and the initial refresh.
        this.FormDeleting += new System.EventHandler(this.FoundFormDeleting);
        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MapWindow_FormClosed);
        this.Load += new System.EventHandler(this.MapWindow_Load);
        this.contextMenuStrip.ResumeLayout(false);
        this.menuStrip.ResumeLayout(false);
        this.menuStrip.PerformLayout();
        ((System.Windows.Forms.SplitContainer)(this.mainSplitContainer)).Panel1.ResumeLayout(false);
        ((System.Windows.Forms.SplitContainer)(this.mainSplitContainer)).Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
        this.mainSplitContainer.ResumeLayout(false);
        this.leftSplitPanel.ResumeLayout(false);
        this.leftSplitPanelInner.ResumeLayout(false);
        this.splitContainer3.Panel1.ResumeLayout(false);
        this.splitContainer3.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
        this.splitContainer3.ResumeLayout(false);
        this.vehicleSelectionSectionBox.ContentsPanel.ResumeLayout(false);
        this.vehicleSelectionSectionBox.ResumeLayout(false);
        this.splitter.Panel1.ResumeLayout(false);
        this.splitter.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitter)).EndInit();
        this.splitter.ResumeLayout(false);
        this.vehicleAllSectionBox.ContentsPanel.ResumeLayout(false);
        this.vehicleAllSectionBox.ResumeLayout(false);
        this.taggedVehiclesSectionBox.ContentsPanel.ResumeLayout(false);
        this.taggedVehiclesSectionBox.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    /// <summary>
    /// Releases the component container when it exists, then lets the base form dispose the
    /// controls.
    /// </summary>
    protected override void Dispose (bool disposing)
    {
        if (disposing && (this.components != null)) {
            this.components.Dispose ();
        }
        base.Dispose (disposing);
    }

    /// <summary>
    /// Holds a message from the page. The deserializer fills the properties, and the Get/Set
    /// methods share the same two fields.
    /// </summary>
    private sealed class WebMessage
    {
        private string messageType;
        private string vehicleId;

        public string MessageType { get => messageType; set => messageType = value; }

        public string VehicleId { get => vehicleId; set => vehicleId = value; }

        public string GetMessageType()
        {
            return messageType;
        }

        public void SetMessageType(string value)
        {
            messageType = value;
        }

        public string GetVehicleId()
        {
            return vehicleId;
        }

        public void SetVehicleId(string value)
        {
            vehicleId = value;
        }
    }
}
