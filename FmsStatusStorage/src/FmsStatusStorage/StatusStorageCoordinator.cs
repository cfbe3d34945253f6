/*
 * Connects the status storage to the host. Start looks up the telegram event processor, builds the
 * status recorder and an FmsStatusProcessor, registers them, and subscribes OnTelegram, which
 * filters FMS telegrams and passes them on as FmsStatusItem objects. The recorder is an
 * FmsStatusDbWriter when the configured database exists and a DefaultStatusStorage otherwise.
 * Reconfigure swaps it when that choice changes and restarts the StatusMonitor and
 * TelegramForwarder to match the settings. Two static 16-entry code filters are shared with
 * ConfigurationSettings, and Start must run before Reconfigure.
 */
using System;
using System.Collections.Generic;

using BosMon.Exceptions;
using BosMon.Plugins;
using BosMon.Utils;
using BosMon.Data.Processors;
using BosMon.Prefs;
using AddTelegramDescriptions;
using FmsStatusStorage.Events;
using BosMon.DBManagement;
using FmsStatusStorage.Core;

using System.Threading;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Descriptions;

namespace FmsStatusStorage
{
    internal sealed class StatusStorageCoordinator : IDisposable
    {
        private ReceiverSettingsPanel settingsPanel;

        private ConfigurationSettings configuration;

        private FmsStatusStoragePlugin plugin;


        private ITelegramEventProcessor telegramProcessor;


        private IFmsStatusEventProcessor statusProcessor;

        private FmsStatusStoreBase statusRecorder;

        private AddTelegramDescriptionsPlugin descriptionsPlugin;

        private StatusMonitor statusMonitor;


        private TelegramForwarder telegramForwarder;


        /// <summary>
        /// Starts as an empty delegate so OnStorageChanged can invoke it without a null check; the
        /// removal below takes away only the given handler, so the empty delegate stays.
        /// </summary>
        private EventHandler<StorageEventArgs> storageChanged = delegate { };


        /// <summary>
        /// Timestamp of the last status reported through StatusChangedEvent, and OnTelegram drops
        /// telegrams not newer than it. It stays 0 unless reporting was enabled at Start, since
        /// only then is OnStatusChanged subscribed.
        /// </summary>
        private long lastStatusTimestamp;

        private bool started;

        private bool disposed;

        /// <summary>
        /// These are static, so they outlive one coordinator. Each constructor replaces them after
        /// its ConfigurationSettings has already read the previous ones to seed empty keys.
        /// </summary>
        private static bool[] primaryCodeFilter = new bool[16];

        private static bool[] secondaryCodeFilter = new bool[16];

        public StatusStorageCoordinator(FmsStatusStoragePlugin plugin)
        {
            if (plugin == null)
            {
                throw new BosMonArgumentNullException();
            }

            this.plugin = plugin;
            // ConfigurationSettings is built before the filters are rebuilt, so an empty code-list
            // key is seeded from the filters as they stood before this instance.
            configuration = new ConfigurationSettings(this.plugin.ConfigurationStorage);

            // Each code in 0..15 sets its flag, so codes [3,7] give true at indexes 3 and 7 and
            // false elsewhere. A fresh array is assigned rather than editing the shared one.
            if (configuration.GetPrimaryCodes() != null)
            {
                bool[] primaryFilter = new bool[16];
                Array.Clear(primaryFilter, 0, primaryFilter.Length);

                foreach (int i in configuration.GetPrimaryCodes())
                {
                    if (i >= 0 && i < primaryFilter.Length)
                    {
                        primaryFilter[i] = true;
                    }
                }

                primaryCodeFilter = primaryFilter;
            }

            if (configuration.GetSecondaryCodes() != null)
            {
                bool[] secondaryFilter = new bool[16];
                Array.Clear(secondaryFilter, 0, secondaryFilter.Length);

                foreach (int i in configuration.GetSecondaryCodes())
                {
                    if (i >= 0 && i < secondaryFilter.Length)
                    {
                        secondaryFilter[i] = true;
                    }
                }
                secondaryCodeFilter = secondaryFilter;
            }



            // A DefaultStatusStorage exists from construction on, so GetStatusRecorder is non-null
            // before Start; CreateStatusRecorder later keeps it or hands it to a DB writer.
            statusRecorder = new DefaultStatusStorage(this);
        }


        /// <summary>
        /// Adds a handler without a lock. If another thread changes storageChanged between the read
        /// and the exchange, CompareExchange returns the newer value, which differs from expected,
        /// so the loop retries on that value.
        /// </summary>
        private void CombineStorageHandler(EventHandler<StorageEventArgs> handler)
        {

            EventHandler<StorageEventArgs> expected;
            EventHandler<StorageEventArgs> current = storageChanged;

            do
            {
                expected = current;
                EventHandler<StorageEventArgs> combined = (EventHandler<StorageEventArgs>)Delegate.Combine(expected, handler);

                current = Interlocked.CompareExchange(ref storageChanged, combined, expected);
            } while (current != expected);

        }

        /// <summary>
        /// Same retry loop as CombineStorageHandler, using Delegate.Remove.
        /// </summary>
        private void RemoveStorageHandler(System.EventHandler<FmsStatusStorage.Core.StorageEventArgs> handler)
        {

            EventHandler<StorageEventArgs> expected;
            EventHandler<StorageEventArgs> current = storageChanged;

            do
            {
                expected = current;
                EventHandler<StorageEventArgs> remaining = (EventHandler<StorageEventArgs>)Delegate.Remove(expected, handler);

                current = Interlocked.CompareExchange(ref storageChanged, remaining, expected);
            } while (current != expected);

        }


        /// <summary>
        /// Returns the shared array itself, which ConfigurationSettings scans while loading.
        /// </summary>
        public static bool[] GetPrimaryCodeFilter()
        {
            return primaryCodeFilter;
        }

        public static bool[] GetSecondaryCodeFilter()
        {
            return secondaryCodeFilter;
        }

        public StatusMonitor GetSyncTask()
        {
            return statusMonitor;
        }

        public ITelegramEventProcessor GetTelegramProcessor()
        {
            return telegramProcessor;
        }

        public IFmsStatusEventProcessor GetFmsStatusProcessor()
        {
            return statusProcessor;
        }

        public ConfigurationSettings GetConfiguration()
        {
            return configuration;
        }

        public IBosMonHost GetPluginHost()
        {
            return plugin.PluginHost;
        }

        public FmsStatusStoreBase GetStatusRecorder()
        {
            return statusRecorder;
        }

        public void AddStorageChangedHandler(EventHandler<StorageEventArgs> handler)
        {
            CombineStorageHandler(handler);
        }

        public void RemoveStorageChangedHandler(EventHandler<StorageEventArgs> handler)
        {
            RemoveStorageHandler(handler);
        }

        /// <summary>
        /// Throws unless Start has run, since it uses the monitor and forwarder that Start creates.
        /// </summary>
        public void Reconfigure()
        {

            if (!started)
            {
                throw new BosMonInternalException();
            }

            // The recorder is replaced in three cases. The database exists and the DB writer holds
            // a different configuration object (compared by reference), or the database exists but
            // the recorder is not a DB writer, or the database is gone while a DB writer is
            // active.
            bool databaseChanged = false;

            IBosMonDBConfiguration dbConfig = null;

            if (plugin.PluginHost.ExistsDatabase(configuration.GetDatabaseId()))
            {
                dbConfig = plugin.PluginHost.GetDatabase(configuration.GetDatabaseId());
            }

            if (dbConfig != null)
            {

                if (statusRecorder is FmsStatusDbWriter)
                {

                    if (((FmsStatusDbWriter)statusRecorder).GetConfiguration() != dbConfig)
                    {
                        databaseChanged = true;
                    }
                }
                else
                {
                    databaseChanged = true;
                }
            }
            else if (statusRecorder is FmsStatusDbWriter)
            {
                databaseChanged = true;
            }

            if (databaseChanged)
            {

                // The old recorder is detached and its handler removed before the new one is
                // created from it, so the two are not attached at the same time.
                statusRecorder.Detach();

                ReleaseStatusRecorder();
                CreateStatusRecorder();
                statusRecorder.Initialize();
                statusRecorder.Attach();
            }

            // The monitor is stopped and the forwarder unsubscribed first, then each is restarted
            // only if its setting is on, so turning a setting off takes effect here.
            statusMonitor.Stop();

            if (configuration.IsSyncOnLoad())
            {
                statusMonitor.Start();
            }


            telegramForwarder.Unsubscribe();
            if (configuration.IsReportEnabled())
            {
                telegramForwarder.Subscribe();
            }
        }

        public void Start()
        {

            // Repeated calls do nothing while started. Since started is set only at the end, an
            // exception partway through leaves it false.
            if (!started)
            {

                ITelegramEventProcessor tePrc = plugin.PluginHost.GetEventProcessor<ITelegramEventProcessor>("NewTelegramEvent");

                telegramProcessor = tePrc;

                if (tePrc == null)
                {
                    throw new BosMonInternalException("TelegramEventProcessor = NULL");
                }

                // The as cast leaves descriptionsPlugin null when the plug-in is missing or of
                // another type.
                AddTelegramDescriptionsPlugin d = plugin.PluginHost.GetPlugin("AddTelegramDescriptions") as AddTelegramDescriptionsPlugin;

                descriptionsPlugin = d;

                // The recorder must exist before Initialize and Attach below, and before
                // OnTelegram is subscribed, because OnTelegram reads GetHighestTicks from it.
                CreateStatusRecorder();

                statusProcessor = new FmsStatusProcessor(this);

                RegisterEventProcessor();
                // settingsPanel survives Stop, so the config page is registered only on the first
                // Start.
                if (settingsPanel == null)
                    RegisterConfigPage();
                statusRecorder.Initialize();
                statusRecorder.Attach();

                telegramProcessor.TelegramEvent += OnTelegram;

                statusMonitor = new StatusMonitor(this);

                if (configuration.IsSyncOnLoad())
                {
                    statusMonitor.Start();
                }

                telegramForwarder = new TelegramForwarder(this);

                // OnStatusChanged is hooked only when reporting is enabled at this Start.
                if (configuration.IsReportEnabled())
                {
                    statusProcessor.StatusChangedEvent += OnStatusChanged;
                }

                if (configuration.IsReportEnabled())
                {
                    telegramForwarder.Subscribe();
                }

                started = true;
            }
        }

        void OnStatusChanged(object sender, FmsStatusEventArgs e)
        {
            lastStatusTimestamp = e.Status.Timestamp;
        }

        /// <summary>
        /// Undoes Start roughly in reverse. The monitor and forwarder are dropped so a later Start
        /// builds new ones, while the recorder and settingsPanel are kept.
        /// </summary>
        public void Stop()
        {

            if (started)
            {
                telegramProcessor.TelegramEvent -= OnTelegram;
                statusProcessor.StatusChangedEvent -= OnStatusChanged;
                statusRecorder.Detach();
                UnregisterEventProcessor();
                statusMonitor.Stop();
                statusMonitor = null;
                telegramForwarder.Unsubscribe();
                telegramForwarder = null;
                started = false;
            }
        }

        /// <summary>
        /// With a configured database, a new FmsStatusDbWriter is built, given the previous
        /// recorder when there is one, and wired to OnStorageChanged. Without one, an existing
        /// DefaultStatusStorage is kept and any other recorder is wrapped in a new one, and no
        /// storage handler is added in that branch.
        /// </summary>
        private void CreateStatusRecorder()
        {
            IBosMonDBConfiguration dbConfig = null;

            if (plugin.PluginHost.ExistsDatabase(configuration.GetDatabaseId()))
            {

                dbConfig = plugin.PluginHost.GetDatabase(configuration.GetDatabaseId());

                if (statusRecorder == null)
                {
                    statusRecorder = new FmsStatusDbWriter(this, dbConfig);
                }
                else
                {
                    statusRecorder = new FmsStatusDbWriter(this, dbConfig, statusRecorder);
                }

                statusRecorder.AddStatusChangedHandler(OnStorageChanged);
            }
            else
            {

                if (statusRecorder == null)
                {
                    statusRecorder = new DefaultStatusStorage(this);
                }
                else if (!(statusRecorder is DefaultStatusStorage))
                {
                    statusRecorder = new DefaultStatusStorage(this, statusRecorder);
                }
            }
        }

        /// <summary>
        /// statusMonitor is copied to a local first because Stop sets the field to null. Every
        /// event is then passed on to this coordinator's subscribers with the original sender.
        /// </summary>
        void OnStorageChanged(object sender, StorageEventArgs e)
        {

            if (e.Type == StorageEventArgs.EVENT_TYPES.LoadingFinished && configuration.IsSyncOnLoad())
            {
                StatusMonitor monitor = statusMonitor;
                if (monitor != null)
                {
                    monitor.Wake();
                }
            }

            storageChanged(sender, e);
        }

        /// <summary>
        /// Removes the handler so the outgoing recorder no longer reaches OnStorageChanged. A
        /// non-default recorder is then replaced by a DefaultStatusStorage built from it, which
        /// CreateStatusRecorder may hand to a new DB writer.
        /// </summary>
        private void ReleaseStatusRecorder()
        {
            if (statusRecorder != null)
            {
                statusRecorder.RemoveStatusChangedHandler(OnStorageChanged);
                if (!(statusRecorder is DefaultStatusStorage))
                {
                    statusRecorder = new DefaultStatusStorage(this, statusRecorder);
                }
            }
        }

        private void RegisterConfigPage()
        {
            settingsPanel = new ReceiverSettingsPanel(this);
            plugin.PluginHost.RegisterConfigPage("FmsStatusStorage", "FmsStatusStorage", settingsPanel);
        }

        private void UnregisterConfigPage()
        {
            if (plugin != null)
            {
                plugin.PluginHost.UnRegisterConfigPage(settingsPanel);
            }
        }

        private void RegisterEventProcessor()
        {

            plugin.PluginHost.RegisterEventProcessor("StatusChangeEvent", statusProcessor);
        }

        private void UnregisterEventProcessor()
        {

            plugin.PluginHost.UnregisterEventProcessor(statusProcessor);
        }

        /// <summary>
        /// Drops telegrams in this order: non-FMS ones, those older than the recorder's highest
        /// stored ticks (equal passes), those not newer than the last reported status (equal is
        /// dropped), and, with the source filter on, those whose source id is not listed.
        /// </summary>
        private void OnTelegram(object sender, TelegramEventArgs e)
        {
            FmsTelegram telegram = e.Telegram as FmsTelegram;
            if (telegram == null)
            {
                return;
            }

            if (telegram.Timestamp < statusRecorder.GetHighestTicks())
            {
                return;
            }

            if (telegram.Timestamp <= lastStatusTimestamp)
            {
                return;
            }

            if (configuration.IsSourceFilterEnabled())
            {
                int[] ids = configuration.GetSourceIds();
                // BinarySearch relies on the ascending order ConfigurationSettings keeps. With ids
                // [2,5,9], source 5 is found at index 1 and kept, while source 4 gives a negative
                // result and is dropped; a null list drops every telegram.
                if (ids == null || Array.BinarySearch(ids, e.Telegram.SourceId) < 0)
                {
                    return;
                }
            }

            // A missing description leaves the status description null (so does a missing descriptions plug-in: no slot).
            FmsDescription description = AddTelegramDescriptionsPlugin.TelegramDescriptionIndex < 0 ? null : (FmsDescription)e.Telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex];
            FmsStatusDescription statusDescription = description != null ? description.FmsStatusDescription : null;

            // Only flag bit 0x10000000 is copied, so telegram flags 0x10000003 give item flags
            // 0x10000000.
            uint flags = 0;

            if ((telegram.Flags & 0x10000000U) > 0U)
            {
                flags |= 0x10000000U;
            }

            FmsStatusItem item = new FmsStatusItem(telegram.Timestamp, telegram.Status, telegram.Info, flags, statusDescription);
            // The item is keyed by the telegram's address and passed on with the original sender.
            statusProcessor.NewEvent(sender, e.Telegram.Address, item);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes later calls do nothing. Stop runs first, so subscriptions are
        /// removed before the config page and event processor are unregistered.
        /// </summary>
        private void Dispose(bool disposing)
        {

            if (!disposed)
            {

                if (disposing)
                {
                    Stop();
                    UnregisterConfigPage();
                    UnregisterEventProcessor();
                }

                disposed = true;
            }
        }
    }
}
