/*
 * Connects the description plugin to the host. The constructor loads settings, registers a
 * configuration page, builds the description providers and registers two telegram extension slots,
 * whose indexes are stored on the plugin class. Start subscribes to the host's telegram, TETRA
 * talking and vehicle status pre-events. Each handler fills those two slots from the matching
 * provider and skips items that already carry a description. Start and Stop also add and remove a
 * tools menu entry that opens the descriptions dialog. Refresh, enable and visibility state goes
 * to a DescriptionsStateManager, and its action events are re-raised through DescriptionsAction.
 */
using System;
using System.Windows.Forms;

using AddTelegramDescriptions;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;
using BosMon.Plugins;

/// <summary>
/// The constructor stores itself in the static instance field, so a second construction replaces
/// what GetInstance returns.
/// </summary>
sealed class AddTelegramDescriptionsController : IDisposable
{
    /// <summary>
    /// Lets Dispose(bool) set the flag only on its first call.
    /// </summary>
    bool disposed;
    readonly AddTelegramDescriptionsPlugin plugin;

    /// <summary>
    /// The provider fields are assigned in InitializeProviders during construction.
    /// DescribeTelegram and DescribeTalkingData also use them as lock objects, so they must be
    /// non-null before any processor event arrives.
    /// </summary>
    ZveiDescriptionRepository zveiProvider;

    DescriptionCollectionBase fmsProvider;

    /// <summary>
    /// Built from the ISSI provider and the description registry. It resolves FMS, SDS status and
    /// plain status telegrams into vehicle status descriptions.
    /// </summary>
    VehicleStatusResolver vehicleProvider;

    DescriptionContext tetraIssiProvider;

    PocsagDescriptionResolver pocsagProvider;

    GssiDescriptionStore tetraGssiProvider;

    StatusDescriptionCacheBase descriptionRegistry;

    /// <summary>
    /// The telegram processor is obtained in Start. The TETRA and vehicle status processors may
    /// stay null when the host lacks them, which AttachProcessor and DetachProcessor check before
    /// subscribing.
    /// </summary>
    ITelegramEventProcessor telegramProcessor;
    ITetraEventProcessor tetraProcessor;
    IVehicleStatusEventProcessor vehicleStatusProcessor;

    ConfigurationTemplate settings;
    DescriptionsForm descriptionsForm;
    ConfigurationPage configurationPage;

    ITelegramExtensionManager extensionManager;

    /// <summary>
    /// Created in Start when settings.Label is non-empty, or set through SetScriptHost. It stays
    /// null if creation in Start throws.
    /// </summary>
    ScriptHost scriptHost;

    /// <summary>Singleton instance.</summary>
    static AddTelegramDescriptionsController instance;

    /// <summary>
    /// Created once with the controller, so each Start and Stop pair adds and removes the same menu
    /// item instance.
    /// </summary>
    ToolStripMenuItem tsm = new ToolStripMenuItem(ResourceStrings.GetString(401568892));

    /// <summary>
    /// Initializes a new instance of the <see cref="AddTelegramDescriptionsController"/> class.
    /// </summary>
    public AddTelegramDescriptionsController(AddTelegramDescriptionsPlugin plugin)
    {
        // Fails fast on a null plugin, because every later step reads PluginHost or
        // ConfigurationStorage from it.
        this.plugin = plugin ?? throw new BosMonArgumentNullException();

        // The state manager is created before anything else uses it, and its action events are
        // forwarded through OnDescriptionsAction to DescriptionsAction listeners.
        this.stateManager = new DescriptionsStateManager(this);

        this.stateManager.AddDescriptionsActionHandler(new EventHandler<DescriptionsActionEventArgs>(this.OnDescriptionsAction));

        // Settings must be loaded before ApplyTelegramAddressFormatter, which reads
        // settings.Order.
        this.LoadSettings();

        // registers the configuration page at the host
        this.RegisterConfigurationPage();

        this.InitializeProviders();

        this.ApplyTelegramAddressFormatter();

        this.extensionManager = this.plugin.PluginHost.Get<ITelegramExtensionManager>(ResourceStrings.GetString(401568793));

        // Add returns a slot index for each extension provider. The plugin keeps both indexes, and
        // every handler here reads and writes Extensions through them, so these calls must run
        // before any processor is attached.
        AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(this.extensionManager.Add(new DescriptionExtensionProvider()));
        AddTelegramDescriptionsPlugin.SetTelegramShortDescriptionIndex(this.extensionManager.Add(new EmptyTelegramExtensionProvider()));

        VariablesCollectionManager.GetInstance().Add(new VariablesCollectionFactory());

        // Published last, so GetInstance returns null until the constructor has finished without
        // throwing.
        AddTelegramDescriptionsController.instance = this;
    }

    /// <summary>
    /// Gets the current instance of <see cref="AddTelegramDescriptionsController"/>.
    /// </summary>
    /// <returns>An instance of the <see cref="AddTelegramDescriptionsController"/> or null, if it has not been initialized.</returns>
    public static AddTelegramDescriptionsController GetInstance()
    {
        return AddTelegramDescriptionsController.instance;
    }

    void InitializeProviders()
    {
        // Each concrete store receives the controller. vehicleProvider is created last because it
        // takes the already built ISSI provider and registry.
        this.zveiProvider = new ZveiDescriptionStore(this);
        this.fmsProvider = new FmsDescriptionRepository(this);
        this.pocsagProvider = new DescriptionStore(this);
        this.tetraGssiProvider = new GssiDatabaseTable(this);
        this.tetraIssiProvider = new VehicleStore(this);
        this.descriptionRegistry = new DescriptionTableSyncer(this);
        this.vehicleProvider = new VehicleStatusResolver(this.tetraIssiProvider, this.descriptionRegistry);
    }

    void LoadSettings()
    {
        // Wraps the plugin's configuration storage. Later code reads Order, Label and
        // TimeoutSeconds from it.
        this.settings = new ConfigurationTemplate(this.plugin.ConfigurationStorage);
    }

    void RegisterConfigurationPage()
    {
        this.configurationPage = new ConfigurationPage(this);
        this.plugin.PluginHost.RegisterConfigPage(ResourceStrings.GetString(401568830), ResourceStrings.GetString(401568809), this.configurationPage);
    }

    void UnregisterConfigurationPage()
    {
        // The null check lets repeated calls do nothing. Clearing the field after unregistering
        // keeps a second call from unregistering again.
        if (this.configurationPage != null)
        {
            this.plugin.PluginHost.UnRegisterConfigPage(this.configurationPage);
            this.configurationPage = null;
        }
    }

    public void ApplyTelegramAddressFormatter()
    {
        // None clears the static formatter shared by every StatusTelegram, and Alternative
        // installs TelegramAddressFormatter2. Any other order returns without touching the
        // formatter, so the previously set one stays.
        if (this.settings.Order == ConfigurationTemplate.SortOrder2.None)
        {
            StatusTelegram.TelegramAddressFormatter = null;
            return;
        }

        if (this.settings.Order == ConfigurationTemplate.SortOrder2.Alternative)
        {
            StatusTelegram.TelegramAddressFormatter = new TelegramAddressFormatter2();
        }
    }

    /// <summary>
    /// Attaches the same handler to the five description stores. The registry and the vehicle
    /// resolver get no handler here.
    /// </summary>
    public void AddDescriptionsModifiedHandler(EventHandler<DescriptionsModifiedEventArgs> modified)
    {
        this.pocsagProvider.AddModifiedHandler(modified);
        this.zveiProvider.AddModifiedHandler(modified);
        this.fmsProvider.AddDescriptionsModifiedHandler(modified);
        this.tetraGssiProvider.AddModifiedHandler(modified);
        this.tetraIssiProvider.AddModifiedHandler(modified);
    }

    /// <summary>
    /// Needs the same delegate instance that was passed to AddDescriptionsModifiedHandler to detach
    /// it from each store.
    /// </summary>
    public void RemoveDescriptionsModifiedHandler(EventHandler<DescriptionsModifiedEventArgs> modified)
    {
        this.pocsagProvider.RemoveModifiedHandler(modified);
        this.zveiProvider.RemoveModifiedHandler(modified);
        this.fmsProvider.RemoveDescriptionsModifiedHandler(modified);
        this.tetraGssiProvider.RemoveModifiedHandler(modified);
        this.tetraIssiProvider.RemoveModifiedHandler(modified);
    }

    public ScriptHost GetScriptHost()
    {
        return this.scriptHost;
    }

    public void SetScriptHost(ScriptHost host)
    {
        this.scriptHost = host;
    }

    /// <summary>
    /// Get the current refresh state.
    /// </summary>
    /// <returns>The current state.</returns>
    public AddTelegramDescriptionsState GetState()
    {
        return this.stateManager.GetState();
    }

    /// <summary>
    /// Re-raises state manager actions with the controller as sender. The null check skips raising
    /// when no listener is attached.
    /// </summary>
    public void OnDescriptionsAction(object sender, DescriptionsActionEventArgs e)
    {
        if (this.DescriptionsAction != null)
        {
            this.DescriptionsAction(this, e);
        }
    }

    public void AddDescriptionsActionListener(EventHandler<DescriptionsActionEventArgs> a)
    {
        this.DescriptionsAction += a;
    }

    public void RemoveDescriptionsActionListener(EventHandler<DescriptionsActionEventArgs> a)
    {
        this.DescriptionsAction -= a;
    }

    /// <summary>The IBosMonHost</summary>
    public IBosMonHost GetPluginHost()
    {
        return this.plugin.PluginHost;
    }

    public ConfigurationTemplate GetSettings()
    {
        return this.settings;
    }

    public DescriptionContext GetTetraIssiProvider()
    {
        return this.tetraIssiProvider;
    }

    public GssiDescriptionStore GetTetraGssiProvider()
    {
        return this.tetraGssiProvider;
    }

    public StatusDescriptionCacheBase GetDescriptionRegistry()
    {
        return this.descriptionRegistry;
    }

    public VehicleStatusResolver GetVehicleProvider()
    {
        return this.vehicleProvider;
    }

    public DescriptionCollectionBase GetFmsProvider()
    {
        return this.fmsProvider;
    }

    public PocsagDescriptionResolver GetPocsagProvider()
    {
        return this.pocsagProvider;
    }

    public ZveiDescriptionRepository GetZveiProvider()
    {
        return this.zveiProvider;
    }

    public void Start()
    {
        // Uses GetEventProcessor rather than the TryGet calls below. AttachProcessor and
        // DetachProcessor therefore use telegramProcessor without a null check.
        this.telegramProcessor = this.plugin.PluginHost.GetEventProcessor<ITelegramEventProcessor>(ResourceStrings.GetString(401568964));

        // Try to get the two event processors. If they're not available,it doesn't matter.
        this.plugin.PluginHost.TryGetEventProcessor<ITetraEventProcessor>(ResourceStrings.GetString(401569019), out this.tetraProcessor);
        this.plugin.PluginHost.TryGetEventProcessor<IVehicleStatusEventProcessor>(ResourceStrings.GetString(401568925), out this.vehicleStatusProcessor);

        this.tsm.Click += new EventHandler(this.OnShowDialogClicked);
        this.plugin.PluginHost.RegisterMenuItem(MenuItemLocation.ToolsPlugin, this.tsm);

        // A failed script host creation is logged, and Start continues without a script host.
        if (!string.IsNullOrEmpty(this.settings.Label))
        {
            try
            {
                this.scriptHost = new ScriptHost(this.settings.Label);
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(401568959), ResourceStrings.GetString(401569117), ex);
            }
        }

        // Each start-up step below has its own try/catch, so a failure in one still lets the
        // processors be attached afterwards.
        try
        {
            this.SetDescriptionsEnabled(true);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(401568959), ResourceStrings.GetString(401569099), ex);
        }

        try
        {
            // Counts descriptions only when the ISSI provider is a VehicleStore whose structure
            // check passes, passing true as deleteAllExtensions.
            VehicleStore store = this.GetTetraIssiProvider() as VehicleStore;
            if (store != null && store.IsStructureVerified())
            {
                BosMonLog.WriteLine(LogSeverity.Debug, ResourceStrings.GetString(401568959), ResourceStrings.GetString(401569125), ResourceStrings.GetString(401569129));

                this.stateManager.QueryDescriptionCount(true);
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(401568959), ResourceStrings.GetString(401569077), ex);
        }

        // Subscribing after descriptions are enabled means telegrams from here on reach the
        // describe handlers.
        this.AttachProcessor();

        // A positive TimeoutSeconds, for example 30, starts a refresh with that value. Zero or a
        // negative value skips the refresh.
        if (this.settings.TimeoutSeconds > 0)
        {
            this.RefreshDescriptions();
        }
    }

    /// <summary>
    /// Mirrors Start in reverse: it removes the menu entry, resets the state cache, applies the
    /// description state with both flags true and then unsubscribes from the processors.
    /// </summary>
    public void Stop()
    {
        this.tsm.Click -= this.OnShowDialogClicked;
        this.plugin.PluginHost.UnregisterMenuItem(this.tsm);
        this.ResetStateCache();
        this.ApplyDescriptionState(true, true);
        this.DetachProcessor();
    }

    void OnShowDialogClicked(object sender, EventArgs e)
    {
        // Builds and shows a new modal dialog only when none exists or the previous one was
        // disposed. Otherwise it focuses the existing form.
        if (this.descriptionsForm == null || this.descriptionsForm.IsDisposed)
        {
            this.descriptionsForm = new DescriptionsForm(this);

            this.descriptionsForm.FormClosed += this.OnDialogClosed;
            System.Windows.Forms.Form parent = BosMon.Instance.Host.GetMainFrm();
            this.descriptionsForm.ShowDialog(parent);
        }
        else
        {
            this.descriptionsForm.Focus();
        }
    }

    void OnDialogClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
    {
        // Unhooks and clears the field so the next menu click builds a fresh form.
        this.descriptionsForm.FormClosed -= this.OnDialogClosed;
        this.descriptionsForm = null;
    }

    public void RefreshDescriptions()
    {
        this.stateManager.RefreshDescriptions(this.settings.TimeoutSeconds);
    }

    public void ResetStateCache()
    {
        this.stateManager.ResetStateCache();
    }

    void AttachProcessor()
    {
        this.telegramProcessor.TelegramPreEvent += this.OnProcess;
        if (null != this.tetraProcessor)
        {
            this.tetraProcessor.TalkingPreBeginEvent += this.OnProcessTalking;
            this.tetraProcessor.TalkingPreUpdateEvent += this.OnProcessTalking;
            this.tetraProcessor.TalkingPreEndEvent += this.OnProcessTalking;
        }
        if (this.vehicleStatusProcessor != null)
        {
            // Subscribes the vehicle status handler. The removal in DetachProcessor uses a newly
            // built delegate, which still matches because delegates with the same target and
            // method compare equal.
            this.vehicleStatusProcessor.PreStatusChangedEvent += new VehicleStatusEvenHandler(this.OnProcessVehicleStatus);
        }
    }

    private void OnProcessVehicleStatus(object sender, VehicleStatusEventArgs e)
    {
        // Describes only status objects whose description slot is empty, so a description set
        // earlier in the pre-event chain is kept.
        if (e.Status.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] == null)
        {
            this.DescribeTelegram(e.Status);
        }
    }

    void DetachProcessor()
    {
        this.telegramProcessor.TelegramPreEvent -= this.OnProcess;
        if (null != this.tetraProcessor)
        {
            this.tetraProcessor.TalkingPreBeginEvent -= this.OnProcessTalking;
            this.tetraProcessor.TalkingPreUpdateEvent -= this.OnProcessTalking;
            this.tetraProcessor.TalkingPreEndEvent -= this.OnProcessTalking;
        }
        if (this.vehicleStatusProcessor != null)
        {
            this.vehicleStatusProcessor.PreStatusChangedEvent -= new VehicleStatusEvenHandler(this.OnProcessVehicleStatus);
        }
    }

    #region AddExtension

    public void DescribeTalkingData(ITetraTalkingData tetraTalkingData)
    {
        // Holds the ISSI provider lock for both lookups. The calling party gets both the short
        // description and the full ISSI description, while the called party gets only the GSSI
        // description.
        lock (this.tetraIssiProvider)
        {
            if (tetraTalkingData.CallingParty != null)
            {
                TetraIssiDescription desc = this.tetraIssiProvider.LocationDescriptions.GetByIssiText(tetraTalkingData.CallingParty);

                tetraTalkingData.CallingPartyExtensions[AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex] = desc.ExtensionShortDescription;
                tetraTalkingData.CallingPartyExtensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = desc;
            }
            if (tetraTalkingData.CalledParty != null)
            {
                TetraGssiDescription desc = this.tetraGssiProvider.GetByAddressText(tetraTalkingData.CalledParty);

                tetraTalkingData.CalledPartyExtensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = desc;
            }
        }
    }

    public void DescribeTelegram(ITelegram telegram)
    {
        // Branches are tried in order, and the first match returns. SdsStatusTelegram is therefore
        // tested before SdsTelegram, StatusTelegram is tested last, and a telegram matching none
        // is left unchanged. Each branch puts the description's ExtensionShortDescription in the
        // short slot and the description object itself in the full slot.
        if (telegram is ZveiTelegram || telegram is ZveiDtmfTelegram)
        {
            lock (this.zveiProvider)
            {
                ZveiDescription desc = this.zveiProvider.FindByAddress(telegram.Address);
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex] = desc.ExtensionShortDescription;
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = desc;
            }
            return;
        }

        // FMS and SDS status telegrams go through the same vehicle resolver under the
        // vehicleProvider lock.
        FmsTelegram ft = telegram as FmsTelegram;
        if (ft != null)
        {
            lock (this.vehicleProvider)
            {
                VehicleWithStatusDescription desc = this.vehicleProvider.ResolveVehicleStatus(ft);
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex] = desc.ExtensionShortDescription;
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = desc;
            }
            return;
        }

        SdsStatusTelegram sst = telegram as SdsStatusTelegram;
        if (sst != null)
        {
            lock (this.vehicleProvider)
            {
                VehicleWithStatusDescription desc = this.vehicleProvider.ResolveVehicleStatus(sst);
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex] = desc.ExtensionShortDescription;
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = desc;
            }
            return;
        }

        // Plain SDS telegrams are described by the ISSI provider under the same lock that
        // DescribeTalkingData uses.
        SdsTelegram st = telegram as SdsTelegram;
        if (st != null)
        {
            lock (this.tetraIssiProvider)
            {
                TetraIssiDescription desc = this.tetraIssiProvider.GetTetraIssiForSds(st);
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex] = desc.ExtensionShortDescription;
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = desc;
            }
            return;
        }

        PocsagTelegram pocsagTelegram = telegram as PocsagTelegram;
        if (pocsagTelegram != null)
        {
            lock (this.pocsagProvider)
            {
                PocsagDescription desc = this.pocsagProvider.BuildDescription(pocsagTelegram);
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex] = desc.ExtensionShortDescription;
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = desc;
            }
            return;
        }

        StatusTelegram status = telegram as StatusTelegram;
        if (status != null)
        {
            lock (this.tetraIssiProvider)
            {
                VehicleWithStatusDescription desc = this.vehicleProvider.ResolveVehicleStatus(status);
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex] = desc.ExtensionShortDescription;
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = desc;
            }
            return;
        }
    }

    #endregion

    #region OnProcess, OnProcessTalking

    private void OnProcess(object sender, TelegramEventArgs e)
    {
        // Skips telegrams that already carry a description.
        if (e.Telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] != null)
        {
            return;
        }

        this.DescribeTelegram(e.Telegram);
    }

    private void OnProcessTalking(object sender, TalkingEventArgs e)
    {
        // Checks only the called party slot. Once it is filled, later begin, update or end events
        // for the same data skip both parties.
        if (e.Data.CalledPartyExtensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] != null)
        {
            return;
        }
        this.DescribeTalkingData(e.Data);
    }
    #endregion

    #region EditElement

    /// <summary>
    /// Generic method for editing a element, if exists.
    /// </summary>
    /// <typeparam name="T">Type of the element, must be implement <see cref="IDescription"/>.</typeparam>
    /// <param name="editor">The editor.</param>
    /// <param name="item">The element.</param>
    /// <param name="handler">The store for identifing the key.</param>
    /// <returns>The updated element if the user has entered data.</returns>
    /// <exception cref="BosMonArgumentException">If the editor lacks the required properties.</exception>
    public IDescription ShowDescriptionDialog<T>(Form editor, T item, DescriptionStore2<T> handler) where T : IDescription
    {
        // Set after the first confirmed dialog, so later passes ignore the editor's boolean
        // property and only a non-OK result ends the loop with null.
        bool parameterhasValues = false;
        // Get the property information based on the type  
        System.Reflection.PropertyInfo fi = editor.GetType().GetProperty(ResourceStrings.GetString(401569057));
        System.Reflection.PropertyInfo pi = editor.GetType().GetProperty(ResourceStrings.GetString(401569066));

        // Both editor properties are looked up by name through reflection. If either is missing,
        // BosMonArgumentException is thrown before any dialog is shown.
        if ((fi == null) || (pi == null)) throw new BosMonArgumentException();

        for (; ; )
        {
            // Returns null when the dialog is not confirmed, or, on the first pass only, when the
            // boolean property reads false.
            if (editor.ShowDialog() != DialogResult.OK || (!parameterhasValues && false == (bool)pi.GetValue(editor, null)))
            {
                return null;
            }

            parameterhasValues = true;

            // Reads the edited element from the first reflected property. The cast throws if the
            // value is not a T.
            T ns = (T)fi.GetValue(editor, null);

            if (handler.GetKey(item) != handler.GetKey(ns))
            // the description has a new key (address, issi, vehicle number), so check, whether another description uses the new key
            {
                // If another element already uses the new key, a message is shown and the loop
                // reopens the editor.
                if (handler.ContainsItem(ns))
                {
                    BosMonMessageBox.Show(ResourceStrings.GetString(401569221));
                }
                else // the new key is unique, so we delete the old description and insert the new
                {
                    // Removes the old element before adding the new one, so a changed key does not
                    // leave both entries. The result of AddOrUpdate is returned.
                    handler.Remove(item);
                    return handler.AddOrUpdate(ns);
                }
            }
            else // the key has not changed, so update description and return the new
            {
                // When the key is unchanged, the original object is updated in place and returned,
                // so existing references to it see the new values.
                item.ReplaceBy(ns);
                return item;
            }
        }
    }
    #endregion

    /// <summary>
    /// This method and the three below only forward to the state manager and add no logic of their
    /// own.
    /// </summary>
    public int QueryDescriptionCount(bool deleteAllExtensions)
    {
        return this.stateManager.QueryDescriptionCount(deleteAllExtensions);
    }

    public void SetDescriptionsEnabled(bool value)
    {
        this.stateManager.SetDescriptionsEnabled(value);
    }

    public void SetDescriptionsVisible(bool value)
    {
        this.stateManager.SetDescriptionsVisible(value);
    }

    public void ApplyDescriptionState(bool description, bool force)
    {
        this.stateManager.ApplyDescriptionState(description, force);
    }

    #region IDisposable Members

    /// <summary>
    /// Releases the unmanaged resources and disposes of the managed resources used.
    /// </summary>
    public void Dispose()
    {
        // Disposal only sets the disposed flag. Event subscriptions and the menu entry are
        // released by Stop, not here.
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the unmanaged resources and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
    }

    #endregion

    /// <summary>Event that is fired when the descriptions have been refreshed or changed.</summary>
    private event EventHandler<DescriptionsActionEventArgs> DescriptionsAction;

    /// <summary>
    /// Assigned first in the constructor, before any other member can use it.
    /// </summary>
    readonly DescriptionsStateManager stateManager;
}
