/*
 * Keeps four kinds of FMS descriptions (BOS, LKZ, OKZ and direction) in step with database tables
 * reached through an IBosMonDBConfiguration. Both sync methods open one connection and check the
 * structure of all four tables. They then pass each table's query, table name, address validator
 * and constructing lambda to the base helper mp. SyncAll passes true as the replace flag and
 * SyncAllDeferred passes false. Each sync records its outcome in lastRunSucceeded, and
 * SaveIfModified reads that flag before it writes the BOS, LKZ and OKZ tables. Without a
 * configuration, all three public operations return 0 and touch no database.
 */
using System;
using System.Data;
using System.Linq;
using BosMon.Data.Descriptions;
using BosMon.DBManagement;

internal sealed class FmsDescriptionStore : StoreBase
{
    /// <summary>
    /// Both constructors build these four arrays the same way, and VerifyTables passes one array
    /// per table to VerifyTableStructure. The BOS and LKZ arrays hold identical entries, while the
    /// OKZ and direction arrays differ from them only in the second entry.
    /// </summary>
    private readonly string[] BosColumnNames;
    private readonly string[] LkzColumnNames;
    private readonly string[] OkzColumnNames;
    private readonly string[] DirectionColumnNames;
    /// <summary>
    /// This field is null after the one-argument constructor, and again after
    /// SetConfiguration(null); every public sync or save checks it first and returns 0 when it is
    /// null.
    /// </summary>
    private IBosMonDBConfiguration configuration;
    /// <summary>
    /// This flag starts false, so calling SaveIfModified before any sync has succeeded takes the
    /// failed-run branch.
    /// </summary>
    private bool lastRunSucceeded;

    /// <summary>
    /// This constructor throws on a null configuration, whereas SetConfiguration accepts null.
    /// </summary>
    public FmsDescriptionStore(Settings settings, IBosMonDBConfiguration databaseConfiguration)
        : base(settings)
    {
        BosColumnNames = new string[]{StringTable.lb(-453253563),StringTable.lb(-453253148),StringTable.lb(-453258986),StringTable.lb(-453253182),StringTable.lb(-453253230),StringTable.lb(-453253182)};
        LkzColumnNames = new string[]{StringTable.lb(-453253563),StringTable.lb(-453253148),StringTable.lb(-453258986),StringTable.lb(-453253182),StringTable.lb(-453253230),StringTable.lb(-453253182)};
        OkzColumnNames = new string[]{StringTable.lb(-453253563),StringTable.lb(-453253167),StringTable.lb(-453258986),StringTable.lb(-453253182),StringTable.lb(-453253230),StringTable.lb(-453253182)};
        DirectionColumnNames = new string[]{StringTable.lb(-453253563),StringTable.lb(-453253338),StringTable.lb(-453258986),StringTable.lb(-453253182),StringTable.lb(-453253230),StringTable.lb(-453253182)};
        this.configuration = databaseConfiguration ?? throw new BosMon.Exceptions.BosMonArgumentNullException();
    }

    public FmsDescriptionStore(Settings settings)
        : base(settings)
    {
        BosColumnNames = new string[]{StringTable.lb(-453253563),StringTable.lb(-453253148),StringTable.lb(-453258986),StringTable.lb(-453253182),StringTable.lb(-453253230),StringTable.lb(-453253182)};
        LkzColumnNames = new string[]{StringTable.lb(-453253563),StringTable.lb(-453253148),StringTable.lb(-453258986),StringTable.lb(-453253182),StringTable.lb(-453253230),StringTable.lb(-453253182)};
        OkzColumnNames = new string[]{StringTable.lb(-453253563),StringTable.lb(-453253167),StringTable.lb(-453258986),StringTable.lb(-453253182),StringTable.lb(-453253230),StringTable.lb(-453253182)};
        DirectionColumnNames = new string[]{StringTable.lb(-453253563),StringTable.lb(-453253338),StringTable.lb(-453258986),StringTable.lb(-453253182),StringTable.lb(-453253230),StringTable.lb(-453253182)};
    }

    public IBosMonDBConfiguration GetConfiguration()
    {
        return configuration;
    }

    /// <summary>
    /// Passing null here puts the store into the state where sync and save calls return 0 without
    /// opening a connection.
    /// </summary>
    public void SetConfiguration(IBosMonDBConfiguration databaseConfiguration)
    {
        this.configuration = databaseConfiguration;
    }

    private void SyncBosDescriptions(IBosMonDbConnection connection, bool replace)
    {
        // The replace flag from the caller is passed through unchanged, and the last argument is
        // true, as in the LKZ and OKZ syncs.
        mp<FmsBosDescription>(connection,
            __n099cb927bb73bef8cef91f73(),
            bej().im().bkg(),
            FmsBosDescription.IsAddressValid,
            (string address, string shortText, string longText) => new FmsBosDescription(address, shortText, longText),
            replace,
            true);
    }

    private void SyncLkzDescriptions(IBosMonDbConnection connection, bool replace)
    {
        mp<FmsLkzDescription>(connection,
            __n4c461ec30c85996e1e35e94a(),
            bej().im().bkh(),
            FmsLkzDescription.IsAddressValid,
            (string address, string shortText, string longText) => new FmsLkzDescription(address, shortText, longText),
            replace,
            true);
    }

    private void SyncOkzDescriptions(IBosMonDbConnection connection, bool replace)
    {
        mp<FmsOkzDescription>(connection,
            __nb3ff3ae285c9747eb1c6c61c(),
            bej().im().bki(),
            FmsOkzDescription.IsAddressValid,
            (string address, string shortText, string longText) => new FmsOkzDescription(address, shortText, longText),
            replace,
            true);
    }

    private void SyncDirectionDescriptions(IBosMonDbConnection connection, bool replace)
    {
        // Unlike the other three sync methods, this call passes false as its last argument.
        mp<FmsDirectionDescription>(connection,
            __n4d3f1dea61d31ed14a428c55(),
            bej().im().bkj(),
            FmsDirectionDescription.IsAddressValid,
            (string address, string shortText, string longText) => new FmsDirectionDescription(address, shortText, longText),
            replace,
            false);
    }

    private IDbDataParameter[] CreateParameters(IDbCommand command)
    {
        // The parameters are created in a fixed order, and FillParameters relies on that order,
        // filling index 0 with the address, 1 with the short text and 2 with the long text.
        IDbDataParameter[] parameters = new IDbDataParameter[3];
        parameters[0] = command.CreateParameter();
        parameters[0].ParameterName = StringTable.lb(-453253321);
        parameters[1] = command.CreateParameter();
        parameters[1].ParameterName = StringTable.lb(-453253370);
        parameters[2] = command.CreateParameter();
        parameters[2].ParameterName = StringTable.lb(-453253266);
        return parameters;
    }

    private void FillParameters(IDbDataParameter[] parameters, IDescription description)
    {
        // Values are assigned by index, so this must stay aligned with the parameter order built
        // in CreateParameters.
        parameters[0].Value = description.Address;
        parameters[1].Value = description.ShortDescription;
        parameters[2].Value = description.LongDescription;
    }

    private void SaveDescriptions<T>(IBosMonDbConnection connection, DescriptionQuery<T> table, string tableName)
        where T : class, IDescription
    {
        // Each statement is built by wrapping the table name between two fixed text fragments, so
        // the same three statements serve every description type.
        string insertStatement = StringTable.lb(-453253263) + tableName + StringTable.lb(-453253307);
        string updateStatement = StringTable.lb(-453252935) + tableName + StringTable.lb(-453252984);
        string deleteStatement = StringTable.lb(-453253063) + tableName + StringTable.lb(-453253107);
        table.aqt(batch =>
        {
            // For each batch that aqt supplies, the Value of every entry is handed to tn, together
            // with the three statements, an IsEmpty predicate and the two parameter delegates.
            DbHelper.tn<T>(connection, deleteStatement, updateStatement, insertStatement, batch.Select(entry => entry.Value), description => description.IsEmpty(), CreateParameters, (parameters, description) => FillParameters(parameters, description));
        });
    }

    private void SaveBosDescriptions(IBosMonDbConnection connection)
    {
        SaveDescriptions<FmsBosDescription>(connection, __n099cb927bb73bef8cef91f73(), bej().im().bkg());
    }

    private void SaveOkzDescriptions(IBosMonDbConnection connection)
    {
        SaveDescriptions<FmsOkzDescription>(connection, __nb3ff3ae285c9747eb1c6c61c(), bej().im().bki());
    }

    private void SaveLkzDescriptions(IBosMonDbConnection connection)
    {
        SaveDescriptions<FmsLkzDescription>(connection, __n4c461ec30c85996e1e35e94a(), bej().im().bkh());
    }

    /// <summary>
    /// Both sync methods call this before reading any descriptions, so a structure problem in any
    /// of the four tables is met before any data is synced.
    /// </summary>
    private void VerifyTables(IBosMonDbConnection connection)
    {
        BosMon.DBManagement.DBManager.VerifyTableStructure(connection, bej().im().bkg(), BosColumnNames, BosMon.DBManagement.DBManager.VerifyTableMode.All);
        BosMon.DBManagement.DBManager.VerifyTableStructure(connection, bej().im().bkh(), LkzColumnNames, BosMon.DBManagement.DBManager.VerifyTableMode.All);
        BosMon.DBManagement.DBManager.VerifyTableStructure(connection, bej().im().bki(), OkzColumnNames, BosMon.DBManagement.DBManager.VerifyTableMode.All);
        BosMon.DBManagement.DBManager.VerifyTableStructure(connection, bej().im().bkj(), DirectionColumnNames, BosMon.DBManagement.DBManager.VerifyTableMode.All);
    }

    /// <summary>
    /// All four syncs share one connection and run in the order direction, BOS, LKZ, OKZ. Any
    /// exception marks the run as failed and is rethrown unchanged. A successful run returns 0.
    /// </summary>
    public override int SyncAll()
    {
        if (configuration == null)
        {
            return 0;
        }
        try
        {
            var connection = DbHelper.tq(configuration);
            try
            {
                VerifyTables(connection);
                SyncDirectionDescriptions(connection, true);
                SyncBosDescriptions(connection, true);
                SyncLkzDescriptions(connection, true);
                SyncOkzDescriptions(connection, true);
            }
            finally
            {
                // The null-conditional call covers a connection that came back null; disposal
                // happens in finally, before the catch block records the failure.
                connection?.Dispose();
            }
        }
        catch (Exception)
        {
            // Recording the failure makes a later SaveIfModified either throw or skip saving,
            // instead of writing tables that were not synced.
            lastRunSucceeded = false;
            throw;
        }
        lastRunSucceeded = true;
        return 0;
    }

    /// <summary>
    /// This is the same sequence as SyncAll, except that every table is synced with replace set to
    /// false.
    /// </summary>
    public override int SyncAllDeferred()
    {
        if (configuration == null)
        {
            return 0;
        }
        try
        {
            var connection = DbHelper.tq(configuration);
            try
            {
                VerifyTables(connection);
                SyncDirectionDescriptions(connection, false);
                SyncBosDescriptions(connection, false);
                SyncLkzDescriptions(connection, false);
                SyncOkzDescriptions(connection, false);
            }
            finally
            {
                connection?.Dispose();
            }
        }
        catch (Exception)
        {
            lastRunSucceeded = false;
            throw;
        }
        lastRunSucceeded = true;
        return 0;
    }

    public override int SaveIfModified()
    {
        if (configuration == null)
        {
            return 0;
        }
        // When no sync has succeeded, nothing is saved. If aqp is true for any of the BOS, LKZ or
        // OKZ queries, an exception built by tp is thrown; otherwise the method returns 0.
        if (!lastRunSucceeded)
        {
            if (__n099cb927bb73bef8cef91f73().aqp() ||
                __n4c461ec30c85996e1e35e94a().aqp() ||
                __nb3ff3ae285c9747eb1c6c61c().aqp())
            {
                throw DbHelper.tp(StringTable.lb(-453262542));
            }
            return 0;
        }
        // Only the BOS, LKZ and OKZ queries are checked, so direction descriptions are read during
        // sync but never written here. For example, if only the LKZ query is Modified, one
        // connection is still opened and all three save methods run.
        if (__n099cb927bb73bef8cef91f73().Modified ||
            __n4c461ec30c85996e1e35e94a().Modified ||
            __nb3ff3ae285c9747eb1c6c61c().Modified)
        {
            // The using block disposes the connection even if a save throws, and saving leaves
            // lastRunSucceeded unchanged.
            using (var connection = DbHelper.tq(configuration))
            {
                SaveBosDescriptions(connection);
                SaveLkzDescriptions(connection);
                SaveOkzDescriptions(connection);
            }
        }
        return 0;
    }
}
