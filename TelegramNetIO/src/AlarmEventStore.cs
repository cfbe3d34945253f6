/*
 * Stores alarm events as rows in a database table and streams stored telegrams back to a
 * caller-supplied async handler. SendAlarmEvents inserts one row per event: the login names of
 * account participants and the event serialized to JSON. Two SendRecords overloads pick rows
 * either by timestamp or id, or by a row count. Both hand their command to ReadRowsAsync, which
 * parses the Telegram column of each row and awaits the handler. Every public database method
 * opens its own connection and closes it when done. VerifyTableAsync checks or creates the table
 * structure through DBManager.
 */
using AddTelegramDescriptions;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.UserManagement;
using BosMon.Utils;
using BosMon.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TelegramsEvents;

/// <summary>
/// The constructor's connection name is used as the table name in every SQL statement, and
/// VerifyTableAsync passes it as the table to check.
/// </summary>
internal sealed class AlarmEventStore : IAlarmEventSender
{
    #region Private fields

    private readonly string _connectionName;

    private readonly IBosMonDBConfiguration _dbConfiguration;

    private IBosMonDbConnection _connection = null;

    /// <summary>
    /// Column list handed to DBManager.VerifyTableStructure when the driver is not
    /// System.Data.SQLite.
    /// </summary>
    private readonly string[] _columnsNames = new[] { @"UTC", @"DTC", @"Priority", @"RawTelegram", @"Comment", @"Addresses", @"Telegram", @"Addresses" };

    /// <summary>
    /// Column list used instead of _columnsNames when the configured driver is System.Data.SQLite.
    /// </summary>
    private readonly string[] _columnsNamesOldVersion = new[] { @"UTC", @"DTC", @"Priority", @"RawTelegram", @"Comment", @"Addresses", @"Telegram", @"Addresses" };

    private bool _saveIncomingTelegram = false;

    /// <summary>
    /// Shared by every SerializeEvent call, each of which creates a fresh serializer from this
    /// factory.
    /// </summary>
    private readonly IBosMonSerializationWriterFactory _serializationWriterFactory = new BosMonJsonSerializationWriterFactory(true, 0);

    private readonly BosMonJsonDeserializationFactory _deserializationFactory = new BosMonJsonDeserializationFactory();

    #endregion Private fields

    #region Constructors
    public AlarmEventStore(string connectionName, IBosMonDBConfiguration dbConfiguration)
    {
        // Both arguments are required, so a null fails here with BosMonArgumentNullException
        // rather than at the first database access.
        _connectionName = connectionName ?? throw new BosMonArgumentNullException();
        _dbConfiguration = dbConfiguration ?? throw new BosMonArgumentNullException();
    }

    #endregion Constructors

    public IBosMonDBConfiguration GetConfiguration() => _dbConfiguration;

    #region Methods

    /// <summary>
    /// Joins the login names of account participants with commas and skips every other activity
    /// type. For example, accounts x and y plus one non-account activity give "x,y". No accounts at
    /// all gives an empty string.
    /// </summary>
    private static string GetParticipantName(IEnumerable<AlarmEventActivity> participants)
    {
        var result = new StringBuilder();
        foreach (var participant in participants)
        {
            if (!(participant is AccountAlarmActivity accountActivity)) continue;
            // The comma goes only before the second and later names, so the result never starts
            // with a separator.
            if (result.Length > 0) result.Append(',');
            result.Append(((IUserName)accountActivity.GetAccountSettings()).LoginName);
        }
        return result.ToString();
    }

    /// <summary>
    /// Auxiliar method to get the indexes of <see cref="IBosMonTelegramExtension">extensions</see>,
    /// but excluding the indexes in the <paramref name="exclude"/> arguments.
    /// </summary>
    protected static int[] GetUnusedExtIndexes(int[] exclude)
    {
        // Precondition: exclude must not be longer than ExtCount, because a negative capacity
        // makes the List constructor throw.
        var list = new List<int>(TelegramExtensionManager.ExtCount - exclude.Length);
        for (var i = 0; i < TelegramExtensionManager.ExtCount; i++)
        {
            // Example: with ExtCount 5 and exclude {1, 3}, the result is {0, 2, 4}.
            if (Array.IndexOf(exclude, i) >= 0) continue;
            list.Add(i);
        }
        return list.ToArray();
    }

    protected string SerializeEvent(IBosMonSerializable data)
    {
        // Every extension index except the two description slots is serialized, so those
        // descriptions are left out of the stored JSON.
        var extIndexes = new List<int>(GetUnusedExtIndexes(new int[] { AddTelegramDescriptionsPlugin.TelegramDescriptionIndex, AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex }));
        var serializationOptions = new TelegramSerializationOptions(false, true, true, extIndexes);
        var serializer = _serializationWriterFactory.CreateInstance();
        // The root object name comes from the data itself under the same options used for the
        // body.
        return serializer.Serialize(data, data.GetSerializedObjectName(serializationOptions), serializationOptions);
    }

    /// <summary>
    /// Ensures the table structure in the configured database.
    /// </summary>
    public async Task VerifyTableAsync(CancellationToken cancellationToken)
    {
        // The connection belongs to this call and is closed in the finally block even if
        // verification throws.
        var dbConnection = await GetConnectionOpenAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            VerifyTable(dbConnection, _connectionName);
        }
        finally
        {
            CloseConnection(dbConnection);
        }
    }

    private static IDbDataParameter[] CreateParameters(IDbCommand command)
    {
        // One parameter per placeholder of the insert, in its column order: UTC, DTC, Priority,
        // RawTelegram, Addresses, Telegram, TelegramShort.
        var parameters = new IDbDataParameter[7];
        // The INSERT uses positional ? placeholders, so the order of this array, not these names,
        // must match the column order of the statement.
        parameters[0] = command.CreateParameter();
        parameters[0].ParameterName = "UTC";
        parameters[1] = command.CreateParameter();
        parameters[1].ParameterName = "DTC";
        parameters[2] = command.CreateParameter();
        parameters[2].ParameterName = "rev";
        parameters[3] = command.CreateParameter();
        parameters[3].ParameterName = "raw";
        parameters[4] = command.CreateParameter();
        parameters[4].ParameterName = "partic";
        parameters[5] = command.CreateParameter();
        parameters[5].ParameterName = "telegram";
        parameters[6] = command.CreateParameter();
        parameters[6].ParameterName = "short";
        return parameters;
    }

    private static IDbDataParameter[] CreateAlarmParameters(IDbCommand command)
    {
        // First slot is the table filter, second is the time, id threshold or row limit of the
        // SendRecords queries.
        var parameters = new IDbDataParameter[2];
        parameters[0] = command.CreateParameter();
        parameters[0].ParameterName = "rev";
        parameters[1] = command.CreateParameter();
        parameters[1].ParameterName = "rows";
        return parameters;
    }

    private static void SetCommand(IDbCommand command, string sql, IDbDataParameter[] parameters)
    {
        if (sql == null) throw new BosMonArgumentNullException();
        if (command == null) throw new BosMonArgumentNullException();
        command.CommandText = sql;
        // Clearing first keeps parameters from a previous SetCommand off a reused command. The
        // cast below needs Parameters to be a DbParameterCollection, otherwise it throws
        // InvalidCastException.
        command.Parameters.Clear();
        if (parameters != null) ((DbParameterCollection)command.Parameters).AddRange(parameters);
    }

    /// <summary>
    /// Equivalent to calling <code>_dbConfiguration.GetConnection().Open();</code>
    /// but with some basic exception checks.
    /// </summary>
    /// <exception cref="BosMonArgumentNullException"> if <paramref name="dbConfiguration"/> is <c>null</c></exception>
    private static IBosMonDbConnection GetConnectionOpen(IBosMonDBConfiguration dbConfiguration)
    {
        if (dbConfiguration == null) throw new BosMonArgumentNullException();
#pragma warning disable CA2000 // Dispose objects before losing scope
        var connection = dbConfiguration.GetConnection();
#pragma warning restore CA2000 // Dispose objects before losing scope
        // The returned connection is open and owned by the caller, who must close it, for example
        // through CloseConnection.
        connection.Open();
        return connection;
    }

    private async Task<IBosMonDbConnection> GetConnectionOpenAsync(CancellationToken cancellationToken)
    {
        IBosMonDbConnection connection = null;
        try
        {
#pragma warning disable CA2000 // Dispose objects before losing scope
            connection = _dbConfiguration.GetConnection();
#pragma warning restore CA2000 // Dispose objects before losing scope
            // If GetConnection or OpenAsync fails, including through cancellation, the partly
            // created connection is closed and disposed before rethrowing. Callers therefore get
            // either an open connection or an exception.
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (Exception) { connection?.Close(); connection?.Dispose(); throw; }
        return connection;
    }

    private void CloseConnection(IBosMonDbConnection dbConnection)
    {
        // A null connection is tolerated, and Close runs before Dispose.
        dbConnection?.Close();
        dbConnection?.Dispose();
    }

    /// <summary>
    /// Verify table structure.
    /// </summary>
    public void VerifyTable(IBosMonDbConnection connection, string tableName)
    {
        // The driver name decides which column list is verified. Both lists use VerifyOrCreate
        // mode.
        if (_dbConfiguration.Driver.Name == "System.Data.SQLite")
        {
            DBManager.VerifyTableStructure(connection, tableName, _columnsNamesOldVersion, DBManager.VerifyTableMode.VerifyOrCreate);
        }
        else
        {
            DBManager.VerifyTableStructure(connection, tableName, _columnsNames, DBManager.VerifyTableMode.VerifyOrCreate);
        }
    }

    public async Task SendAlarmEvents(long timestamp, IEnumerable<AlarmEventActivity> activities, IBosMonSerializable serializable, CancellationToken cancellationToken)
    {
        var dbConnection = await GetConnectionOpenAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            using (var command = dbConnection.CreateCommand())
            {
                // Comment is written as a literal empty string, leaving seven placeholders that
                // line up with the seven slots of CreateParameters.
                var sql = "INSERT INTO " + _connectionName + "(UTC,DTC,Priority,RawTelegram,Comment,Addresses,Telegram,TelegramShort) "
                    + "VALUES (?, ?, ?, ?,'', ?, ?, ?)";
                var parameters = CreateParameters(command);
                SetCommand(command, sql, parameters);
                // Only the time, participants and telegram get real values. DTC, RawTelegram and
                // TelegramShort stay NULL, and Priority is always 0.
                parameters[0].Value = Misc.ConvertToUnixTimestamp(timestamp, false);
                parameters[1].Value = DBNull.Value;
                parameters[2].Value = 0;
                parameters[3].Value = DBNull.Value;
                parameters[4].Value = GetParticipantName(activities);
                parameters[5].Value = SerializeEvent(serializable);
                parameters[6].Value = DBNull.Value;
                // An insert failure is swallowed, so the event is lost without an error. A failure
                // to open the connection still propagates.
                try { command.ExecuteNonQuery(); }
                catch (Exception) { /* Ignore */ }
            }
        }
        finally
        {
            CloseConnection(dbConnection);
        }
    }

    public async Task SendRecords(string table, long time, ChannelSession mode, SerializableFilterAsync handle, CancellationToken cancellationToken)
    {
        // A zero or negative time means from the beginning and stays 0 instead of being converted
        // to a Unix timestamp.
        time = time <= 0 ? 0 : Misc.ConvertToUnixTimestamp(time, false);
        string sql;
        // The default session mode filters by UTC in time order. Any other mode treats the second
        // parameter as an id threshold and orders by id.
        if (mode == default(ChannelSession))
        {
            sql = "SELECT Id,UTC,Telegram,Comment,Priority FROM " + _connectionName + " WHERE table_name = ? AND UTC >= ? ORDER BY UTC ASC;";
        }
        else
        {
            sql = "SELECT Id,UTC,Telegram,Comment,Priority FROM " + _connectionName + " WHERE table_name = ? AND id > ? ORDER BY id";
        }
        var dbConnection = await GetConnectionOpenAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            using (var command = dbConnection.CreateCommand())
            {
                var parameters = CreateAlarmParameters(command);
                SetCommand(command, sql, parameters);
                // The table filter value is the given name wrapped in % characters.
                parameters[0].Value = $@"%{table}%";
                parameters[1].Value = time;
                await ReadRowsAsync(command, handle, cancellationToken).ConfigureAwait(false);
            }
        }
        finally
        {
            dbConnection.Close();
        }
    }

    public async Task SendRecords(string tableName, int rows, ChannelSession mode, SerializableFilterAsync handle, CancellationToken cancellationToken)
    {
        // Negative row counts are clamped to 0.
        if (rows < 0) rows = 0;
        string sql;
        if (mode == default(ChannelSession))
        {
            sql = "SELECT Id,UTC,Telegram,Comment,Priority FROM " + _connectionName + " WHERE table_name = ? ORDER BY id DESC LIMIT ?";
            // The inner query takes the newest rows by id, and the outer one reorders them
            // ascending. With rows = 3 and ids 1 to 10, the handler sees 8, 9, 10.
            sql = "SELECT * FROM (" + sql + ") ORDER BY id";
        }
        else
        {
            // This mode keeps the descending order, so the same example yields 10, 9, 8.
            sql = "SELECT Id,UTC,Telegram,Comment,Priority FROM " + _connectionName + " WHERE table_name = ? ORDER BY id DESC LIMIT ?";
        }
        var dbConnection = await GetConnectionOpenAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            using (var command = dbConnection.CreateCommand())
            {
                var parameters = CreateAlarmParameters(command);
                SetCommand(command, sql, parameters);
                parameters[0].Value = $@"%{tableName}%";
                parameters[1].Value = rows;
                await ReadRowsAsync(command, handle, cancellationToken).ConfigureAwait(false);
            }
        }
        finally
        {
            dbConnection.Close();
        }
    }

    private static async Task ReadRowsAsync(IDbCommand command, SerializableFilterAsync handle, CancellationToken cancellationToken)
    {
        // The cast to DbCommand is needed because IDbCommand has no async reader. Commands that
        // are not a DbCommand throw InvalidCastException.
        using (var reader = await ((DbCommand)command).ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
        {
            // Ordinals are looked up once per result set. GetOrdinal throws if UTC, Comment,
            // Priority or Telegram is missing.
            var ordinals = new ColumnOrdinals(reader);
            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
            {
                try
                {
                    // A row whose Telegram value does not load is skipped without calling the
                    // handler. A non-string value reaches the loader as null.
                    if (!TelegramJsonLoader.LoadTelegramEntry(reader.GetValue(ordinals.NameOrdinal) as string, null, out TelegramEvent tel)) continue;
                    // Handlers are awaited one at a time, in row order. Any exception from loading
                    // or from the handler, cancellation included, is logged and the loop goes on.
                    // Cancellation seen by ReadAsync ends the loop.
                    await handle(tel, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception e) { BosMonLog.WriteException(LogSeverity.Error, "telegram_LoadAlarms", "TelegramNet", "Fail while handling a received telegram.", e); }
            }
        }
    }

    /// <summary>
    /// Holds column positions in the reader. ReadRowsAsync only ever reads NameOrdinal, which
    /// points at the Telegram column.
    /// </summary>
    internal sealed class ColumnOrdinals
    {
        public readonly int KeyOrdinal;
        public readonly int ValueOrdinal;
        public readonly int StampOrdinal;
        public readonly int NameOrdinal;
        /// <summary>
        /// Takes positions given directly, without consulting a reader.
        /// </summary>
        public ColumnOrdinals(int key, int value, int stamp, int name)
        {
            KeyOrdinal = key;
            ValueOrdinal = value;
            StampOrdinal = stamp;
            NameOrdinal = name;
        }
        public ColumnOrdinals(IDataReader reader)
        {
            // Field names and columns pair up as Key to UTC, Value to Comment, Stamp to Priority
            // and Name to Telegram.
            KeyOrdinal = reader.GetOrdinal("UTC");
            ValueOrdinal = reader.GetOrdinal("Comment");
            StampOrdinal = reader.GetOrdinal("Priority");
            NameOrdinal = reader.GetOrdinal("Telegram");
        }
    }

    #endregion Methods
}
