/*
 * Attaches stored descriptions to incoming ZVEI, FMS and POCSAG telegrams in BosMon, and lets the
 * user edit those descriptions through a settings menu and a config page. The constructor builds
 * the configuration, config page and three empty record sets, looks up the telegram event
 * processor and extension manager from the plugin host, and registers two telegram extensions plus
 * a variables factory. Start then registers the menu item, loads the records and subscribes to
 * telegram pre-events, while Stop undoes this and saves. Loading, saving, periodic refreshing and
 * the state all go through the shared LoadSaveHelper, whose action events are forwarded through
 * OnAction.
 */
using System;
using System.Windows.Forms;

using BosMon;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Plugins;
using BosMon.Utils;
using BosMon.Log;
using AddTelegramDescriptions.Gui;
using AddTelegramDescriptions.Prefs;
using AddTelegramDescriptions.Utils;

namespace AddTelegramDescriptions
{
    /// <summary>
    /// Refactor out the plugin class, so that testing is possible
    /// </summary>
    class AddTelegramDescriptionsHelper : IDisposable
    {
        /// <summary>
        /// Dispose state
        /// </summary>
        private bool m_isDisposed = false;

        /// <summary>
        /// The plugin
        /// </summary>
        private AddTelegramDescriptionsPlugin m_addTelegramDescriptionsPlugin;

        /// <summary>
        /// The folder which contains the records
        /// </summary>
        private string m_recordsFolder = BosMonEnvironment.AppDataPath;

        /// <summary>
        /// The description records
        /// </summary>
        private ZveiDescriptionRecords m_zveiDescriptionRecords;

        /// <summary>
        /// The fms description records
        /// </summary>
        private FmsDescriptionRecords m_fmsDescriptionRecords;

        /// <summary>
        /// The pocsag description records
        /// </summary>
        private PocsagDescriptionRecords m_pocsagDescriptionRecords;

        /// <summary>
        /// The menu item
        /// </summary>
        private ToolStripMenuItem m_menuItem = new ToolStripMenuItem("Beschreibungen bearbeiten...");

        /// <summary>
        /// The telegram event processor
        /// </summary>
        private ITelegramEventProcessor m_telegramEventProcessor;

        /// <summary>
        /// The configuration
        /// </summary>
        private PluginConfiguration m_configuration;

        /// <summary>
        /// The state
        /// </summary>
        private AddTelegramDescriptionsState m_state = AddTelegramDescriptionsState.Running;

        /// <summary>
        /// Edit records frame
        /// </summary>
        private EditRecordsFrm m_editRecordsFrm;

        /// <summary>
        /// The config page
        /// </summary>
        private PluginConfigurationControl m_configPage;

        /// <summary>
        /// LoadSaveHelper
        /// </summary>
        private LoadSaveHelper m_loadSaveHelper;

        /// <summary>
        /// The extension manager
        /// </summary>
        private ITelegramExtensionManager m_telegramExtensionManager;

        /// <summary>
        /// OnModified event
        /// </summary>
        public event EventHandler<DescriptionsModifiedEventArgs> OnModified
        {
            // One handler is subscribed to all three record sets, so a single subscription sees
            // changes to ZVEI, FMS and POCSAG descriptions alike; the record fields are only set
            // once the constructor has run CreateRecords.
            add 
            {
                m_pocsagDescriptionRecords.OnModified += value;
                m_zveiDescriptionRecords.OnModified += value;
                m_fmsDescriptionRecords.OnModified += value;
            }

            // Mirrors add, so the handler is detached from the same three record sets it was
            // attached to.
            remove
            {
                m_pocsagDescriptionRecords.OnModified -= value;
                m_zveiDescriptionRecords.OnModified -= value;
                m_fmsDescriptionRecords.OnModified -= value;
            }
        }

        /// <summary>
        /// OnAction event
        /// </summary>
        private event EventHandler<DescriptionsActionEventArgs> OnActionEventHandler = delegate { };

        /// <summary>
        /// Gets state
        /// </summary>
        public AddTelegramDescriptionsState AddTelegramDescriptionsState
        {
            // The state reported here comes from the load/save helper, not from the m_state field
            // of this class.
            get { return this.m_loadSaveHelper.State; }
        }

        /// <summary>
        /// Called by LoadSaveHelper
        /// </summary>
        public void ExecuteOnActionEvent(object sender, DescriptionsActionEventArgs args)
        {
            // The backing event starts with an empty delegate, so it is never null and can be
            // invoked without a null check even when nobody has subscribed.
            OnActionEventHandler(sender, args);
        }

        /// <summary>
        /// Called by LoadSaveHelper
        /// </summary>
        void OnLoadSaveAction(object sender, DescriptionsActionEventArgs e) 
        {
            // Forwards actions from the load/save helper with this helper as sender, so OnAction
            // subscribers never see the LoadSaveHelper instance itself.
            OnActionEventHandler(this, e);
        }

        /// <summary>
        /// OnAction event
        /// </summary>
        public event EventHandler<DescriptionsActionEventArgs> OnAction
        {
            // Custom accessors expose the private backing event, which keeps raising it confined
            // to this class.
            add { OnActionEventHandler += value; }
            remove { OnActionEventHandler -= value; }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        ~AddTelegramDescriptionsHelper()
        {
            // The finalizer passes false, and Dispose(bool) then only marks the instance as
            // disposed.
            Dispose(false);
        }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="addTelegramDescriptionsPlugin"></param>
        public AddTelegramDescriptionsHelper(AddTelegramDescriptionsPlugin addTelegramDescriptionsPlugin)
        {
            // Every later step dereferences the plugin, so a null plugin is rejected before
            // anything is registered.
            if (addTelegramDescriptionsPlugin == null)
            {
                throw new BosMonArgumentNullException();
            }

            this.m_addTelegramDescriptionsPlugin = addTelegramDescriptionsPlugin;

            // The load/save helper receives this instance and is wired to OnLoadSaveAction before
            // any records exist, so actions it raises are forwarded from the start.
            this.m_loadSaveHelper = new LoadSaveHelper(this);
            this.m_loadSaveHelper.OnActionEventHandler += OnLoadSaveAction;

            // These objects are only created here; the records stay empty until Start calls
            // LoadRecords.
            CreateConfiguration();
            CreateConfigPage();
            CreateRecords();

            // Load the event processor
            this.m_telegramEventProcessor = m_addTelegramDescriptionsPlugin.PluginHost.GetEventProcessor("TelegramEventProcessor") as ITelegramEventProcessor;
            // The "as" cast yields null both when the host has no such processor and when it has
            // one of another type, and either case aborts construction.
            if (this.m_telegramEventProcessor == null)
            {
                throw new BosMonInternalException("Could not load TelegramEventProcessor");
            }

            // Load the extension manager
            this.m_telegramExtensionManager = this.m_addTelegramDescriptionsPlugin.PluginHost.Get("TelegramExtensionManager") as ITelegramExtensionManager;

            // Same check for the extension manager, which is needed next to obtain the extension
            // indices.
            if (this.m_telegramExtensionManager == null)
            {
                throw new BosMonInternalException("Could not load TelegramExtensionManager");
            }
                
            // Each Add returns the slot index of its provider in a telegram's Extensions
            // collection; the indices are kept in static fields on the plugin and are what
            // OnNewPreTelegram writes into.
            AddTelegramDescriptionsPlugin.TelegramDescriptionIndex = this.m_telegramExtensionManager.Add(new AddTelegramDescriptionsExtensionProvider());
            AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex = this.m_telegramExtensionManager.Add(new AddTelegramShortDescriptionsExtensionProvider());

            // Registers the variables factory with the process-wide VariablesCollectionManager
            // singleton.
            VariablesCollectionManager.GetInstance().Add(new TelegramDescriptionsVariablesFactory());
        }

        /// <summary>
        /// Create the records. These won't be filled until Start is called
        /// </summary>
        private void CreateRecords()
        {
            // The SQL-backed implementations are stored under the abstract record types, and each
            // receives this helper.
            this.m_zveiDescriptionRecords = new SqlZveiDescriptionRecords(this);
            this.m_fmsDescriptionRecords = new SqlFmsDescriptionRecords(this);
            this.m_pocsagDescriptionRecords = new SqlPocsagDescriptionRecords(this);
        }

        /// <summary>
        /// Create the configuration. This won't be filled until Start is called
        /// </summary>
        private void CreateConfiguration()
        {
            // The configuration reads and writes through the plugin's configuration storage; its
            // values, such as RefreshInterval, are used by Start.
            this.m_configuration = new PluginConfiguration(this.m_addTelegramDescriptionsPlugin.ConfigurationStorage);
        }

        /// <summary>
        /// Create the config page
        /// </summary>
        private void CreateConfigPage()
        {
            this.m_configPage = new PluginConfigurationControl(this);
            // The page is registered with the host under the category "Telegramme" and the title
            // "Beschreibungen".
            this.m_addTelegramDescriptionsPlugin.PluginHost.RegisterConfigPage("Telegramme", "Beschreibungen", this.m_configPage);
        }

        /// <summary>
        /// Delete the config page
        /// </summary>
        private void DeleteConfigPage()
        {
            // The null check and the reset below make repeated calls harmless, since the page is
            // unregistered at most once.
            if (this.m_configPage != null)
            {
                this.m_addTelegramDescriptionsPlugin.PluginHost.UnRegisterConfigPage(this.m_configPage);
                this.m_configPage = null;
            }
        }

        /// <summary>
        /// Properties
        /// </summary>
        public IBosMonHost PluginHost
        {
            get { return this.m_addTelegramDescriptionsPlugin.PluginHost; }
        }

        /// <summary>
        /// Configuration
        /// </summary>
        public PluginConfiguration Configuration
        {
            get { return m_configuration; }
        }

        /// <summary>
        /// Fms records
        /// </summary>
        public FmsDescriptionRecords FmsDescriptionRecords
        {
            get { return this.m_fmsDescriptionRecords; }
        }

        /// <summary>
        /// Pocsag records
        /// </summary>
        public PocsagDescriptionRecords PocsagDescriptionRecords
        {
            get { return this.m_pocsagDescriptionRecords; }
        }

        /// <summary>
        /// Zvei records
        /// </summary>
        public ZveiDescriptionRecords ZveiDescriptionRecords
        {
            get { return this.m_zveiDescriptionRecords; }
        }


        /// <summary>
        /// Start
        /// </summary>
        public void Start()
        {
            // The edit menu button
            this.m_menuItem.Click += OnEditRecordsMenuItem_Click;
            // The edit menu entry is placed in the host's Settings menu; the Click handler is
            // attached first, so the item works as soon as it is shown.
            this.m_addTelegramDescriptionsPlugin.PluginHost.RegisterMenuItem(MenuItemLocation.Settings, this.m_menuItem);

            // Records are requested with a foreground dialog before the pre-event handler is
            // subscribed.
            LoadRecords(true);
            RegisterEventHandler();

            // A refresh interval of zero or less disables periodic refreshing altogether.
            if (this.m_configuration.RefreshInterval > 0)
            {
                StartRefreshThread();
            }
        }

        /// <summary>
        /// Stop. No more calls to Start are possible after a call to Stop. 
        /// </summary>
        public void Stop()
        {
            // Stop undoes Start: it detaches the menu, stops refreshing, saves with a foreground
            // dialog while waiting for completion, and only then stops describing telegrams.
            this.m_menuItem.Click -= OnEditRecordsMenuItem_Click;
            this.m_addTelegramDescriptionsPlugin.PluginHost.UnregisterMenuItem(this.m_menuItem);
            StopRefreshThread();
            SaveRecords(true, true);
            UnregisterEventHandler();
        }

        /// <summary>
        /// Edit menu clicked
        /// </summary>
        private void OnEditRecordsMenuItem_Click(object sender, EventArgs e)
        {
            // Only one edit window is kept; a new one is built when none exists yet or the
            // previous one has been closed and disposed.
            if (m_editRecordsFrm == null || m_editRecordsFrm.IsDisposed)
            {
                m_editRecordsFrm = new EditRecordsFrm(this);
                // The window is shown modeless and owned by the host's main form.
                m_editRecordsFrm.Show(m_addTelegramDescriptionsPlugin.PluginHost.GetMainFrm());
            }
            else
            {
                // An open edit window is brought to focus instead of opening a second one.
                m_editRecordsFrm.Focus();
            }
        }

        /// <summary>
        /// Start refresh thread
        /// </summary>
        public void StartRefreshThread()
        {
            // The interval is read at start time, so later changes to RefreshInterval only take
            // effect after the thread is restarted.
            this.m_loadSaveHelper.StartRefreshThread(this.m_configuration.RefreshInterval);
        }

        /// <summary>
        /// Stop refresh thread
        /// </summary>
        public void StopRefreshThread()
        {
            this.m_loadSaveHelper.StopRefreshThread();
        }

        /// <summary>
        /// Register to event processor
        /// </summary>
        private void RegisterEventHandler()
        {
            // Subscribes to the processor's pre-event, so each telegram passing through it reaches
            // OnNewPreTelegram.
            this.m_telegramEventProcessor.TelegramPreEvent += new TelegramEventHandler(OnNewPreTelegram);
        }

        /// <summary>
        /// Unregister event handler
        /// </summary>
        private void UnregisterEventHandler()
        {
            // Removing a newly created delegate works because delegate equality compares target
            // and method, not the delegate instance.
            this.m_telegramEventProcessor.TelegramPreEvent -= new TelegramEventHandler(OnNewPreTelegram);
        }

        /// <summary>
        /// Handle new pre telegram
        /// </summary>
        private void OnNewPreTelegram(object sender, TelegramEventArgs e)
        {
            // Telegram has already been processed
            if (e.Telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] != null)
            {
                // A non-null full description marks the telegram as already described, so it is
                // not looked up or overwritten a second time.
                return;
            }

            // Plain ZVEI and ZVEI DTMF telegrams share one record set and are looked up by address
            // alone; telegram types not listed here get no description.
            if (e.Telegram is ZveiTelegram || e.Telegram is ZveiDtmfTelegram)
            {
                // The lock serializes this lookup against any other code that locks the same
                // record set instance.
                lock (this.m_zveiDescriptionRecords)
                {
                    ZveiDescription zveiDescription = this.m_zveiDescriptionRecords.Get(e.Telegram.Address);
                    // The short description is written before the full one, because the full
                    // description slot is the marker tested at the top of this method.
                    e.Telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex] = zveiDescription.ExtensionShortDescription;
                    e.Telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = zveiDescription;
                }                
            }
            else if (e.Telegram is FmsTelegram)
            {
                FmsTelegram fmsTelegram = e.Telegram as FmsTelegram;

                // The FMS address is parsed as hexadecimal, e.g. "1A2B" becomes 6699 (1*4096 +
                // 10*256 + 2*16 + 11); non-hex text throws FormatException, and more than eight
                // hex digits throw OverflowException.
                uint fmsAddress = Convert.ToUInt32(fmsTelegram.Address, 16);

                lock (this.m_fmsDescriptionRecords)
                {
                    // FMS descriptions are keyed by the parsed address together with the
                    // telegram's status and info values.
                    FmsDescription description = this.m_fmsDescriptionRecords.Get(fmsAddress, (uint)fmsTelegram.Status, (uint)fmsTelegram.Info);

                    e.Telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex] = description.ExtensionShortDescription;
                    e.Telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = description;
                }
            }
            else if (e.Telegram is PocsagTelegram)
            {
                PocsagTelegram pocsagTelegram = e.Telegram as PocsagTelegram;

                lock (this.m_pocsagDescriptionRecords)
                {
                    // POCSAG descriptions are keyed by address and Func.
                    PocsagDescription description = this.m_pocsagDescriptionRecords.Get(pocsagTelegram.Address, pocsagTelegram.Func);
                    e.Telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex] = description.ExtensionShortDescription;
                    e.Telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = description;
                }
            }
        }

        /// <summary>
        /// Add a description record
        /// </summary>
        /// <returns>the record or null. in case new item was added</returns>
        public IDescription AddDescription(System.Windows.Forms.Form frm, object list)
        {
            // Reflection lets one method serve every description form and list type, as long as
            // the form has an Item property and the list has Exists and Add methods taking exactly
            // an IDescription.
            System.Reflection.PropertyInfo itemProperty = frm.GetType().GetProperty("Item");
            System.Reflection.MethodInfo existsMethod = list.GetType().GetMethod("Exists", new Type[] { typeof(IDescription) });
            System.Reflection.MethodInfo addMethod = list.GetType().GetMethod("Add", new Type[] { typeof(IDescription) });

            // If any member is missing, the log entry names each one missing, e.g.
            // "Property/Element was null: Exists " when only Exists cannot be found, and the call
            // then throws.
            if (existsMethod == null || addMethod == null || itemProperty == null)
            {
                BosMonLog.WriteLine(LogSeverity.Error, "AddTelegramDescriptions", "AddDescription", "Property/Element was null: " +
                    (itemProperty == null ? "Item " : "") +
                    (existsMethod == null ? "Exists " : "") +
                    (addMethod == null ? "Add " : ""));

                throw new BosMonArgumentException();
            }

            // The dialog is reopened until the user enters an item that does not exist yet or
            // leaves with anything other than OK, in which case null is returned.
            while (frm.ShowDialog() == DialogResult.OK)
            {
                IDescription item = (IDescription)itemProperty.GetValue(frm, null);

                // A duplicate is reported and the loop shows the dialog again instead of adding
                // anything.
                if ((bool)existsMethod.Invoke(list, new object[] { item }))
                {
                    BosMonMessageBox.Show("Eintrag existiert schon.", "Fehler");
                    continue;
                }

                // The new item is added and returned; this is the only path on which
                // AddDescription returns a non-null value.
                addMethod.Invoke(list, new object[] { item });

                return item;
            }

            return null;
        }

        /// <summary>
        /// Edit 
        /// </summary>
        public IDescription EditDescription(Form frm, IDescription item, object list)
        {
            // Once any OK round has carried changes, this flag stays true and later rounds no
            // longer stop on an unmodified dialog.
            bool hasBeenModified = false;

            // Item property
            System.Reflection.PropertyInfo itemProperty = frm.GetType().GetProperty("Item");

            // Modified property in frm
            System.Reflection.PropertyInfo isModifiedProperty = frm.GetType().GetProperty("IsModified");

            // Modified property in list
            System.Reflection.PropertyInfo modifiedProperty = list.GetType().GetProperty("Modified");

            // Methods in list
            System.Reflection.MethodInfo getKeyMethod = list.GetType().GetMethod("GetKey", new Type[] { typeof(IDescription) });
            // Unlike Item, IsModified and Modified are not part of the required-member check
            // below; Modified is optional and is only set when present.
            System.Reflection.MethodInfo existsMethod = list.GetType().GetMethod("Exists", new Type[] { typeof(IDescription) });
            System.Reflection.MethodInfo removeMethod = list.GetType().GetMethod("Remove", new Type[] { typeof(IDescription) });
            System.Reflection.MethodInfo addMethod = list.GetType().GetMethod("Add", new Type[] { typeof(IDescription) });

            if (itemProperty == null ||
                getKeyMethod == null ||
                existsMethod == null ||
                removeMethod == null ||
                addMethod == null)
            {
                throw new BosMonArgumentException();
            }

            // Each OK press triggers one attempt; leaving the dialog with anything other than OK
            // ends the loop and returns null.
            while (frm.ShowDialog() == DialogResult.OK)
            {
                // A first OK with no changes made counts as nothing to do and returns null.
                if (hasBeenModified == false && (bool)isModifiedProperty.GetValue(frm, null) == false)
                {
                    break;
                }

                hasBeenModified = true;

                IDescription newItem = (IDescription)itemProperty.GetValue(frm, null);

                // GetKey must return a uint, since the unboxing casts throw InvalidCastException
                // for any other type; a changed key means the item has to move within the list.
                if ((uint)(getKeyMethod.Invoke(list, new object[] { item })) != (uint)(getKeyMethod.Invoke(list, new object[] { newItem })))
                {
                    // A new key that already exists is reported and the dialog opens again,
                    // leaving the list unchanged.
                    if ((bool)existsMethod.Invoke(list, new object[] { newItem }))
                    {
                        BosMonMessageBox.Show("Eintrag existiert schon.");
                    }
                    else
                    {
                        // The old item is removed before the new one is added, and the new
                        // instance is returned in place of the original.
                        removeMethod.Invoke(list, new object[] { item });
                        addMethod.Invoke(list, new object[] { newItem });
                        return newItem;
                    }
                }
                else
                {
                    // Set the modified flag (if there is one)
                    if (modifiedProperty != null)
                    {
                        // This path calls neither Add nor Remove, so the list is marked modified
                        // explicitly whenever it has a Modified property.
                        modifiedProperty.SetValue(list, true, null);
                    }

                    // With an unchanged key, the original object takes over the new values and is
                    // returned, so references to it stay valid.
                    item.ReplaceBy(newItem);
                    return item;
                }
            }

            // Null here means cancelled, or closed with OK but without any modification.
            return null;
        }

        /// <summary>
        /// Load records
        /// </summary>
        /// <param name="foreGroundDialog"></param>
        public void LoadRecords(bool foreGroundDialog)
        {
            // Only the foreground case is passed on; a call with false does nothing.
            if (foreGroundDialog)
            {
                this.m_loadSaveHelper.LoadRecords(foreGroundDialog);    
            }
        }

        /// <summary>
        /// Refresh records
        /// </summary>
        /// <param name="foreGroundDialog"></param>
        public void RefreshRecords(bool foreGroundDialog)
        {
            // As with LoadRecords, a refresh without a foreground dialog is ignored here.
            if (foreGroundDialog)
            {
                m_loadSaveHelper.RefreshRecords(foreGroundDialog);
            }
        }

        /// <summary>
        /// Save records
        /// </summary>
        public void SaveRecords(bool foreGroundDialog, bool wait)
        {
            // Saving is always delegated; wait is passed through unchanged, and Stop passes true
            // for it.
            this.m_loadSaveHelper.SaveRecords(foreGroundDialog, wait);
        }

        #region IDispose

        /// <summary>
        /// Called by user
        /// </summary>
        public void Dispose()
        {
            // SuppressFinalize stops the finalizer from running again once explicit disposal has
            // happened.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        private void Dispose(bool dispose)
        {
            // Repeated calls return early; disposal only sets the flag, so unregistering from the
            // host and saving are left to Stop.
            if (m_isDisposed)
            {
                return;
            }

            m_isDisposed = true;
        }
        #endregion
    }
}
