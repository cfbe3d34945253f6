/*
 * Persists vehicle status telegrams in a database table and loads the last known statuses back
 * into the tracker at start-up. OnStatusChanged filters telegrams and passes the rest to
 * ApplyTelegram, which only queues each one and signals an event. A single background thread
 * created by DoStart drains the queue and writes each entry with an insert that falls back to an
 * update. The same event wakes the worker for start and stop requests from the monitored source,
 * which open or close the database connection and drive the state it reports. Initialize starts
 * the worker with an initial load, Subscribe starts it without one, and Unsubscribe stops it.
 */
using BosMon.Data;
using BosMon.DBManagement;
using BosMon.Data.Telegrams;
using BosMon.Log;
using BosMon.Exceptions;
using BosMon.Collections;
using BosMon.Utils;
using BosMon.Gui;

using System.Collections.Generic;
using System.Data;
using System;
using System.Linq;
using System.Text;
using System.Threading;

using VehicleStatusManager;
using VehicleStatusManager.Core;
using VehicleStatusManager.Models;

internal sealed partial class TelegramStorage2 : VehicleStatusTracker
{
    // The table strcuture
    public readonly string[] requiredColumns = {
                                     ResourceCache.GetString(582220546),
                                     ResourceCache.GetString(582220555),
                                     ResourceCache.GetString(582220582),
                                     ResourceCache.GetString(582220584),
                                     ResourceCache.GetString(582220612),
                                     ResourceCache.GetString(582220555),
                                     ResourceCache.GetString(582220617),
                                     ResourceCache.GetString(582220584),
                                     "address",
                                     "CHAR",
                                     "timestamp_in",
                                     "INT",
                                     "rssi_in",
                                     "INT",
                                     "status_in",
                                     "INT",
                                     "timestamp_out",
                                     "INT",
                                     "rssi_out",
                                     "INT",
                                     "status_out",
                                     "INT"
                                     };
    /// <summary>
    /// Set once in the constructor, which throws when it is null; every connection DoRun opens is
    /// taken from it.
    /// </summary>
    private readonly IBosMonDBConfiguration cfg = null;
    /// <summary>
    /// Filled by ApplyTelegram from any thread and drained only by the worker thread; entries
    /// dequeued while no connection is open are discarded, not kept for later.
    /// </summary>
    private LockFreeQueue<QueuedStatus> storeInDataQueue = new LockFreeQueue<QueuedStatus>();
    private readonly VehicleStatusService plg;
    private MonitorSettings settings;
    /// <summary>
    /// Auto-reset wake signal for the worker: ApplyTelegram, the start and stop handlers and DoStop
    /// set it, and each Set releases one WaitOne.
    /// </summary>
    private System.Threading.AutoResetEvent evt = new System.Threading.AutoResetEvent(false);
    /// <summary>
    /// Last start or stop request from the monitored source, read by the worker after each wake; a
    /// handled manual start resets it to NotInitialized so later wakes are not taken as manual
    /// starts again.
    /// </summary>
    private WorkerCommand eventType;
    /// <summary>
    /// Loop condition of the worker; DoStop clears it before signalling, so the woken worker leaves
    /// its loop instead of waiting again.
    /// </summary>
    private bool isRunning = false;
    /// <summary>
    /// The running worker or null; DoStart creates one only while it is null, and DoRun clears it
    /// in its finally block.
    /// </summary>
    private Thread thread = null;

    /// <summary>
    /// Registered with the host when the worker starts; its SourceState reports the connection
    /// state, and its start and stop events feed eventType.
    /// </summary>
    private readonly BosMon.Data.MonitoredSource monitoredSource;

    /// <summary>
    /// Chains to the main constructor with a null owner.
    /// </summary>
    public TelegramStorage2(VehicleStatusService plugin, IBosMonDBConfiguration cfg) : this(plugin, cfg, null)
    {
    }

    // --------------------------------------------------------------------
    public TelegramStorage2(VehicleStatusService plugin, IBosMonDBConfiguration cfg, VehicleStatusTracker owner) : base(plugin, owner)
    {
        if (plugin == null)
            throw new BosMonArgumentNullException("Plugin object must not be null!");
        this.plg = plugin;
        if (cfg == null)
            throw new BosMonArgumentNullException("Database config object must not be null!");
        this.cfg = cfg;
        // The same settings object is queried during each load and on each status change, so later
        // changes to it are seen there.
        this.settings = plugin.GetConfigStore();

        monitoredSource = new BosMon.Data.MonitoredSource(Misc.CreateUID("VehicleStatus"), ResourceCache.GetString(582220321),
            ResourceCache.GetString(582220349));
        // The handlers only record the command and wake the worker, so opening and closing the
        // connection always runs on the worker thread, not on the caller's.
        monitoredSource.OnStartRequested += OnMonitoredSourceStartRequested;
        monitoredSource.OnStopRequested += OnMonitoredSourceStopRequested;
    }

    // --------------------------------------------------------------------
    public IBosMonDBConfiguration GetConfiguration()
    {
        return cfg;
    }

    // --------------------------------------------------------------------
    private void OnMonitoredSourceStopRequested(object sender, EventArgs e)
    {
        eventType = WorkerCommand.Stop;
        evt.Set();
    }

    // --------------------------------------------------------------------
    private void OnMonitoredSourceStartRequested(object sender, EventArgs e)
    {
        eventType = WorkerCommand.Start;
        evt.Set();
    }

    // --------------------------------------------------------------------
    private bool CheckTable(IBosMonDbConnection conn)
    {
        // requiredColumns lists each column name followed by its type; the table name comes from
        // the resource table.
        DBManager.VERIFY_TABLE_STRUCTURE_RESULT ret = DBManager.VerifyTableStructure(conn,
            ResourceCache.GetString(582220362),
            requiredColumns,
            DBManager.VerifyTableMode.VERIFY);
        // True only when all bits of CORRECT_BUT_NOT_OPTIMIZED are set in the result flags; other
        // bits set alongside them do not change the outcome.
        return (ret & DBManager.VERIFY_TABLE_STRUCTURE_RESULT.CORRECT_BUT_NOT_OPTIMIZED) == DBManager.VERIFY_TABLE_STRUCTURE_RESULT.CORRECT_BUT_NOT_OPTIMIZED;
    }

    // --------------------------------------------------------------------
    private void SafeCloseDbConn(IBosMonDbConnection conn)
    {
        conn.Close();
        // Unavailable is set only after Close returns; if Close throws, the reported state is left
        // as it was.
        monitoredSource.SourceState = BosMon.Data.SourceState.Unavailable;
    }

    // --------------------------------------------------------------------
    private IBosMonDbConnection SafeOpenDbConn(IBosMonDBConfiguration config)
    {
        // Declared outside the try so the catch can close a connection that was created but then
        // failed to open or failed the table check.
        IBosMonDbConnection connection = null; ;
        try
        {
            connection = config.GetConnection();
            connection.Open();
            CheckTable(connection);

            // Available is reported only after the open and the table check have both returned
            // without throwing.
            monitoredSource.SourceState = BosMon.Data.SourceState.Available;

            return connection;
        }
        catch (Exception)
        {
            // On any failure the partly prepared connection is closed and disposed, and the
            // original exception is rethrown so each caller reports it in its own way.
            if (!(connection is null))
            {
                connection.Close();
                connection.Dispose();
            }
            throw;
        }
    }

    // -------------------------------------------------------------------
    private void StoreData(IBosMonDbConnection conn, string address, BosMon.Data.Telegrams.StatusTelegram status)
    {
        // Stored as a Unix timestamp with the same true flag that DownLoadData passes when it
        // converts the value back.
        long timestamp = Misc.ConvertToUnixTimestamp(status.Timestamp, true);
        string sql_ins_cmd = ResourceCache.GetString(582220390);

        string sql_upd_cmd = ResourceCache.GetString(582220144);

        string sql_ins_cmd2 = ResourceCache.GetString(582220525);

        string sql_upd_cmd2 = ResourceCache.GetString(582219799);

        using (IDbCommand cmd = conn.CreateCommand())
        {
            try
            {
                // Direction selects the statement pair, matching the separate _in and _out columns
                // of the table.
                cmd.CommandText = status.Direction == StatusTelegram.DIRECTION.IN ? sql_ins_cmd : sql_ins_cmd2;
                cmd.CommandType = CommandType.Text;
                cmd.AddParameter("address", DbType.String, address);
                // The rssi parameter is filled from the telegram's SourceId.
                cmd.AddParameter("rssi", DbType.Int32, status.SourceId);
                cmd.AddParameter("timestamp", DbType.Int32, timestamp);
                cmd.AddParameter("status", DbType.Int32, status.Status);
                cmd.AddParameter("flags", DbType.Int32, status.Flags);

                // When the insert affects no row, the same command and parameters are reused with
                // the update statement; the update's own row count is not checked.
                if (cmd.ExecuteNonQuery() < 1) // not successfull
                {
                    // Try UPDATE
                    cmd.CommandText = status.Direction == StatusTelegram.DIRECTION.IN ? sql_upd_cmd : sql_upd_cmd2;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the update, is wrapped in a BosMonIOException
                // whose message prefixes the original one; the worker catches it and drops the
                // connection.
                throw new BosMonIOException(ResourceCache.GetString(582220019) + ex.Message, ex);
            }
        }
    }

    // -------------------------------------------------------------------
    private void DownLoadData(IBosMonDbConnection conn, int? validToLiveMs)
    {
        string sql_sel_cmd = ResourceCache.GetString(582221599);

        long nowTicks = DateTime.Now.Ticks;
        // Cut-off for resetting old entries: with a 60000 ms interval it is now minus 600,000,000
        // ticks; with no interval it is 0 and the reset check is never made.
        long tsValidTicks = validToLiveMs.HasValue ? nowTicks - (validToLiveMs.Value * TimeSpan.TicksPerMillisecond) : 0;
        // Counts each side whose timestamp lies after now; the total is reported in one warning
        // once all rows have been read.
        long futureTsSkipCounter = 0;

        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql_sel_cmd;
            cmd.CommandType = CommandType.Text;

            using (var rdr = cmd.ExecuteReader())
            {
                // Ordinals are looked up once before the loop; if a named column is missing the
                // lookup throws and the whole load fails.
                int geo_name_ord = rdr.GetOrdinal("address");
                int status_in_ord = rdr.GetOrdinal("status_in");
                int timestamp_in_ord = rdr.GetOrdinal("timestamp_in");
                int status_out_ord = rdr.GetOrdinal("status_out");
                int timestamp_out_ord = rdr.GetOrdinal("timestamp_out");
                int timestamp_rssi = rdr.GetOrdinal("rssi_in");
                int timestamp_rssi_out = rdr.GetOrdinal("rssi_out");
                int msp_index_out = rdr.GetOrdinal(ResourceCache.GetString(582220612));

                while (rdr.Read())
                {
                    string address = rdr.GetString(geo_name_ord);

                    // Read without a null check, so this column must hold a value on every row; it
                    // becomes the fifth argument of each rebuilt telegram.
                    int m_sp_index = rdr.GetInt32(msp_index_out);

                    uint statusFlags = 0;
                    uint statusFlags_out = 0;

                    long ticksLastSeen = 0;
                    long ticksLastSeenOut = 0;

                    uint status = 0;
                    uint status_out = 0;

                    ushort rssi = 0;
                    ushort rssi_out = 0;

                    // The incoming side is restored only when status, timestamp and rssi are all
                    // non-null; otherwise ticksLastSeen stays 0 and no incoming telegram is built.
                    if (!rdr.IsDBNull(status_in_ord) &&
                         !rdr.IsDBNull(timestamp_in_ord) &&
                         !rdr.IsDBNull(timestamp_rssi))
                    {
                        DateTime unixDT = Misc.ConvertFromUnixTimestamp(rdr.GetInt32(timestamp_in_ord), true);
                        ticksLastSeen = unixDT.Ticks;
                        rssi = (ushort)rdr.GetInt32(timestamp_rssi);
                        status = (uint)rdr.GetInt32(status_in_ord);

                        // check for wrong TS
                        if (validToLiveMs.HasValue &&
                            StatusMonitor.ShouldReport(
                                settings.GetKeepStatusesFromVehicle(),
                                settings.GetDefaultStatusFromVehicle(),
                                tsValidTicks,
                                ticksLastSeen,
                                rssi))
                        {
                            // When ShouldReport accepts the entry it is moved forward by one reset
                            // interval, rssi takes the configured from-vehicle default and status
                            // becomes 10; with 60000 ms the time moves by 600,000,000 ticks.
                            ticksLastSeen += validToLiveMs.Value * TimeSpan.TicksPerMillisecond;
                            rssi = settings.GetDefaultStatusFromVehicle();
                            status = 10;
                        }
                        else if (ticksLastSeen > nowTicks)
                        {
                            ticksLastSeen = 0; // invalid timestamp in measurement (in future after now)
                            // A future time is zeroed only when the reset branch did not apply, so
                            // a reset entry is never counted here.
                            ++futureTsSkipCounter;
                        }
                        // Called for every side that was read, with 0 for a zeroed future time and
                        // with the shifted time for a reset one.
                        UpdateTimestamp(ticksLastSeen);
                    }

                    // The outgoing side follows the same rules, but uses the to-vehicle keep list
                    // and default status and its own set of columns.
                    if (!rdr.IsDBNull(status_out_ord) &&
                        !rdr.IsDBNull(timestamp_out_ord) &&
                        !rdr.IsDBNull(timestamp_rssi_out))
                    {
                        // Outgoing timestamps are converted with true like incoming ones, matching
                        // how StoreData writes both.
                        DateTime unixDT = Misc.ConvertFromUnixTimestamp(rdr.GetInt32(timestamp_out_ord), true);
                        ticksLastSeenOut = unixDT.Ticks;
                        status_out = (uint)rdr.GetInt32(status_out_ord);
                        rssi_out = (ushort)rdr.GetInt32(timestamp_rssi_out);

                        // check for wrong TS
                        if (validToLiveMs.HasValue &&
                            StatusMonitor.ShouldReport(
                                settings.GetKeepStatusesToVehicle(),
                                settings.GetDefaultStatusToVehicle(),
                                tsValidTicks,
                                ticksLastSeenOut,
                                rssi_out))
                        {
                            ticksLastSeenOut += validToLiveMs.Value * TimeSpan.TicksPerMillisecond;
                            rssi_out = settings.GetDefaultStatusToVehicle();
                            status_out = 10;
                        }
                        else if (ticksLastSeenOut > nowTicks)
                        {
                            ticksLastSeenOut = 0; // invalid timestamp in measurement (in future after now)
                            ++futureTsSkipCounter;
                        }
                        UpdateTimestamp(ticksLastSeenOut);
                    }

                    // The interpolated flag is ORed into both status values even when a side was
                    // not read; OnStatusChanged skips telegrams carrying this flag, so loaded
                    // entries that come back through it are not stored again.
                    statusFlags = status | (uint)(StatusTelegram.FLAGS.SYNTETIC_INTERPOLATED_ENTRY);
                    statusFlags_out = status_out | (uint)(StatusTelegram.FLAGS.SYNTETIC_INTERPOLATED_ENTRY);

                    // Rows whose address VehicleWithStatus rejects are skipped entirely; a valid
                    // address still reaches GetOrCreateVehicle when both telegrams are null.
                    if (VehicleWithStatus.IsAddressValid(address)) // address validity
                    {
                        StatusTelegram stin = null;
                        StatusTelegram stout = null;
                        
                        // A side whose ticks are 0, because it was never read or because its time
                        // lay in the future, produces no telegram.
                        if (ticksLastSeen != 0)
                        {
                            stin = new BosMon.Data.Telegrams.StatusTelegram(ticksLastSeen, address, StatusTelegram.DIRECTION.IN,
                                statusFlags, m_sp_index, rssi, null);
                        }

                        if (ticksLastSeenOut != 0)
                        {
                            stout = new BosMon.Data.Telegrams.StatusTelegram(ticksLastSeenOut, address, StatusTelegram.DIRECTION.OUT,
                                statusFlags_out, m_sp_index, rssi_out, null);
                        }

                        GetOrCreateVehicle(address, stin, stout);
                    }
                }
            }
        }
        if (futureTsSkipCounter > 0)
        {
            BosMonLog.WriteLine(LogSeverity.Warning, ResourceCache.GetString(582221715), ResourceCache.GetString(582221750),
                "Skipping " + futureTsSkipCounter.ToString() + " items with timestamp in future (after now)" +
                " - When the telegram will be received, they will be valid. Maybe time sync is wrong. Please check the TS fields and clean up old values."
                );
        }
    }

    // -------------------------------------------------------------------
    protected override void OnStatusChanged(object sender, VehicleStatusEventArgs args)
    {
        // A telegram older than the tracker's last timestamp is not stored, so an out-of-order
        // arrival cannot replace a newer row.
        if (args.Status.Timestamp < GetLastTimestamp())
            return;

        // Synthetic telegrams, both clock sync points and the interpolated entries built by
        // DownLoadData, are never persisted.
        if (args.Status.IsFlagSet((uint)(StatusTelegram.FLAGS.SYNTETIC_CLOCK_SYNC_POINT)) ||
            args.Status.IsFlagSet((uint)(StatusTelegram.FLAGS.SYNTETIC_INTERPOLATED_ENTRY)))
            return;
        bool canStore = false;
        if (args.Status.Direction == StatusTelegram.DIRECTION.IN)
        {
            // Each direction tests its own list, as VehicleWithStatus does: a status found in the
            // list is not stored.
            canStore = !settings.GetIgnoreStatusesFromVehicle().Contains(args.Status.Status);
        }
        else
        {
            canStore = !settings.GetIgnoreStatusesToVehicle().Contains(args.Status.Status);
        }

        if (canStore)
            ApplyTelegram(args.Item.Address, args.Status);
    }

    // ------------------------------------------------------------------
    private void DoStart(bool isInitialRun)
    {
        // The thread field is read into a local and a worker is created only when it is null, so
        // repeated Subscribe or Initialize calls while a worker runs do nothing.
        Thread newThread = thread;
        if (newThread == null)
        {
            // Set before Start so the new thread finds it true when it reaches its loop.
            isRunning = true;
            newThread = new Thread(new ParameterizedThreadStart(DoRun));
            newThread.IsBackground = true;
            newThread.Start(isInitialRun);
            thread = newThread;
        }
    }

    // ------------------------------------------------------------------
    private void DoStop()
    {
        // Clears isRunning and then signals, so a worker blocked in WaitOne wakes, sees the flag
        // and exits; it gets up to 5000 ms to finish before Abort is called.
        Thread runningThread = thread;
        if (runningThread != null)
        {
            isRunning = false;
            evt.Set();
            runningThread.Join(5000);
            if (runningThread.IsAlive)
                runningThread.Abort();
        }
    }

    // ------------------------------------------------------------------
    private void DoRun(object isInitialRun)
    {
        // The boxed bool that DoStart passed to Thread.Start.
        bool isInitialRunBool = (bool)isInitialRun;
        IBosMonDbConnection conn = null;
        IBosMonDBConfiguration dbConfig = cfg;

        try
        {
            // Cleanup Queue before Work
            while (storeInDataQueue.Dequeue(out _)) ;

            // The monitored source is added to the host's list each time a worker starts.
            GetHost().GetPluginHost().GetMonitoredSources().Sources.Add(monitoredSource);

            // Only an initial run opens the connection and loads stored statuses at once; a run
            // started by Subscribe waits for a start request or a timed reconnect.
            if (isInitialRunBool)
            {
                try
                {
                    conn = SafeOpenDbConn(dbConfig);
                    SetStorageState(StorageState.Loading); // start loading sequence
                    RaiseStorageChanged(this, new StorageEventArgs(StorageEventArgs.STORAGE_EVENT.Loading));

                    try
                    {
                        // With reset enabled and a positive interval, entries older than the
                        // interval are reset during the load; otherwise every entry is restored as
                        // stored.
                        if (settings.GetResetEnabled() && settings.GetResetIntervalMs() > 0)
                            DownLoadData(conn,
                                settings.GetResetIntervalMs());
                        else
                            DownLoadData(conn, null);
                        // With reset enabled, StatusMonitor is handed every tracked vehicle right
                        // after the load to raise stale status events.
                        if (settings.GetResetEnabled())
                            StatusMonitor.RaiseStaleStatusEvents(GetAllVehicles(), plg.GetVehicleStatusProcessor(), 0, settings);
                    }
                    finally
                    {
                        // Running is set even when the load throws, so the state never stays at
                        // Loading; LoadingFinished is raised only after a successful load.
                        SetStorageState(StorageState.Running); // finished
                    }
                    // send loading done message
                    RaiseStorageChanged(this, new StorageEventArgs(StorageEventArgs.STORAGE_EVENT.LoadingFinished));
                }
                catch (Exception ex)
                {
                    // A failed initial load is logged and shown to the user, but the worker still
                    // enters its loop, where a start request or a timed reconnect can open a
                    // connection later.
                    BosMonLog.WriteException(LogSeverity.Error, ResourceCache.GetString(582221715), ResourceCache.GetString(582221322), ResourceCache.GetString(582221350), ex);
                    BosMonErrorBox.Show(ResourceCache.GetString(582221368) + ex.Message);
                }
            }

            // Holds DateTime ticks for the last connection attempt and is compared below with the
            // reconnect delay converted to ticks.
            long lastTimeStampLoadMS = DateTime.Now.Ticks;
            while (isRunning)
            {
                // Each wake, whether from a queued telegram, a start or stop request or DoStop,
                // runs one pass: the connection step first, then a full drain of the queue.
                evt.WaitOne();
                if (!isRunning)
                    break;

                // Copied once so that all checks in this pass see the same command even if a
                // handler changes the field meanwhile.
                var eventType = this.eventType;
                // A stop request closes and releases an open connection; whatever is queued is
                // then discarded by the drain below.
                if (!(conn is null) && eventType == WorkerCommand.Stop)
                {
                    SafeCloseDbConn(conn);
                    conn.Dispose();
                    conn = null;
                }
                else if (conn is null && eventType != WorkerCommand.Stop)
                {
                    // After a stop request eventType stays Stop, so neither branch runs and no
                    // reconnect is tried until a start request arrives.
                    bool conditionMet = false;
                    bool suppresError = false;
                    if (eventType == WorkerCommand.Start)
                    { // start manually
                        this.eventType = WorkerCommand.NotInitialized;
                        suppresError = true;
                        conditionMet = true;
                    }
                    else if (settings.GetReconnectDelayMs() > 0) // restart timed
                    {
                        // GetReconnectDelayMs is a delay in milliseconds: with 30000, a retry
                        // happens only when a wake comes at least 30 s after the last attempt.
                        if ((lastTimeStampLoadMS + settings.GetReconnectDelayMs() * TimeSpan.TicksPerMillisecond) < DateTime.Now.Ticks)
                        {
                            conditionMet = true;
                        }
                    }

                    if (conditionMet)
                    {
                        // Shown while the attempt runs; SafeOpenDbConn switches it to Available on
                        // success, and a failed open leaves it at Initializing.
                        monitoredSource.SourceState = BosMon.Data.SourceState.Initializing;
                        // Taken before opening, so the time spent on a slow failed open counts
                        // toward the next reconnect delay.
                        lastTimeStampLoadMS = DateTime.Now.Ticks;
                        try
                        {
                            conn = SafeOpenDbConn(dbConfig);
                        }
                        catch (Exception ex)
                        {
                            BosMonLog.WriteException(LogSeverity.Error, ResourceCache.GetString(582221715), ResourceCache.GetString(582221424), ResourceCache.GetString(582221451), ex);
                            // A failed manual start is shown in an error box, while a failed timed
                            // retry only writes a protocol message.
                            if (suppresError)
                                BosMonErrorBox.Show(ex);
                            else GetHost().GetPluginHost().ProtocolMessage(ResourceCache.GetString(582221483) + ex.Message);
                        }
                    }
                }

                QueuedStatus storeInData;

                // The queue is drained completely on each pass; with no connection the loop still
                // dequeues, so those telegrams are lost.
                while (storeInDataQueue.Dequeue(out storeInData))
                {
                    // Store Data to the vehicle-with-status table
                    try
                    {
                        if (conn != null)
                        {
                            // Storing is set around each single write and is always set back to
                            // Running, even when the write throws.
                            SetStorageState(StorageState.Storing);
                            try
                            {
                                StoreData(conn, storeInData.Address, storeInData.Telegram);
                            }
                            finally { SetStorageState(StorageState.Running); }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed write is logged and the connection is closed and set to null,
                        // so the rest of this drain discards its entries and a later wake may
                        // reconnect once the delay has passed.
                        BosMonLog.WriteException(LogSeverity.Error, ResourceCache.GetString(582221715), ResourceCache.GetString(582221424), ResourceCache.GetString(582221551), ex);
                        try
                        {
                            conn.Close();
                        }
                        catch (Exception) { }
                        conn = null;
                    }
                }
            }

        }
        catch (Exception ex)
        {
            // Any exception that escapes the loop ends the worker after it is logged; the finally
            // block still releases the connection and clears the thread field.
            BosMonLog.WriteException(LogSeverity.Error, ResourceCache.GetString(582221715), ResourceCache.GetString(582221424), ResourceCache.GetString(582221056), ex);
        }
        finally
        {
            // However the worker ends, a connection still open is closed and released.
            if (conn != null)
            {
                try
                {
                    SafeCloseDbConn(conn);
                    conn.Dispose();
                }
                catch (Exception) { }
            }
            // Storage state returns to None, and clearing the thread field last lets the next
            // DoStart create a new worker.
            SetStorageState(StorageState.None);
            thread = null;
        }
    }

    // ------------------------------------------------------------------
    public override void Subscribe()
    {
        if (cfg == null)
            throw new BosMonInternalException("Database config must not be null! This is an internal BosMon error!");

        base.Subscribe();
        // Started without the initial load, so subscribing does not reload stored statuses.
        DoStart(false);
    }

    // ------------------------------------------------------------------
    public override void Unsubscribe()
    {
        // The worker is stopped, or aborted after the 5000 ms wait, before the base unsubscribes.
        DoStop();
        base.Unsubscribe();
    }

    // ------------------------------------------------------------------
    public override void Initialize()
    {
        if (cfg == null)
            throw new BosMonInternalException("Database config must not be null! This is an internal BosMon error!");
        // Starts the worker with the initial load without subscribing; if a worker is already
        // running, this call does nothing.
        DoStart(true);
    }

    // ------------------------------------------------------------------
    public override void ApplyTelegram(string address, BosMon.Data.Telegrams.StatusTelegram st)
    {
        // Queued first, then signalled: the worker drains everything queued on its next pass, so
        // several telegrams may share one wake.
        this.storeInDataQueue.Enqueue(new QueuedStatus(address, st));
        evt.Set();
    }

    // ------------------------------------------------------------------
    private sealed class QueuedStatus
    {
        /// <summary>
        /// Pairs a telegram with the address that StoreData passes as the row's address parameter.
        /// </summary>
        public readonly BosMon.Data.Telegrams.StatusTelegram Telegram;
        public readonly string Address;

        public QueuedStatus(string aggregationAddress, BosMon.Data.Telegrams.StatusTelegram status)
        {
            this.Address = aggregationAddress;
            this.Telegram = status;
        }
    }
}
