/*
 * Loads stored telegrams from a SQL database and passes them one at a time to a callback supplied
 * by the caller. Both FetchPagesAsync overloads build a query from looked-up text fragments, the
 * configured host name and an optional telegram-code filter. They then hand the query to
 * ReadTelegramsAsync. ReadTelegramsAsync opens a connection, maps the reader columns once, and
 * adds a description to each telegram before invoking the callback.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using AddTelegramDescriptions;
using BosMon.Data.Telegrams;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Utils;
using TelegramStorage.Cache;

internal sealed class SqlTelegramStore : ICachedMessageLoader
{
    private readonly CacheConfiguration configuration;
    private readonly IBosMonDBConfiguration database;

    public SqlTelegramStore(TelegramMonitor monitor, IBosMonDBConfiguration database)
    {
        // Both dependencies are required, and a null for either throws before any field is set.
        if (monitor == null || database == null)
        {
            throw new BosMonArgumentNullException();
        }

        // Settings are captured once at construction, and the host name is read from them again
        // for each query.
        this.configuration = monitor.GetSettings();
        this.database = database;
    }

    public async Task FetchPagesAsync(int pagerId, int[] telegramCodes, TelegramCache.ORDER order, TelegramCache.GetCallbackAsync callback, CancellationToken cancellationToken)
    {
        // When the concatenation yields a string, it is wrapped in a leading and a trailing
        // fragment; otherwise the filter stays empty and the query does not restrict telegram
        // codes.
        string filter = ArrayEx.Concat(StringTable.Get(1490388636), telegramCodes) is string s1 ? StringTable.Get(1490388570) + s1 + StringTable.Get(1490388667) : string.Empty;

        // A negative pager id is clamped, so -5 is queried as 0.
        if (pagerId < 0)
        {
            pagerId = 0;
        }

        // The descending query wraps the same formatted text with extra text before and after it,
        // while the ascending query uses that text bare.
        string query = order == TelegramCache.ORDER.DESC
            ? StringTable.Get(1490388864) + string.Format(StringTable.Get(1490388546), configuration.GetHostName(), filter, StringTable.Get(1490388726), pagerId) + StringTable.Get(1490388918)
            : string.Format(StringTable.Get(1490388546), configuration.GetHostName(), filter, StringTable.Get(1490388726), pagerId);

        await ReadTelegramsAsync(query, callback, cancellationToken).ConfigureAwait(false);
    }

    public async Task FetchPagesAsync(long fromDateTime, int[] telegramCodes, TelegramCache.ORDER order, TelegramCache.GetCallbackAsync callback, CancellationToken cancellationToken)
    {
        // Same filter as the pager overload, but with a different leading fragment.
        string filter = ArrayEx.Concat(StringTable.Get(1490388636), telegramCodes) is string s1 ? StringTable.Get(1490388628) + s1 + StringTable.Get(1490388667) : string.Empty;

        // A non-positive value becomes 0; any other value is converted by
        // Misc.ConvertToUnixTimestamp before it is placed in the query.
        fromDateTime = fromDateTime <= 0 ? 0 : Misc.ConvertToUnixTimestamp(fromDateTime, false);

        string query = order == TelegramCache.ORDER.DESC
            ? string.Format(StringTable.Get(1490388659), configuration.GetHostName(), StringTable.Get(1490388726), fromDateTime, filter, StringTable.Get(1490388726))
            : string.Format(StringTable.Get(1490388710), configuration.GetHostName(), StringTable.Get(1490388726), fromDateTime, filter, StringTable.Get(1490388726));

        await ReadTelegramsAsync(query, callback, cancellationToken).ConfigureAwait(false);
    }

    public int GetTotalCount()
    {
        return 0;
    }

    private async Task<DbConnection> OpenDbConnectionAsync(CancellationToken cancellationToken)
    {
        // Declared outside the try so the catch can release a connection that was obtained but
        // failed to open.
        IBosMonDbConnection connection = null;

        try
        {
            connection = database.GetConnection();
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);

            // If the connection object is not a DbConnection, the cast throws inside the try, so
            // the connection is still closed and disposed.
            return (DbConnection)(object)connection;
        }
        catch (Exception)
        {
            connection?.Close();
            connection?.Dispose();

            throw;
        }
    }

    private void CloseConnection(DbConnection connection)
    {
        if (connection != null)
        {
            connection.Close();
            connection.Dispose();
        }
    }

    private async Task ReadTelegramsAsync(string query, TelegramCache.GetCallbackAsync callback, CancellationToken cancellationToken)
    {
        DbConnection connection = await OpenDbConnectionAsync(cancellationToken).ConfigureAwait(false);

        try
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = query;
                command.CommandType = CommandType.Text;

                using (DbDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
                {
                    // Column mapping is computed once per result set and reused for every row.
                    RecordMapper mapper = TelegramDataReader.MapColumns(reader);

                    while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                    {
                        ITelegram telegram = TelegramDataReader.ReadTelegram(reader, mapper);

                        // Rows that produce no telegram are skipped without invoking the callback.
                        if (telegram == null)
                        {
                            continue;
                        }

                        AddTelegramDescriptionsPlugin.AddDescription(telegram);

                        // A false result from the callback stops reading early, and the reader and
                        // connection are still disposed.
                        if (!await callback(telegram, cancellationToken).ConfigureAwait(false))
                        {
                            break;
                        }
                    }
                }
            }
        }
        finally
        {
            // Runs whether reading finishes, the callback stops it, or an exception or
            // cancellation interrupts it.
            CloseConnection(connection);
        }
    }
}
