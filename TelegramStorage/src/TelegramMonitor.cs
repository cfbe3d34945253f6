/*
 * Connects the host's telegram event processor to an optional cache, which is either an SQL-backed
 * loader or an in-memory buffer, and to a log writer and database store driven by one background
 * thread. ProcessTelegram runs for each incoming telegram. It adds the telegram to the memory
 * buffer when the mute list allows, then pushes it onto a lock-free queue and signals an
 * AutoResetEvent that wakes DatabaseLoop. DatabaseLoop opens the writer and store once and may
 * load stored telegrams behind a wait dialog. After that, each wake handles start/stop requests
 * from the monitored source, periodic reconnection checks and draining of the queue. The processor
 * subscription is reference counted so that the cache and monitoring share one handler, and
 * Activate/Deactivate pair the cache calls with the monitoring calls.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Utils;
using BosMon.Log;

using TelegramFilter.Filter;

using TelegramStorage;
using TelegramStorage.Cache;

sealed partial class TelegramMonitor : IDisposable
{
    private delegate DialogResult StringDialogDelegate(string aText);
    private delegate DialogResult ResultDelegate();
    private delegate void ActionDelegate();
    private delegate void WindowDelegate(IWin32Window aOwner);

    /// <summary>
    /// Both settings pages are created and registered with the host together in CreateConfigPages
    /// and unregistered in FreeConfigPages.
    /// </summary>
    TelegramFilterSettingsControl fConfigForm;

    CacheSettingsControl fConfigForm2;

    TelegramStoragePlugin fPluginClass;

    CacheConfiguration fConfigurationStorage;

    ITelegramEventProcessor fTelegramProcessor;

    bool fDisposed;

    /// <summary>
    /// Written by the database thread and read from other threads, so readers copy it to a local
    /// before testing it for null.
    /// </summary>
    TelegramStore fActiveStore;

    Thread fDbThread;
    /// <summary>
    /// Loop flag for DatabaseLoop; DisposeDatabaseThread clears it and then signals fThreadRunEvent
    /// so the waiting loop notices.
    /// </summary>
    bool fThreadRun;

    /// <summary>
    /// Written by the monitored source's start/stop handlers and read by the loop. A Start is reset
    /// to None once consumed, while a Stop stays in effect until a later Start replaces it.
    /// </summary>
    RequestState fDbThreadState;

    /// <summary>
    /// Number of users of the single TelegramEvent subscription; the cache and the monitoring
    /// thread each add one.
    /// </summary>
    int fCacheUserCount;
    bool fIsCacheRunning;

    bool fIsSourceStarted;

    MonitoredSource fMonitoredSource;

    ICachedMessageLoader fCacheSubscribe;

    /// <summary>
    /// Non-null only in MEMORY cache mode; ProcessTelegram feeds telegrams into it.
    /// </summary>
    TelegramBuffer fCacheMemory;

    /// <summary>
    /// Set by the constructor and cleared on Dispose; GetInstance returns it.
    /// </summary>
    static TelegramMonitor sInstance;

    /// <summary>
    /// ProcessTelegram produces into this queue on the event thread, and DatabaseLoop is its only
    /// consumer.
    /// </summary>
    LockFreeQueue<ITelegram> fTelegramQueue = new LockFreeQueue<ITelegram>();

    /// <summary>
    /// Several Set calls before one WaitOne collapse into a single wake, which is why the loop
    /// drains the whole queue on each wake.
    /// </summary>
    AutoResetEvent fThreadRunEvent = new AutoResetEvent(false);

    /// <summary>
    /// Throws if the plugin is null or if the host has no ITelegramEventProcessor under
    /// StorageProcessorUid. Only registers pages and source handlers; nothing runs until Activate.
    /// </summary>
    public TelegramMonitor(TelegramStoragePlugin aPlugin)
    {
        if (aPlugin == null)
        {
            throw new BosMonArgumentNullException();
        }

        fPluginClass = aPlugin;

        fConfigurationStorage = new CacheConfiguration(fPluginClass.ConfigurationStorage);

        fTelegramProcessor = fPluginClass.PluginHost.GetEventProcessor(Constants.StorageProcessorUid) as ITelegramEventProcessor;
        if (fTelegramProcessor == null)
        {
            throw new BosMonInternalException(Texts.Error_NoTelegramEventProcessir);
        }

        fMonitoredSource = new MonitoredSource(Misc.CreateUID("TelegramStorage"), "TelegramStorage", Constants.MenuGroupName);
        fMonitoredSource.OnStartRequested += new EventHandler<EventArgs>(OnStartRequested);
        fMonitoredSource.OnStopRequested += new EventHandler<EventArgs>(OnStopRequested);

        CreateConfigPages();

        sInstance = this;
    }

    /// <summary>
    /// Only records the request and wakes the loop; the store is closed on the database thread, not
    /// here.
    /// </summary>
    void OnStopRequested(object sender, EventArgs e)
    {
        fDbThreadState = RequestState.Stop;
        fThreadRunEvent.Set();
    }

    /// <summary>
    /// A Start request makes the loop run an immediate forced connection check if the store is
    /// disconnected.
    /// </summary>
    void OnStartRequested(object sender, EventArgs e)
    {
        fDbThreadState = RequestState.Start;
        fThreadRunEvent.Set();
    }

    public static TelegramMonitor GetInstance()
    {
        return sInstance;
    }

    public TelegramStore GetWorker()
    {
        return fActiveStore;
    }

    public ICachedMessageLoader GetCache()
    {
        return fCacheSubscribe;
    }

    public TelegramStoragePlugin GetPlugin()
    {
        return fPluginClass;
    }

    public ITelegramEventProcessor GetEventProcessor()
    {
        return fTelegramProcessor;
    }

    public CacheConfiguration GetSettings()
    {
        return fConfigurationStorage;
    }

    public int GetActiveCount()
    {
        // Local copy, because the database thread may null fActiveStore between the check and the
        // call.
        TelegramStore tStore = fActiveStore;
        return (tStore != null ? tStore.GetTelegramCount() : 0);
    }

    public void StopActiveWorker()
    {
        TelegramStore tStore = fActiveStore;
        if (tStore != null)
            tStore.RequestStop();
    }

    void CreateConfigPages()
    {
        fConfigForm = new TelegramFilterSettingsControl(this);
        fConfigForm2 = new CacheSettingsControl(this);
        fPluginClass.PluginHost.RegisterConfigPage(Constants.MenuGroupName, Texts.OptionPage_Db_Caption, (UserControl)fConfigForm);
        fPluginClass.PluginHost.RegisterConfigPage(Constants.MenuGroupName, Texts.OptionPage2_Db_Caption, (UserControl)fConfigForm2);
    }

    /// <summary>
    /// The null checks make repeated calls harmless.
    /// </summary>
    void FreeConfigPages()
    {
        if (fConfigForm != null)
        {
            fPluginClass.PluginHost.UnRegisterConfigPage(fConfigForm);
            fConfigForm = null;
        }

        if (fConfigForm2 != null)
        {
            fPluginClass.PluginHost.UnRegisterConfigPage(fConfigForm2);
            fConfigForm2 = null;
        }
    }

    /// <summary>
    /// Does nothing if a thread already exists. IsBackground keeps the thread from holding the
    /// process open, and aTryConnect is boxed for the parameterized thread start.
    /// </summary>
    void CreateDatabaseThread(bool aTryConnect)
    {
        if (fDbThread == null)
        {
            fThreadRun = true;

            fDbThread = new Thread(DatabaseLoop);
            fDbThread.IsBackground = true;
            fDbThread.Start(aTryConnect);
        }
    }

    void DisposeDatabaseThread()
    {
        if (fDbThread != null)
        {
            // Cleared before Set so the woken loop sees false and leaves. The join waits up to
            // 5000 ms, then the thread is aborted.
            fThreadRun = false;

            fThreadRunEvent.Set();
            fDbThread.Join(5000);
            if (fDbThread.IsAlive)
            {
                fDbThread.Abort();
            }
            fDbThread = null;
        }
    }

    /// <summary>
    /// Thread body. It sets up the writer and store from a configuration snapshot, optionally loads
    /// telegrams, and then repeats wait, state handling and queue drain until fThreadRun is false.
    /// The finally block always disposes the writer and store and removes the monitored source.
    /// </summary>
    void DatabaseLoop(object aTryConnect)
    {
        bool tTryConnect = (bool)aTryConnect;
        TelegramLogWriter tLogWriter = null;
        TelegramStore tStore = null;
        ITelegram tTelegram;

        try
        {
            bool tLogEnabled = fConfigurationStorage.GetLoggingEnabled();
            // A negative max-items value disables both loading and storing; logging does not
            // depend on it.
            bool tLoadEnabled = (fConfigurationStorage.GetMaxItems() >= 0) && fConfigurationStorage.GetAutoReload();
            bool tStoreEnabled = (fConfigurationStorage.GetMaxItems() >= 0) && fConfigurationStorage.GetNotifyEnabled();

            // open log writer

            if (tLogEnabled)
            {
                // A writer that fails to open disables only logging for this run of the thread.
                try
                {
                    tLogWriter = new TelegramLogWriter(this, fConfigurationStorage, fConfigurationStorage.GetExportPath());
                    tLogWriter.Open();
                }
                catch (Exception ex)
                {
                    BosMonErrorBox.Show(Texts.Error_ErrorUpdateDatabase + ex.Message);
                    tLogEnabled = false;
                }
            }

            // connect to database

            if (tLoadEnabled || tStoreEnabled)
            {
                try
                {
                    // The source is added before the store exists; the finally block removes it
                    // again.
                    fPluginClass.PluginHost.GetMonitoredSources().Sources.Add(fMonitoredSource);
                    tStore = new TelegramStore(this, fConfigurationStorage,
                                               fPluginClass.PluginHost.GetDatabase(fConfigurationStorage.GetMaxItems()));
                    // Maps store state changes onto the monitored source state; any other change
                    // value leaves the state as it is.
                    tStore.Subscribe(new StateChangedHandler((s, aEvent) =>
                    {
                        switch (aEvent.Change)
                        {
                            case FilterChangedEventArgs.FilterChange.STOPPED:   fMonitoredSource.SourceState = SourceState.IDLE;       break;
                            case FilterChangedEventArgs.FilterChange.STARTED:   fMonitoredSource.SourceState = SourceState.SYNCING;    break;
                            case FilterChangedEventArgs.FilterChange.RESUMED:   fMonitoredSource.SourceState = SourceState.IN_SYNC;    break;
                        }
                    }));
                    fMonitoredSource.IsSourceEnabled = true;
                    // If only EnsureOpen fails, storing stays enabled with a disconnected store,
                    // and later Start requests or periodic checks retry the connection.
                    try
                    {
                        tStore.EnsureOpen();
                    }
                    catch (Exception ex)
                    {
                        BosMonErrorBox.Show(Texts.Error_ErrorApiSubscribe + ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    // Failure to create or subscribe the store disables loading and storing for
                    // the whole run.
                    BosMonErrorBox.Show(Texts.Error_ErrorApiCreateSubscription + ex.Message);
                    tLoadEnabled = false;
                    tStoreEnabled = false;
                    fMonitoredSource.IsSourceEnabled = false;
                }
                // Assigned even when creation failed, in which case it is null.
                fActiveStore = tStore;
            }

            // tLoadEnabled is still true only if store creation succeeded, so tStore is non-null
            // when GetConnected is reached.
            if (fThreadRun && tTryConnect && tLoadEnabled && tStore.GetConnected())
            {
                Exception tException = null;
                WaitDialogTask tWait = new WaitDialogTask(true, Texts.WaitDialog_UtcOffsetApi);
                // Wires the dialog's cancel button to RequestStop on the store, so cancelling
                // interrupts LoadTelegrams.
                CancelHandler tCancel = new CancelHandler(tStore);

                tWait.CancelButtonClicked += new EventHandler(tCancel.OnCancelClicked);

                WaitDialog.Add(tWait);
                try
                {
                    tStore.LoadTelegrams();
                }
                catch (Exception ex)
                {
                    try
                    {
                        tStore.Close();
                    }
                    catch (Exception) { }

                    // The error is shown only after the wait dialog has been removed.
                    tException = ex;
                }
                // Removal with a new delegate works because delegates with the same target and
                // method compare equal.
                tWait.CancelButtonClicked -= new EventHandler(tCancel.OnCancelClicked);
                WaitDialog.Remove(tWait);

                if (tException != null)
                    BosMonErrorBox.Show(tException);
            }

            // clear queue

            while (fTelegramQueue.Dequeue(out tTelegram)) {}

            // run listener thread

            DateTime tLastCheck = DateTime.Now;
            // Tick count of the last connection check; it is updated only when a check actually
            // runs.
            long tLastCheckI = tLastCheck.Ticks;

            while (fThreadRun)
            {
                // Blocks until a telegram, a start/stop request or shutdown arrives; periodic
                // checks therefore happen only on a wake, not on a timer.
                fThreadRunEvent.WaitOne();

                if (tStoreEnabled)
                {
                    RequestState tDbState = fDbThreadState;

                    if (tStore.GetConnected())
                    {
                        // Stop closes a connected store; a Stop while disconnected does nothing.
                        if (tDbState == RequestState.Stop)
                        {
                            tStore.Close();
                        }
                    }
                    else if (!tStore.GetConnected() && tDbState != RequestState.Stop)
                    {
                        bool tDbCheckDo = false;
                        bool tDbCheckForce = false;

                        // Start forces one immediate check whose error is shown in a dialog, and
                        // resets the request so it triggers only one check.
                        if (tDbState == RequestState.Start)
                        {
                            fDbThreadState = RequestState.None;
                            tDbCheckForce = true;
                            tDbCheckDo = true;
                        }
                        else if (fConfigurationStorage.GetLimit() > 0)
                        {
                            // GetLimit is treated as milliseconds. For example, a limit of 60000
                            // adds 600,000,000 ticks, so the check runs on the first wake more
                            // than 60 s after the last one.
                            long tCheckMS = tLastCheckI + fConfigurationStorage.GetLimit() * TimeSpan.TicksPerMillisecond;
                            tLastCheck = DateTime.Now;
                            if (tCheckMS < tLastCheck.Ticks)
                            {
                                tDbCheckDo = true;
                            }
                        }

                        if (tDbCheckDo)
                        {
                            // do check

                            tLastCheck = DateTime.Now;
                            tLastCheckI = tLastCheck.Ticks;

                            try
                            {
                                tStore.EnsureOpen();
                                // no exception => everything OK
                            }
                            catch (Exception ex)
                            {
                                BosMonLog.WriteLine(LogSeverity.ERROR, "TelegramStorage", "Update database", "Periodic connection guard has found connection loss to database: " + ex.Message);
                                // Forced checks report failure in a dialog, periodic ones only
                                // through the host's protocol message.
                                if (tDbCheckForce)
                                {
                                    BosMonErrorBox.Show(ex);
                                }
                                else
                                {
                                    fPluginClass.PluginHost.ProtocolMessage("Fehler beim Prüfen der Datenbank: " + ex.Message);
                                }
                            }
                        }
                    }
                }

                // fThreadRun is tested for each item, so shutdown stops the drain; leftover items
                // are discarded by the queue clear at the next thread start.
                while (fThreadRun && fTelegramQueue.Dequeue(out tTelegram))
                {
                    if (tLogEnabled)
                    {
                        try
                        {
                            // Writes only while the writer reports open; a write error closes the
                            // writer.
                            if (tLogWriter.IsOpen())
                            {
                                tLogWriter.WriteTelegram(tTelegram);
                            }
                        }
                        catch (Exception ex)
                        {
                            BosMonLog.WriteLine(LogSeverity.ERROR, "TelegramStorage", "Update database", "Error writing Telegram: " + ex.Message);
                            try
                            {
                                tLogWriter.Close();
                            }
                            catch (Exception) { }
                        }
                    }

                    if (tStoreEnabled)
                    {
                        try
                        {
                            if (tStore.GetConnected())
                            {
                                if (fConfigurationStorage.GetFilterSources())
                                {
                                    int[] tIds = fConfigurationStorage.GetIds();
                                    // BinarySearch needs tIds sorted in ascending order. With ids
                                    // {3, 7, 12}, a SourceId of 7 is stored and 5 is skipped.
                                    if (tIds != null && Array.BinarySearch<int>(tIds, tTelegram.SourceId) >= 0)
                                    {
                                        tStore.StoreTelegram(tTelegram);
                                    }
                                }
                                else
                                {
                                    tStore.StoreTelegram(tTelegram);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The store is closed on a storing error; reconnection comes later
                            // from a periodic check or a Start request.
                            BosMonLog.WriteLine(LogSeverity.ERROR, "TelegramStorage", "Update database", "Error storing Telegram: " + ex.Message);
                            try
                            {
                                tStore.Close();
                            }
                            catch (Exception) { }
                        }
                    }
                } // while (fThreadRun && fTelegramQueue.Dequeue(out tTelegram))
            } // while (fThreadRun)

            // Normal-exit cleanup; the finally block below disposes both objects on every path.
            fActiveStore = null;
            if (tLogWriter != null && tLogWriter.IsOpen())
            {
                tLogWriter.Close();
            }
            if (tStore != null && tStore.GetConnected())
            {
                tStore.Close();
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteLine(LogSeverity.ERROR, "TelegramStorage", "Update database", ex.Message);
            // The abort from DisposeDatabaseThread is logged but shows no dialog.
            if (!(ex is ThreadAbortException))
            {
                BosMonErrorBox.Show(ex);
            }
        }
        finally
        {
            try
            {
                if (tLogWriter != null)
                {
                    tLogWriter.Dispose();
                }
            }
            catch (Exception) { }

            try
            {
                fPluginClass.PluginHost.GetMonitoredSources().Sources.Remove(fMonitoredSource);
            }
            catch (Exception) { }

            try
            {
                fActiveStore = null;
                if (tStore != null)
                {
                    tStore.Dispose();
                }
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// A cache failure is shown, but monitoring still starts with a connection attempt.
    /// </summary>
    public void Activate()
    {
        try
        {
            EnableCache();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }

        StartMonitoring(true);
    }

    public void Deactivate()
    {
        DisableCache();
        StopMonitoring();
    }

    /// <summary>
    /// Both known modes take a subscription. In the default branch fIsCacheRunning stays false, so
    /// DisableCache later does nothing, and the global cache is set to null.
    /// </summary>
    public void EnableCache()
    {
        if (!fIsCacheRunning)
        {
            switch (fConfigurationStorage.GetCacheMode())
            {
                case CacheConfiguration.CACHE_MODES.DATABASE:
                    fCacheSubscribe = new SqlTelegramStore(this, fPluginClass.PluginHost.GetDatabase(fConfigurationStorage.GetTimeout()));
                    fCacheMemory = null;
                    CacheSubscribe();
                    fIsCacheRunning = true;
                    break;

                case CacheConfiguration.CACHE_MODES.MEMORY:
                    // The same buffer serves as the cached-message loader and as the target of
                    // ProcessTelegram.
                    fCacheSubscribe = fCacheMemory = new TelegramBuffer(this, fConfigurationStorage.GetRetryCount());
                    CacheSubscribe();
                    fIsCacheRunning = true;
                    break;

                default:
                    fCacheSubscribe = null;
                    fCacheMemory = null;
                    break;
            }

            TelegramCache.SetApiCacheForTelegrams(fCacheSubscribe);
        }
    }

    public void DisableCache()
    {
        if (fIsCacheRunning)
        {
            fCacheMemory = null;
            fCacheSubscribe = null;
            // References are cleared before the subscription is released, so a late event finds no
            // buffer.
            TelegramCache.SetApiCacheForTelegrams(null);
            fIsCacheRunning = false;
            CacheUnsubscribe();
        }
    }

    public void StartMonitoring(bool aTryConnect)
    {
        if (!fIsSourceStarted)
        {
            // The same three conditions that DatabaseLoop uses for loading, storing and logging;
            // if none holds, no thread and no subscription are created.
            if (    ((fConfigurationStorage.GetMaxItems() >= 0) && aTryConnect && fConfigurationStorage.GetAutoReload())
                 || ((fConfigurationStorage.GetMaxItems() >= 0) && fConfigurationStorage.GetNotifyEnabled())
                 || fConfigurationStorage.GetLoggingEnabled()
               )
            {
                CacheSubscribe();
                CreateDatabaseThread(aTryConnect);
                fIsSourceStarted = true;
            }
        }
    }

    public void StopMonitoring()
    {
        if (fIsSourceStarted)
        {
            fIsSourceStarted = false;
            CacheUnsubscribe();
            DisposeDatabaseThread();
        }
    }

    void CacheSubscribe()
    {
        // The handler is attached only for the first user, so a telegram is never processed twice.
        if (fCacheUserCount == 0)
        {
            fTelegramProcessor.TelegramEvent += new TelegramEventHandler(ProcessTelegram);
        }
        fCacheUserCount++;
    }

    void CacheUnsubscribe()
    {
        // The handler is detached when the count drops to zero, and the count is clamped at zero
        // after an unmatched call.
        fCacheUserCount--;
        if (fCacheUserCount == 0)
        {
            fTelegramProcessor.TelegramEvent -= new TelegramEventHandler(ProcessTelegram);
        }
        if (fCacheUserCount < 0)
        {
            fCacheUserCount = 0; // just to be sure!
        }
    }

    /// <summary>
    /// Runs on the event processor's thread.
    /// </summary>
    void ProcessTelegram(object sender, TelegramEventArgs e)
    {
        // Local copy, since DisableCache may null fCacheMemory while this runs.
        TelegramBuffer tStoreToCache = fCacheMemory;

        if (tStoreToCache != null)
        {
            FilterList.MATCH tMatch = fConfigurationStorage.GetMuteList().Matching(e.Telegram);

            if (    tMatch == FilterList.MATCH.ALLOW
                 || tMatch == FilterList.MATCH.BACK_TO_DEFAULT_ALLOW
                 || tMatch == FilterList.MATCH.CONTINUE_MATCHING)
            {
                tStoreToCache.Add(e.Telegram);
            }
        }

        // Telegrams with flag bit 0x10000000 set go only to the memory buffer, never to the
        // database queue.
        if ((e.Telegram.Flags & 0x10000000u) != 0x10000000u)
        {
            // Enqueues only while a database thread exists, so nothing piles up in the queue when
            // monitoring is off.
            if (fDbThread != null)
            {
                fTelegramQueue.Enqueue(e.Telegram);
                fThreadRunEvent.Set();
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs once. It unregisters the pages, then Deactivate stops the thread and releases both
    /// subscriptions before the static instance is cleared.
    /// </summary>
    void Dispose(bool aDisposing)
    {
        if (!fDisposed)
        {
            if (aDisposing)
            {
                // free all owned objects
                FreeConfigPages();
                Deactivate();
                sInstance = null;
            }

            fDisposed = true;
        }
    }

    /// <summary>
    /// Binds the wait dialog's cancel button to RequestStop on one store; the constructor rejects a
    /// null store.
    /// </summary>
    private sealed class CancelHandler
    {
        TelegramStore fStore;

        public CancelHandler(TelegramStore aStore)
        {
            if (aStore == null)
            {
                throw new BosMonArgumentNullException();
            }

            fStore = aStore;
        }

        public void OnCancelClicked(object sender, EventArgs e)
        {
            fStore.RequestStop();
        }
    }
}
