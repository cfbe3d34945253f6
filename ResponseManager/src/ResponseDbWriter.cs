/*
 * Saves account responses to a database table on a background thread and, when it starts, loads
 * the stored responses back into their accounts. Subscribe attaches OnResponse to the account
 * manager and starts the worker. OnResponse only enqueues and signals; the worker dequeues each
 * response and inserts it in its own transaction. The worker also publishes a monitored source
 * whose state follows its phases, and it reopens a lost connection lazily. It copies the database
 * configuration once at start, so a later SetDbConfiguration does not affect a running worker.
 */
#region Using Statements

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using BosMon;
using BosMon.UserManagement;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;
using BosMon.Extensions;
using BosMon.Utils;
using ResponseManager;

#endregion Using Statements

internal sealed class ResponseDbWriter {

    #region Private Fields

    private PluginContext context;
    private bool subscribed;
    private Thread workerThread;
    private bool keepRunning;
    /// <summary>
    /// The event is auto-reset, so each WaitOne consumes one Set. Several enqueues before the
    /// worker wakes collapse into one signal, which is why the worker drains the whole queue on
    /// each wake-up.
    /// </summary>
    private AutoResetEvent queueSignal = new AutoResetEvent(false);
    /// <summary>
    /// OnResponse writes to this queue on the event-raising thread and the worker reads it on its
    /// own thread; the concurrent queue needs no further locking.
    /// </summary>
    private ConcurrentQueue<ResponseDbWriter.QueuedResponse> queue = new ConcurrentQueue<ResponseDbWriter.QueuedResponse>();
    private IBosMonDBConfiguration dbConfiguration;
    /// <summary>
    /// This column list goes to the table verification. Entries 2, 4, 6 and 8 are the same string
    /// table values LoadResponses uses as column names, so the two must stay in step.
    /// </summary>
    private readonly string[] tableColumns = new string[] { StringTable.bhu(1770925050), StringTable.bhu(1770926026), StringTable.bhu(1770926078), StringTable.bhu(1770925070), StringTable.bhu(1770924428),
        StringTable.bhu(1770925070), StringTable.bhu(1770924303), StringTable.bhu(1770925070), StringTable.bhu(1770924444), StringTable.bhu(1770925089) };
    private readonly string tableName = StringTable.bhu(1770925118);
    private BosMon.Data.MonitoredSource monitoredSource;
    private CacheSettings settings;
    private bool isRunning;

    #endregion Private Fields
    #region Constructors

    public ResponseDbWriter(PluginContext provider, CacheSettings settings) {
        if (provider == null || settings == null) {
            throw new BosMonArgumentNullException();
        }

        context = provider;
        this.settings = settings;

        // The source is created once and reused. Each worker run adds it to the host's monitored
        // sources and removes it again, so its state carries across runs.
        monitoredSource = new BosMon.Data.MonitoredSource(BosMon.Utils.Misc.CreateUID(StringTable.bhu(1770925134)), StringTable.bhu(1770925144), StringTable.bhu(1770925181), BosMon.Data.SourceState.Unknown, true, false);
    }

    #endregion Constructors
    #region Accessors

    public bool IsRunning() { return isRunning; }

    protected void SetRunning(bool value) { isRunning = value; }

    public IBosMonDBConfiguration GetDbConfiguration() { return dbConfiguration; }

    #endregion Accessors
    #region Public Methods

    public void SetDbConfiguration(IBosMonDBConfiguration dbConfig) {
        if (dbConfig == null) {
            throw new BosMonArgumentNullException();
        }

        // Passing the same instance again does nothing. A new configuration is only used by the
        // next worker, because WorkerLoop copies the field when it starts.
        if (dbConfiguration == dbConfig) {
            return;
        }

        dbConfiguration = dbConfig;
    }

    public void Subscribe() {
        // Calling Subscribe a second time without Unsubscribe throws instead of attaching the
        // handler twice and starting the worker again.
        if (subscribed == true) {
            throw new BosMonInternalException(StringTable.bhu(1770925198));
        }

        // Subscribe to response events
        context.GetAccountManager().ResponseReceived += new EventHandler<ResponseEventArgs>(OnResponse);

        // Start the database thread: also, save occurring responses to the database
        StartWorker(true);

        subscribed = true;
    }

    /// <summary>
    /// This throws when not subscribed. Removing the handler with a freshly created delegate still
    /// detaches it, because delegate removal matches on the same target and method.
    /// </summary>
    public void Unsubscribe() {
        if (subscribed == false) {
            throw new BosMonInternalException(StringTable.bhu(1770925208));
        }

        // Unsubscribe from response events to avoid background thread issues
        context.GetAccountManager().ResponseReceived -= new EventHandler<ResponseEventArgs>(OnResponse);

        // Stop the database thread
        StopWorker();

        subscribed = false;
    }

    #endregion Public Methods
    #region Private Methods

    /// <summary>
    /// Builds the four named parameters in the fixed order that FillParameters writes by index:
    /// account, timestamp, status, message.
    /// </summary>
    private static IDbDataParameter[] CreateParameters(IDbCommand command) {
        var parameters = new IDbDataParameter[4];
        parameters[0] = command.CreateParameter(); // Response account ID
        parameters[0].ParameterName = StringTable.bhu(1770925238);
        parameters[1] = command.CreateParameter(); // Server timestamp (Unix format)
        parameters[1].ParameterName = StringTable.bhu(1770925253);
        parameters[2] = command.CreateParameter(); // Status
        parameters[2].ParameterName = StringTable.bhu(1770925268);
        parameters[3] = command.CreateParameter(); // Optional message
        parameters[3].ParameterName = StringTable.bhu(1770925286);
        return parameters;
    }

    private static void FillParameters(IDbDataParameter[] parameters, IResponseAccount account, IResponse response) {
        parameters[0].Value = account.UserAccount.Id;
        // The timestamp is stored as a 32-bit Unix value, the same form LoadResponses reads back
        // with GetInt32 and converts to ticks.
        parameters[1].Value = (int)BosMon.Utils.Misc.ConvertToUnixTimestamp(response.UtcTimestamp, true);
        parameters[2].Value = response.Status.Value;
        // Messages are cut to 255 characters. A missing message is replaced by DBNull.Value, the
        // ADO.NET marker for a database NULL.
        parameters[3].Value = (response.Message == null) ? null : response.Message.Truncate(255);
        if (parameters[3].Value == null) {
            parameters[3].Value = DBNull.Value;
        }
    }

    private void PrepareCommand(IDbCommand command, IBosMonDbConnection connection, IDbTransaction transaction, string commandText, IDbDataParameter[] parameters) {
        if (commandText == null || command == null) {
            throw new BosMonArgumentNullException();
        }

        command.CommandText = commandText;
        // The command is bound to the wrapped inner connection and the transaction. Old parameters
        // are cleared first, and the cast requires the provider's parameter collection to derive
        // from DbParameterCollection.
        command.Connection = connection.InnerConnection;
        command.Transaction = transaction;
        command.Parameters.Clear();
        if (parameters != null) {
            ((DbParameterCollection)command.Parameters).AddRange(parameters);
        }
    }

    private IBosMonDbConnection OpenConnection(IBosMonDBConfiguration dbConfig, bool verify) {
        if (dbConfig == null) {
            throw new BosMonArgumentNullException();
        }

        var connection = dbConfig.GetConnection();
        connection.Open();

        // With verify set, the table is checked and created or upgraded right after opening. The
        // worker passes true only until its first successful open.
        if (verify) {
            DBManager.VerifyTableStructure(connection, tableName, tableColumns, DBManager.VerifyTableMode.CreateUpgrade);
        }

        return connection;
    }

    /// <summary>
    /// Only a null argument throws. Close and Dispose are each tried and their exceptions are
    /// swallowed, so the error paths that call this cannot fail again while cleaning up.
    /// </summary>
    private static void CloseConnection(IBosMonDbConnection connection) {
        if (connection == null) {
            throw new BosMonArgumentNullException();
        }

        try {
            connection.Close();
        }
        catch {
        }

        try {
            connection.Dispose();
        }
        catch {
        }
    }

    /// <summary>
    /// Replays stored rows into their accounts through Update. Each Response is rebuilt from the
    /// status, the Unix timestamp converted to ticks, and the message. A query failure is logged
    /// and not rethrown, so startup continues.
    /// </summary>
    private void LoadResponses(IBosMonDbConnection connection) {
        string commandText =
            StringTable.bhu(1770925303) + tableName + StringTable.bhu(1770925365) + tableName + StringTable.bhu(1770925414);

        try {
            using (var command = connection.CreateCommand()) {
                command.CommandText = commandText;
                command.CommandType = CommandType.Text;

                using (var reader = command.ExecuteReader()) {
                    int ordinalAccountId = reader.GetOrdinal(StringTable.bhu(1770926078));
                    int ordinalTimestamp = reader.GetOrdinal(StringTable.bhu(1770924428));
                    int ordinalStatus = reader.GetOrdinal(StringTable.bhu(1770924303));
                    int ordinalMessage = reader.GetOrdinal(StringTable.bhu(1770924444));

                    IAccessManager manager = AccessManager.GetInstance();
                    ResponseManagementPlugin plugin = ResponseManagementPlugin.GetInstance();

                    while (reader.Read()) {
                        // A row that fails to read or apply is logged and skipped, and the
                        // remaining rows are still processed.
                        try {
                            int accountId = reader.GetInt32(ordinalAccountId);
                            int timestamp = reader.GetInt32(ordinalTimestamp);
                            int status = reader.GetInt32(ordinalStatus);
                            // The as cast turns a DBNull message into null.
                            string message = reader.GetValue(ordinalMessage) as string;

                            IAccountSettings account;
                            // Rows whose account id is not among the access manager's accounts are
                            // skipped silently.
                            if (manager.Accounts.TryGetValue(accountId, out account)) {
                                // The stored status integer is used as an index into the plugin's
                                // Statuses.
                                context.GetAccountManager().GetResponseAccount(account).Update(new Response(plugin.Statuses[status], Misc.ConvertFromUnixTimestamp(timestamp, true).Ticks, message));
                            }
                        }
                        catch (Exception ex) {
                            BosMonLog.WriteException(LogSeverity.Error, StringTable.bhu(1770924841), StringTable.bhu(1770925432), StringTable.bhu(1770925451), ex);
                        }
                    }
                }
            }
        }
        catch (Exception ex) {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.bhu(1770924841), StringTable.bhu(1770925432), ex);
        }
    }

    private void SetState(ResponseDbWriter.WorkerState state) {
        switch (state) {
            case WorkerState.Stopped:
            case WorkerState.ErrorDeinitialize:
                monitoredSource.SourceState = BosMon.Data.SourceState.Unknown;
                break;
            case WorkerState.Connecting:
            case WorkerState.Starting:
                monitoredSource.SourceState = BosMon.Data.SourceState.Initializing;
                break;
            case WorkerState.Resting:
            case WorkerState.SaveDBResponse:
                monitoredSource.SourceState = BosMon.Data.SourceState.Ready;
                break;
        }
    }

    private void StartWorker(bool loadResponses) {
        // Only one worker runs at a time: a start is ignored while workerThread is set. WorkerLoop
        // clears the field when it ends.
        if (workerThread != null) {
            return;
        }

        keepRunning = true;

        // It is a background thread, so it does not keep the process alive at exit.
        workerThread = new Thread(new ParameterizedThreadStart(WorkerLoop)) {
            IsBackground = true
        };

        workerThread.Start(loadResponses);
    }

    private void StopWorker() {
        if (workerThread != null) {

            // Clearing the flag and then setting the event wakes a waiting worker so it leaves its
            // loop. The worker gets five seconds to end before Abort is used.
            keepRunning = false;
            queueSignal.Set();

            if (!workerThread.Join(5000)) {
                // Can't join thread - unable to stop it gracefully, so abort it
                workerThread.Abort();
            }
        }
    }

    private void WorkerLoop(object loadObject) {
        bool loadResponses = (bool)loadObject;
        IBosMonDbConnection connection = null;
        // The configuration is copied once, so every reconnect in this run uses the configuration
        // present at start; a null configuration makes each open throw.
        IBosMonDBConfiguration dbConfig = dbConfiguration;
        bool verify = true;
        ResponseDbWriter.QueuedResponse dequeued;

        // Responses still queued from an earlier run are discarded before this run begins.
        try {
            // Make sure the queue is empty
            while (queue.TryDequeue(out dequeued)) {
            }

            // Monitored source initial value
            BosMon.Instance.Host.GetMonitoredSources().Sources.Add(monitoredSource);

            try {
                // Create a connection and open it (creates database...)
                connection = OpenConnection(dbConfig, verify);
                // Verification runs only until the first successful open. After a failure verify
                // stays true, so the next reconnect checks the table again.
                verify = false;

                if (loadResponses) {
                    // A wait dialog is shown while loading. OnResponse is detached so live
                    // responses are not queued while stored ones are replayed, and the finally
                    // reattaches it even if loading throws.
                    using (WaitDialog.Using(new WaitDialogTask(false, StringTable.bhu(1770925467)), false)) {
                        // Initialize
                        SetState(WorkerState.Starting);
                        // Unsubscribe from response events while the stored responses are loaded
                        context.GetAccountManager().ResponseReceived -= new EventHandler<ResponseEventArgs>(OnResponse);
                        try {
                            LoadResponses(connection);
                        }
                        finally {
                            // Subscribe to response events again
                            context.GetAccountManager().ResponseReceived += new EventHandler<ResponseEventArgs>(OnResponse);
                            // Initialized
                            SetState(WorkerState.Resting);
                        }
                    }
                }
            }
            catch (Exception ex) {
                // A startup failure is logged and shown in an error box but does not end the
                // worker. The connection is left null, so the loop below retries on the next
                // signal.
                SetState(WorkerState.ErrorDeinitialize);
                if (connection != null) {
                    CloseConnection(connection);
                }
                connection = null;

                BosMonLog.WriteLine(LogSeverity.Error, StringTable.bhu(1770925134), StringTable.bhu(1770925490), StringTable.bhu(1770925511) + ex.Message + StringTable.bhu(1770923672) + ex.StackTrace);
                BosMonErrorBox.Show(StringTable.bhu(1770925536) + ex.Message);
            }

            // Tracks whether a connection has been working, so the host protocol message is posted
            // only on the first failed reconnect after a working connection, not on every later
            // failure.
            var isAlreadyConnected = (connection != null);
            while (keepRunning) {
                // The wait blocks until OnResponse or StopWorker sets the event. The flag is
                // checked again after waking because StopWorker also signals.
                queueSignal.WaitOne();
                if (keepRunning == false) {
                    break;
                }

                // Reconnection is only tried when a signal arrives, meaning a new response or a
                // stop.
                if (connection == null) {
                    SetState(WorkerState.Connecting);

                    try {
                        // Reconnect
                        connection = OpenConnection(dbConfig, verify);
                        verify = false;

                        SetState(WorkerState.Resting);
                        isAlreadyConnected = true;
                    }
                    catch (Exception ex) {
                        SetState(WorkerState.ErrorDeinitialize);

                        BosMonLog.WriteLine(LogSeverity.Error, StringTable.bhu(1770925134), StringTable.bhu(1770926618), StringTable.bhu(1770926643) + ex.Message);
                        if (isAlreadyConnected) {
                            // Interupting connection
                            BosMon.Instance.Host.ProtocolMessage(StringTable.bhu(1770926672) + ex.Message);
                        }

                        isAlreadyConnected = false;
                    }
                }

                // Every queued response is drained on each wake-up. While the connection is null,
                // dequeued responses are dropped without saving. After a failed save the
                // connection is closed, so the rest of this drain is dropped too, and the next
                // signal reconnects.
                while (queue.TryDequeue(out dequeued)) {
                    if (connection != null) {
                        try {
                            SetState(WorkerState.SaveDBResponse);
                            SaveResponse(connection, dequeued.account, dequeued.response);
                            SetState(WorkerState.Resting);
                        }
                        catch (Exception ex) {
                            SetState(WorkerState.ErrorDeinitialize);

                            BosMonLog.WriteLine(LogSeverity.Error, StringTable.bhu(1770925134), StringTable.bhu(1770926618), StringTable.bhu(1770926740) + ex.Message);
                            if (connection != null) {
                                CloseConnection(connection);
                                connection = null;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex) {
            // Failures outside the inner handlers end the worker after being logged; the finally
            // still runs.
            BosMonLog.WriteLine(LogSeverity.Error, StringTable.bhu(1770925134), StringTable.bhu(1770926618), StringTable.bhu(1770926775) + ex.Message);
        }
        finally {
            // The source returns to Unknown, any open connection is closed, and clearing
            // workerThread lets StartWorker start a new worker later.
            SetState(WorkerState.Stopped);
            if (connection != null) {
                CloseConnection(connection);
                connection = null;
            }
            // Monitored source deinitialize
            BosMon.Instance.Host.GetMonitoredSources().Sources.Remove(monitoredSource);
            this.workerThread = null;
        }
    }

    private void OnResponse(object sender, ResponseEventArgs e) {
        // This runs on the thread that raises the event. It only enqueues and signals, so database
        // work happens on the worker thread instead.
        this.queue.Enqueue(new ResponseDbWriter.QueuedResponse(e.Response, e.Account));
        this.queueSignal.Set();
    }

    /// <summary>
    /// Each response is inserted in its own transaction and committed right after the single
    /// insert. If ExecuteNonQuery throws, the transaction is disposed uncommitted and the exception
    /// reaches the worker's handler, which closes the connection.
    /// </summary>
    private void SaveResponse(IBosMonDbConnection connection, IResponseAccount account, IResponse response) {
        string commandText = StringTable.bhu(1770926777) + tableName + StringTable.bhu(1770926806);

        using (var transaction = connection.BeginTransaction())
        using (var command = connection.CreateCommand()) {
            var parameters = CreateParameters(command);
            PrepareCommand(command, connection, transaction, commandText, parameters);
            FillParameters(parameters, account, response);
            command.ExecuteNonQuery();
            transaction.Commit();
        }
    }

    #endregion Private Methods
    #region Nested Types

    enum WorkerState {
        Stopped,
        Connecting,
        Starting,
        Resting,
        SaveDBResponse,
        ErrorDeinitialize
    };

    /// <summary>
    /// Pairs a response with its account so both travel together from the event thread to the
    /// worker.
    /// </summary>
    private sealed class QueuedResponse {

        #region Public Constructors

        public QueuedResponse(IResponse response, IResponseAccount account) {
            this.response = response;
            this.account = account;
        }

        #endregion Public Constructors
        #region Fields

        public readonly IResponseAccount account;
        public readonly IResponse response;

        #endregion Fields
    }

    #endregion Nested Types
}
