/*
 * Keeps a tile panel of vehicle status views in step with stored alert settings and with events
 * from the description and status plugins. The constructor subscribes to static plugin events and
 * records whether either plugin is importing. It then applies the panel layout and, if neither
 * import is running, fills the panel through SyncVehicles. In Vehicle mode the tiles mirror the
 * stored address list. In Status mode every vehicle description is tested by MatchesFilter, and
 * the address list and tiles are brought into line with the result. An import start clears all
 * tiles, and the list is rebuilt only after both imports have ended.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.UserManagement;
using TelegramFilter.Filter;

internal sealed class VehicleStatusController : ControlHolder
{
    /// <summary>
    /// One VehicleStatusView per tile on the panel; AddVehicle checks this list so a vehicle never
    /// gets a second tile.
    /// </summary>
    private readonly List<VehicleStatusView> views = new List<VehicleStatusView>();
    /// <summary>
    /// Supplies StatusChangedEvent while the status filter is in use, and is handed to each new
    /// view.
    /// </summary>
    private readonly IVehicleStatusEventProcessor statusProcessor;
    private readonly TileGridPanel panel;
    private readonly MdiFormSettings formSettings;
    private readonly AlertSettings settings;
    private readonly MainForm mainForm;
    /// <summary>
    /// Raised around the batch loops in SyncVehicles; panel layout updates are resumed when it
    /// falls back to zero.
    /// </summary>
    private int layoutSuspendCount;
    private bool disposed;
    private bool statusSubscribed;
    private bool refreshPending;
    /// <summary>
    /// While true, IsBusy reports busy and every loop in SyncVehicles stops at its next check.
    /// SyncVehicles clears it when it starts.
    /// </summary>
    private bool cancelRequested;
    /// <summary>
    /// Set for the duration of ApplyLayout so the size it assigns to the panel is not written back
    /// into the settings by OnPanelSizeChanged.
    /// </summary>
    private bool applyingLayout;
    /// <summary>
    /// True between ImportStarted and ImportEnded of the description plugin; while set, status,
    /// modification and sync requests are ignored.
    /// </summary>
    private bool descriptionsImporting;
    /// <summary>
    /// True between ImportStarted and ImportFinished of the storage plugin, with the same blocking
    /// effect as descriptionsImporting.
    /// </summary>
    private bool storageImporting;

    /// <summary>
    /// Every argument must be non-null, or a BosMonArgumentNullException is thrown before any event
    /// is subscribed.
    /// </summary>
    public VehicleStatusController(IVehicleStatusEventProcessor statusProcessor, MainForm mainForm, TileGridPanel panel, MdiFormSettings formSettings, AlertSettings settings) : base(panel)
    {
        if (statusProcessor == null)
        {
            throw new BosMonArgumentNullException(ResourceStrings.pe(-1305855904));
        }

        this.statusProcessor = statusProcessor;

        if (panel == null)
        {
            throw new BosMonArgumentNullException(ResourceStrings.pe(-1305855931));
        }

        this.panel = panel;

        if (mainForm == null)
        {
            throw new BosMonArgumentNullException(ResourceStrings.pe(-1305854510));
        }

        this.mainForm = mainForm;
        this.formSettings = formSettings ?? throw new BosMonArgumentNullException(ResourceStrings.pe(-1305855663));
        this.settings = settings ?? throw new BosMonArgumentNullException(ResourceStrings.pe(-1305855914));
        // These static plugin events keep a reference to this controller until Dispose removes
        // the handlers.
        AddTelegramDescriptions.AddTelegramDescriptionsPlugin.OnVehicleModified += this.OnVehicleModified;
        AddTelegramDescriptions.AddTelegramDescriptionsPlugin.OnAction += this.OnDescriptionsAction;
        VehicleStatusManager.VehicleStatusManagerPlugin.StorageEvent += this.OnStorageEvent;
        // Reading the current plugin states lets a controller created during an import wait for
        // that import's end event instead of filling from partial data.
        this.storageImporting = VehicleStatusManager.VehicleStatusManagerPlugin.StorageState == VehicleStatusManager.StorageState.Importing;
        this.descriptionsImporting = AddTelegramDescriptions.AddTelegramDescriptionsPlugin.AddTelegramDescriptionsState == AddTelegramDescriptions.AddTelegramDescriptionsState.Importing;
        // Layout comes first so the status subscription and sorter already match the settings when
        // SyncVehicles adds tiles.
        this.ApplyLayout();

        if (!this.storageImporting && !this.descriptionsImporting)
        {
            this.SyncVehicles();
        }

        this.panel.SizeChanged += this.OnPanelSizeChanged;
    }

    /// <summary>
    /// ImportStarted empties the panel and blocks updates. ImportFinished rebuilds the tiles unless
    /// a description import is still running, in which case that import's end event triggers the
    /// rebuild. Other actions are ignored.
    /// </summary>
    private void OnStorageEvent(object sender, VehicleStatusManager.Core.StorageEventArgs e)
    {
        switch (e.Action)
        {
            case VehicleStatusManager.Core.StorageEventArgs.STORAGE_EVENT.ImportStarted:
                this.ClearViews();
                this.storageImporting = true;
                break;

            case VehicleStatusManager.Core.StorageEventArgs.STORAGE_EVENT.ImportFinished:
                this.storageImporting = false;

                if (!this.descriptionsImporting)
                {
                    if (!this.storageImporting)
                    {
                        this.SyncVehicles();
                    }
                    break;
                }

                break;
        }
    }

    /// <summary>
    /// Mirrors OnStorageEvent for the description plugin. The flag is set before clearing, so any
    /// status event arriving during the clear is already ignored.
    /// </summary>
    private void OnDescriptionsAction(object sender, AddTelegramDescriptions.DescriptionsActionEventArgs e)
    {
        switch (e.Action)
        {
            case AddTelegramDescriptions.DescriptionsActionEventArgs.ACTIONS.ImportStarted:
                this.descriptionsImporting = true;
                this.ClearViews();
                break;

            case AddTelegramDescriptions.DescriptionsActionEventArgs.ACTIONS.ImportEnded:
                this.descriptionsImporting = false;

                if (!this.descriptionsImporting)
                {
                    if (!this.storageImporting)
                    {
                        this.SyncVehicles();
                    }
                    break;
                }

                break;
        }
    }

    /// <summary>
    /// Subscribed only while UsesStatusFilter holds. Events during an import, or with a status that
    /// VehicleStatusView.IsIgnored rejects, are dropped. Otherwise the vehicle is re-tested and its
    /// tile added or removed. AddVehicle and RemoveVehicle move the work onto the UI thread if the
    /// event arrives elsewhere.
    /// </summary>
    private void OnStatusChanged(object sender, VehicleStatusEventArgs e)
    {
        if (!this.descriptionsImporting && !this.storageImporting)
        {
            if (!VehicleStatusView.IsIgnored(e.Status))
            {
                if (this.MatchesFilter(e.Item))
                {
                    this.AddVehicle(e.Item.Address);
                }
                else
                {
                    this.RemoveVehicle(e.Item.Address);
                }
            }
        }
    }

    /// <summary>
    /// True when the settings hold a non-null, non-empty tag array; MatchesFilter applies the same
    /// test inline.
    /// </summary>
    private bool HasTagFilter()
    {
        IAccountTag[] tags = this.settings.GetAccountTags();
        return (tags != null) && (tags.Length > 0);
    }

    /// <summary>
    /// Decides whether a vehicle belongs on the panel in Status mode. The tests run in order: empty
    /// description, tag intersection, then the primary filters. Example: filter tags [A] and
    /// vehicle tags [B, A] intersect, so the vehicle passes. If no primary filters are set, the
    /// result is true because filterTags is still non-null.
    /// </summary>
    private bool MatchesFilter(IVehicleWithStatus vehicle)
    {
        // When GetEnabled() is false, vehicles whose description is empty are excluded before any other
        // test.
        if (!this.settings.GetEnabled())
        {
            if (vehicle.Description.IsEmpty())
            {
                return false;
            }
        }

        IAccountTag[] filterTags = this.settings.GetAccountTags();

        if (filterTags != null && filterTags.Length != 0)
        {
            IAccountTag[] vehicleTags = vehicle.Description.Tags;

            // With a tag filter configured, a vehicle without tags is rejected. Intersect compares
            // tags by their default equality.
            if ((vehicleTags == null) || !System.Linq.Enumerable.Any(System.Linq.Enumerable.Intersect(filterTags, vehicleTags)))
            {
                return false;
            }
        }
        else
        {
            // An empty tag array is treated like none, so the final return only counts a tag
            // filter that has entries.
            filterTags = null;
        }

        FilterList filters = this.settings.GetPrimaryFilters();

        if ((filters != null) && (filters.Count > 0))
        {
            // The status overload consults only status filter items and the vehicle's current
            // Status1. The other overload tests every item against the description. The first
            // matching item decides, so a negated item that matches first excludes the vehicle
            // even if a later item would accept it.
            FilterItem match = this.UsesStatusFilter() ? this.FindMatchingFilter(vehicle) : this.FindMatchingFilter(vehicle.Description);

            if (ReferenceEquals(match, null) || match.Negated)
            {
                return false;
            }
        }
        else
        {
            filters = null;
        }

        // A vehicle counts as matching only if at least one tag filter or one entry in GetPrimaryFilters() is
        // configured and it passed them. With neither configured, nothing matches, and status mode
        // shows no tiles.
        return (filterTags != null) || (filters != null);
    }

    /// <summary>
    /// Also decides in ApplyLayout whether status change events are subscribed. Returns true on the
    /// first VehicleStatusFilterItem whose Status is neither empty nor equal to the given resource
    /// text; other item types are skipped.
    /// </summary>
    private bool UsesStatusFilter()
    {
        // The status check runs only when both GetIsActive() holds and the alert mode is Status.
        if (this.settings.GetIsActive() && (this.settings.GetMode() == AlertSettings.AlertMode.Status))
        {
            if (this.settings.GetPrimaryFilters().Count > 0)
            {
                foreach (FilterItem item in this.settings.GetPrimaryFilters())
                {
                    VehicleStatusFilterItem statusItem = item as VehicleStatusFilterItem;

                    if (ReferenceEquals(statusItem, null))
                    {
                        continue;
                    }

                    if ((statusItem.Status != string.Empty) && (statusItem.Status != ResourceStrings.pe(-1305855959)))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The statusSubscribed flag stops repeated ApplyLayout calls from attaching the handler twice.
    /// </summary>
    private void SubscribeStatusChanges()
    {
        if (!this.statusSubscribed)
        {
            this.statusProcessor.StatusChangedEvent += this.OnStatusChanged;
            this.statusSubscribed = true;
        }
    }

    /// <summary>
    /// Detaches only if attached, so it can be called from both ApplyLayout and Dispose.
    /// </summary>
    private void UnsubscribeStatusChanges()
    {
        if (this.statusSubscribed)
        {
            this.statusProcessor.StatusChangedEvent -= this.OnStatusChanged;
            this.statusSubscribed = false;
        }
    }

    /// <summary>
    /// Skips null entries and returns the first item whose IsMatching accepts the description's
    /// address and data; null when none does.
    /// </summary>
    private FilterItem FindMatchingFilter(VehicleDescription description)
    {
        foreach (FilterItem item in this.settings.GetPrimaryFilters())
        {
            if (ReferenceEquals(item, null))
            {
                continue;
            }

            if (item.IsMatching(description.Address, description))
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Only VehicleStatusFilterItem entries are tried, each as an incoming telegram carrying the
    /// vehicle's Status1 converted to text. Returns the first match, or null.
    /// </summary>
    private FilterItem FindMatchingFilter(IVehicleWithStatus vehicle)
    {
        foreach (FilterItem item in this.settings.GetPrimaryFilters())
        {
            VehicleStatusFilterItem statusItem = item as VehicleStatusFilterItem;

            if (ReferenceEquals(statusItem, null))
            {
                continue;
            }

            if (statusItem.IsMatching(vehicle.Address, StatusTelegram.DIRECTION.INCOMING, StatusTelegram.StatusToString(vehicle.Status1.Status), vehicle.Description))
            {
                return statusItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Acts only in Status mode with no import running. A sender that is not a VehicleDescription
    /// is ignored. Otherwise the vehicle is looked up by address and re-tested, and its tile is
    /// added or removed.
    /// </summary>
    private void OnVehicleModified(object sender, AddTelegramDescriptions.DescriptionsModifiedEventArgs e)
    {
        if (!this.descriptionsImporting && !this.storageImporting)
        {
            if (this.settings.GetMode() == AlertSettings.AlertMode.Status)
            {
                VehicleDescription description = sender as VehicleDescription;

                if (ReferenceEquals(description, null))
                {
                    return;
                }

                IVehicleWithStatus vehicle = VehicleStatusManager.VehicleStatusManagerPlugin.GetVehicle(description.Address);

                if (this.MatchesFilter(vehicle))
                {
                    this.AddVehicle(description.Address);
                }
                else
                {
                    this.RemoveVehicle(description.Address);
                }
            }
        }
    }

    /// <summary>
    /// The width is stored as the first value and the height as the second, the same pairing
    /// ApplyLayout reads back.
    /// </summary>
    private void OnPanelSizeChanged(object sender, EventArgs e)
    {
        if (!this.applyingLayout)
        {
            this.settings.SetSecondValue(this.panel.Height);
            this.settings.SetFirstValue(this.panel.Width);
        }
    }

    /// <summary>
    /// Returns the same settings instance the controller reads and writes, not a copy.
    /// </summary>
    public AlertSettings GetModel()
    {
        return this.settings;
    }

    /// <summary>
    /// Invoke waits for the UI thread, so the entry and tile are gone when the call returns on any
    /// thread.
    /// </summary>
    private void RemoveVehicle(string address)
    {
        if (this.mainForm.GetHostForm().InvokeRequired)
        {
            this.mainForm.GetHostForm().Invoke((Action<string>) this.RemoveVehicle, address);
        }
        else
        {
            // A tile is looked for only when the address was actually in GetEntries(). An address that is
            // not listed leaves the tiles unchanged.
            if (this.settings.GetEntries().Remove(address))
            {
                for (int index = 0; index < this.views.Count; index++)
                {
                    VehicleStatusView view = this.views[index];

                    // Only the first view with this address is detached from the panel, dropped
                    // from the list and disposed.
                    if (view.GetVehicle().Address == address)
                    {
                        this.panel.GetItemCollection().Remove(view.GetView());
                        this.views.RemoveAt(index);
                        view.Dispose();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The vehicle lookup runs on the calling thread; only the tile work is marshalled.
    /// </summary>
    private void AddVehicle(string address)
    {
        IVehicleWithStatus vehicle = VehicleStatusManager.VehicleStatusManagerPlugin.GetVehicle(address);
        this.AddVehicle(vehicle, address);
    }

    /// <summary>
    /// The stored entry uses the address argument, while the duplicate tile check uses
    /// vehicle.Address. The listener hooks each new tile into OnViewStatusChanged for reordering.
    /// </summary>
    private void AddVehicle(IVehicleWithStatus vehicle, string address)
    {
        if (this.mainForm.GetHostForm().InvokeRequired)
        {
            this.mainForm.GetHostForm().Invoke((Action<IVehicleWithStatus, string>)this.AddVehicle, new object[] { vehicle, address });
        }
        else
        {
            // GetEntries() gets each address at most once, even when AddVehicle is called again for a
            // listed vehicle.
            if (!this.settings.GetEntries().Contains(address))
            {
                this.settings.GetEntries().Add(address);
            }

            bool exists = false;

            // A tile is created only when no existing view has the vehicle's address; the scan
            // always covers the whole list.
            foreach (VehicleStatusView existing in this.views)
            {
                if (existing.GetVehicle().Address == vehicle.Address)
                {
                    exists = true;
                }
            }

            if (!exists)
            {
                VehicleStatusView view = new VehicleStatusView(this.statusProcessor, this.mainForm, vehicle, this.formSettings);
                this.panel.GetItemCollection().Add(view.GetView());
                view.AddStatusListener(this.OnViewStatusChanged);
                this.views.Add(view);
            }
        }
    }

    /// <summary>
    /// Acts only when the order mode is Title or Content. In Title mode a view already first is
    /// left alone, and in Content mode one already last. Otherwise removing the view and adding it
    /// again changes its place in the item collection. Layout updates are suspended meanwhile, so
    /// the panel lays out once.
    /// </summary>
    private void OnViewStatusChanged(object sender, VehicleStatusEventArgs e)
    {
        VehicleStatusView view = (VehicleStatusView) sender;

        if ((this.settings.GetLevel() == OrderMode.Title) || (this.settings.GetLevel() == OrderMode.Content))
        {
            if ((this.settings.GetLevel() == OrderMode.Title) && (this.panel.GetItemCollection()[0] == view.GetView()))
            {
                return;
            }

            if ((this.settings.GetLevel() == OrderMode.Content) && (this.panel.GetItemCollection()[this.panel.GetItemCollection().Count - 1] == view.GetView()))
            {
                return;
            }

            this.panel.SuspendLayoutUpdates();

            try
            {
                this.panel.GetItemCollection().Remove(view.GetView());
                this.panel.GetItemCollection().Add(view.GetView());
            }
            finally
            {
                this.panel.ResumeLayoutUpdates();
            }
        }
    }

    /// <summary>
    /// Runs synchronously on the UI thread. Panel items go first, then each view loses its listener
    /// and is disposed, so no disposed view can call back into the controller.
    /// </summary>
    private void ClearViews()
    {
        if (this.mainForm.GetHostForm().InvokeRequired)
        {
            this.mainForm.GetHostForm().Invoke((Action) this.ClearViews);
        }
        else
        {
            this.panel.GetItemCollection().Clear();

            foreach (VehicleStatusView view in this.views)
            {
                view.RemoveStatusListener(this.OnViewStatusChanged);
                view.Dispose();
            }

            this.views.Clear();
        }
    }

    /// <summary>
    /// True while a cancel is requested or either import is running; used to skip or stop rebuilds.
    /// </summary>
    private bool IsBusy()
    {
        return this.cancelRequested || (this.storageImporting || this.descriptionsImporting);
    }

    /// <summary>
    /// Sets the panel border colour and width and invalidates it so the new border is painted;
    /// calls from other threads wait on the UI thread.
    /// </summary>
    public void ApplyStyle(Color borderColor, int borderWidth)
    {
        if (this.mainForm.GetHostForm().InvokeRequired)
        {
            this.mainForm.GetHostForm().Invoke(new Action<Color, int>(this.ApplyStyle), borderColor, borderWidth);
        }
        else
        {
            this.panel.SetBorderColor(borderColor);
            this.panel.SetBorderWidth(borderWidth);
            this.panel.Invalidate();
        }
    }

    /// <summary>
    /// Layout is applied first so the subscription and sorter fit the settings the rebuild relies
    /// on.
    /// </summary>
    public override void Reset()
    {
        this.ApplyLayout();
        this.SyncVehicles();
    }

    /// <summary>
    /// Runs on every Reset and once in the constructor. It toggles the status subscription, sets
    /// the header and sorter, sizes the panel from stored values, then refreshes each view. The
    /// header is shown only when GetAutoScroll() is true, with GetLabel() as text and
    /// GetForeColor() as background.
    /// </summary>
    public void ApplyLayout()
    {
        this.applyingLayout = true;

        try
        {
            if (this.UsesStatusFilter())
            {
                this.SubscribeStatusChanges();
            }
            else
            {
                this.UnsubscribeStatusChanges();
            }

            if (this.formSettings.GetAutoScroll())
            {
                this.panel.SetHeaderText(this.settings.GetLabel());
                this.panel.SetBackgroundColor(this.formSettings.GetForeColor());
                this.panel.SetShowHeader(true);
            }
            else
            {
                this.panel.SetHeaderText(string.Empty);
                this.panel.SetShowHeader(false);
            }

            TelegramComparer sorter = this.panel.GetSorter() as TelegramComparer;

            // The sorter is replaced only when it is missing or its mode differs from GetLevel(), so an
            // unchanged layout keeps the existing comparer.
            if ((sorter == null) || (sorter.sortMode != this.settings.GetLevel()))
            {
                this.panel.SetSorter(new TelegramComparer(this.settings.GetLevel()));
            }

            this.panel.SuspendLayoutUpdates();

            try
            {
                this.panel.SetResizeVertical(true);
                this.panel.SetResizeHorizontal(true);
                // GetMaxPages() sets both the minimum width and, plus 6, the tile width; the
                // minimum height is fixed at 10.
                this.panel.MinimumSize = new Size(this.formSettings.GetMaxPages(), 10);
                this.panel.SetTileWidth(this.formSettings.GetMaxPages() + 6);
                this.panel.SetIsLocked(true);
                this.panel.SetRowHeight(this.formSettings.GetMaxRows());

                // The stored width is raised to the minimum if smaller. Example: GetMaxPages() 120
                // and stored width 80 give 120, while a stored width of 300 stays 300. Height is
                // taken as stored.
                this.panel.Width = this.settings.GetFirstValue() < this.formSettings.GetMaxPages() ? this.formSettings.GetMaxPages() : this.settings.GetFirstValue();
                this.panel.Height = this.settings.GetSecondValue();
            }
            finally
            {
                this.panel.ResumeLayoutUpdates();
            }

            // Views are refreshed after the panel metrics are set so they pick up the new tile
            // width and row height.
            foreach (VehicleStatusView view in this.views)
            {
                view.RefreshLayout();
            }
        }
        finally
        {
            // Cleared in finally so an exception does not leave size tracking switched off.
            this.applyingLayout = false;
        }
    }

    /// <summary>
    /// Clears cancelRequested first, so an earlier Yes on the limit prompt does not block this run.
    /// During an import nothing happens. Off the UI thread, BeginInvoke queues the rerun and
    /// returns at once. On the UI thread every tile is cleared and rebuilt for the current mode.
    /// </summary>
    public void SyncVehicles()
    {
        this.cancelRequested = false;

        if (!this.IsBusy())
        {
            if (this.mainForm.GetHostForm().InvokeRequired)
            {
                this.mainForm.GetHostForm().BeginInvoke(new Action(this.SyncVehicles));
            }
            else
            {
                this.ClearViews();

                if (this.settings.GetMode() == AlertSettings.AlertMode.Vehicle)
                {
                    try
                    {
                        // Saving is suspended while entries change in bulk, and resumed in finally
                        // even if adding fails.
                        this.settings.GetStorage().SuspendSave();

                        try
                        {
                            this.panel.SuspendLayoutUpdates();
                            Interlocked.Increment(ref this.layoutSuspendCount);

                            try
                            {
                                // Vehicle mode shows exactly the addresses stored in GetEntries(), with no
                                // filtering.
                                foreach (string address in this.settings.GetEntries())
                                {
                                    if (this.IsBusy())
                                    {
                                        break;
                                    }

                                    this.AddVehicle(address);
                                }
                            }
                            finally
                            {
                                if (Interlocked.Decrement(ref this.layoutSuspendCount) == 0)
                                {
                                    this.panel.ResumeLayoutUpdates();
                                }
                            }
                        }
                        finally
                        {
                            this.settings.GetStorage().ResumeSave();
                        }
                        // After the Vehicle-mode rebuild the method ends. Any exception is shown
                        // in an error box and also ends the call.
                        return;
                    }
                    catch (Exception ex)
                    {
                        BosMonErrorBox.Show(ex);
                        return;
                    }
                }

                if (this.settings.GetMode() == AlertSettings.AlertMode.Status)
                {
                    this.cancelRequested = false;
                    int index;
                    // Example: entries [A, B] and matching [B, C]. A is removed and the index
                    // steps back, B is kept and taken out of matching, and C is added by the
                    // second loop. The entries end as [B, C]. Kept entries still get new tiles,
                    // since ClearViews emptied the panel.
                    List<string> matching = new List<string>();

                    // The GetEnabled() setting is passed through, so the descriptions offered here follow
                    // the same setting MatchesFilter checks.
                    foreach (VehicleDescription description in AddTelegramDescriptions.AddTelegramDescriptionsPlugin.GetVehicleDescriptions(this.settings.GetEnabled()))
                    {
                        if (this.IsBusy())
                        {
                            break;
                        }

                        IVehicleWithStatus vehicle = VehicleStatusManager.VehicleStatusManagerPlugin.GetVehicle(description.Address);

                        if (this.MatchesFilter(vehicle))
                        {
                            matching.Add(description.Address);
                        }
                    }

                    this.settings.GetStorage().SuspendSave();

                    try
                    {
                        this.panel.SuspendLayoutUpdates();
                        Interlocked.Increment(ref this.layoutSuspendCount);

                        try
                        {
                            for (index = 0; index < this.settings.GetEntries().Count; index++)
                            {
                                if (this.IsBusy())
                                {
                                    break;
                                }

                                if (!matching.Contains(this.settings.GetEntries()[index]))
                                {
                                    // RemoveVehicle also deletes this address from GetEntries(), so the
                                    // next entry slides into this slot. Stepping index back makes
                                    // the loop test that slot again instead of skipping an entry.
                                    this.RemoveVehicle(this.settings.GetEntries()[index--]);
                                }
                                else
                                {
                                    matching.Remove(this.settings.GetEntries()[index]);
                                    this.AddVehicle(this.settings.GetEntries()[index]);

                                    // The prompt appears when the tile count reaches the layout
                                    // limit after an add. Yes sets cancelRequested, and IsBusy
                                    // stops the loops at their next check; No lets them continue.
                                    if (this.views.Count == this.mainForm.GetServices().GetLayoutSettings().GetLimit())
                                    {
                                        if (BosMonMessageBox.Show(ResourceStrings.pe(-1305855951) + this.mainForm.GetServices().GetLayoutSettings().GetLimit().ToString() + ResourceStrings.pe(-1305855992),
                                                ResourceStrings.pe(-1305855104), MessageBoxButtons.YesNo) == DialogResult.Yes)
                                        {
                                            this.cancelRequested = true;
                                        }
                                    }
                                }
                            }

                            // Addresses left in matching were not yet stored, so AddVehicle adds
                            // them to the entries as well as the panel.
                            foreach (string address in matching)
                            {
                                if (this.IsBusy())
                                {
                                    break;
                                }

                                this.AddVehicle(address);

                                if (this.views.Count == this.mainForm.GetServices().GetLayoutSettings().GetLimit())
                                {
                                    if (BosMonMessageBox.Show(ResourceStrings.pe(-1305855951) + this.mainForm.GetServices().GetLayoutSettings().GetLimit().ToString() + ResourceStrings.pe(-1305855992),
                                            ResourceStrings.pe(-1305855104), MessageBoxButtons.YesNo) == DialogResult.Yes)
                                    {
                                        this.cancelRequested = true;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Paired with the increment above; layout updates resume only once no
                            // batch is still counted.
                            if (Interlocked.Decrement(ref this.layoutSuspendCount) <= 0)
                            {
                                this.panel.ResumeLayoutUpdates();
                            }
                        }
                    }
                    finally
                    {
                        this.settings.GetStorage().ResumeSave();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the same flag as the limit prompt, so a running rebuild stops at its next IsBusy check.
    /// </summary>
    private void OnCancelRequested(object sender, EventArgs e)
    {
        this.cancelRequested = true;
    }

    /// <summary>
    /// The base is disposed first, then this controller's handlers and views; finalization is
    /// suppressed because nothing is left for a finalizer.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes later calls do nothing. With disposing true, the static plugin
    /// handlers are removed, so the plugins no longer reference this controller, and status
    /// handling and all views are released.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                AddTelegramDescriptions.AddTelegramDescriptionsPlugin.OnVehicleModified -= this.OnVehicleModified;
                AddTelegramDescriptions.AddTelegramDescriptionsPlugin.OnAction -= this.OnDescriptionsAction;
                VehicleStatusManager.VehicleStatusManagerPlugin.StorageEvent -= this.OnStorageEvent;
                this.UnsubscribeStatusChanges();
                this.ClearViews();
            }

            this.disposed = true;
        }
    }

    /// <summary>
    /// A DeferredAction that calls ApplyStyle with the stored colour and index, the index serving
    /// as border width. GetDueTime returns the id given to the constructor.
    /// </summary>
    private sealed class ColorUpdate : DeferredAction
    {
        private readonly long id;
        private readonly VehicleStatusController controller;
        private readonly Color color;
        private readonly int index;

        public ColorUpdate(VehicleStatusController controller, long id, Color color, int index)
        {
            this.id = id;
            this.controller = controller;
            this.color = color;
            this.index = index;
        }

        public void Execute()
        {
            this.controller.ApplyStyle(this.color, this.index);
        }

        public long GetDueTime()
        {
            return this.id;
        }

        public Color GetColor()
        {
            return this.color;
        }

        public int GetIndex()
        {
            return this.index;
        }
    }
}
