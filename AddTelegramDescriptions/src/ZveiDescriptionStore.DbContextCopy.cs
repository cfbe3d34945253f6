/*
 * Keeps ZVEI descriptions in step with a database table whose name comes through the configuration
 * held in ahr. A load first checks the table against the column list in ahq. It then either merges
 * rows into the existing entries and removes those no longer in the table, or clears and refills.
 * Its success or failure is recorded in ahs. Save writes back only when a configuration is set,
 * the last load succeeded and ku() is true. It sends every entry through one transaction, using a
 * parameter set shared by the delete, update and insert commands.
 */
using BosMon.Data.Descriptions;
using BosMon.DBManagement;
using System;
using System.Data;

internal sealed partial class ZveiDescriptionStore : StoreBase {
    public ZveiDescriptionStore(DbContext context, IBosMonDBConfiguration configuration)
        : base(context) {
        // This is the column specification passed to VerifyTableStructure. Positions 0, 2, 4 and 6
        // are the same lookups that LoadFromDatabase uses as column names for address, short text,
        // long text and location.
        ahq = new string[] {
            StringLookup.eu(-1543434302),
            StringLookup.eu(-1543436984),
            StringLookup.eu(-1543434426),
            StringLookup.eu(-1543434246),
            StringLookup.eu(-1543427528),
            StringLookup.eu(-1543434246),
            StringLookup.eu(-1543434489),
            StringLookup.eu(-1543434246)
        };
        if (configuration == null) {
            throw new BosMon.Exceptions.BosMonArgumentNullException();
        }
        ahr = configuration;
    }
    /// <summary>
    /// This constructor does not assign ahr. While ahr is null, __nc274a90696b1f617a3f6fbec, Reload
    /// and Save return 0 without opening a connection, until SetConfiguration supplies one.
    /// </summary>
    public ZveiDescriptionStore(DbContext context)
        : base(context) {
        ahq = new string[] {
            StringLookup.eu(-1543434302),
            StringLookup.eu(-1543436984),
            StringLookup.eu(-1543434426),
            StringLookup.eu(-1543434246),
            StringLookup.eu(-1543427528),
            StringLookup.eu(-1543434246),
            StringLookup.eu(-1543434489),
            StringLookup.eu(-1543434246)
        };
    }
    public IBosMonDBConfiguration GetConfiguration() {
        return ahr;
    }
    public void SetConfiguration(IBosMonDBConfiguration configuration) {
        ahr = configuration;
    }
    /// <summary>
    /// Nulls out every earlier entry with the loaded address. After all rows are read, the non-null
    /// survivors are exactly the entries whose addresses did not appear in any valid row.
    /// </summary>
    private void ForgetMatching(ZveiDescription[] descriptions, ZveiDescription loaded) {
        if (descriptions == null) {
            return;
        }
        for (int i = 0; i < descriptions.Length; i++) {
            if (descriptions[i] != null && descriptions[i].Address == loaded.Address) {
                descriptions[i] = null;
            }
        }
    }
    private void LoadFromDatabase(IBosMonDbConnection connection, bool merge) {
        ZveiDescription[] previous;
        string table = __n2866f7af927d879f79f14327()
            .wm().abj();
        string query = StringLookup.eu(-1543438303) + table + StringLookup.eu(-1543438116);
        // A merge wraps the whole load between kp() and ko(). The finally block makes ko() follow
        // even when the query or reading fails.
        if (merge) {
            kp();
        }
        try {
            if (merge) {
                previous = ToArray();
            }
            else {
                // Without a merge there is no snapshot to compare against, and ClearDefaults runs
                // before any row is read.
                previous = null;
                ClearDefaults();
            }
            using (IDbCommand command = connection.CreateCommand()) {
                command.CommandText = query;
                command.CommandType = CommandType.Text;
                using (IDataReader reader = command.ExecuteReader()) {
                    int addressColumn = reader.GetOrdinal(StringLookup.eu(-1543434302));
                    int shortColumn = reader.GetOrdinal(StringLookup.eu(-1543434426));
                    int longColumn = reader.GetOrdinal(StringLookup.eu(-1543427528));
                    int locationColumn = reader.GetOrdinal(StringLookup.eu(-1543434489));
                    while (reader.Read()) {
                        // The as casts turn DBNull or non-string values into null. Rows whose
                        // address fails IsAddressValid are skipped entirely.
                        string address = reader.GetValue(addressColumn) as string;
                        string shortDescription = reader.GetValue(shortColumn) as string;
                        string longDescription = reader.GetValue(longColumn) as string;
                        string location = reader.GetValue(locationColumn) as string;
                        if (ZveiDescription.IsAddressValid(address)) {
                            ZveiDescription description = new ZveiDescription(address, shortDescription, longDescription, location);
                            __n55d9aceedaf9a222507f8179(description);
                            if (previous != null) {
                                ForgetMatching(previous, description);
                            }
                        }
                    }
                }
            }
            // For example, if the store held A, B and C before a merge and the table holds A and
            // C, ForgetMatching nulls A and C, so only B is removed here.
            if (previous != null) {
                foreach (ZveiDescription stale in previous) {
                    if (stale != null) {
                        Remove((IDescription)stale);
                    }
                }
            }
            // This is reached only after every row and every stale entry has been handled, and any
            // exception skips it.
            kv(false);
        }
        finally {
            if (merge) {
                ko();
            }
        }
    }
    private IDbDataParameter[] CreateParameters(IDbCommand command) {
        // The index order matches FillParameters: 0 address, 1 short text, 2 long text, 3
        // location, even though the names are assigned out of order.
        IDbDataParameter[] parameters = new IDbDataParameter[4];
        parameters[0] = command.CreateParameter();
        parameters[0].ParameterName = StringLookup.eu(-1543438224);
        parameters[2] = command.CreateParameter();
        parameters[2].ParameterName = StringLookup.eu(-1543437935);
        parameters[1] = command.CreateParameter();
        parameters[1].ParameterName = StringLookup.eu(-1543437890);
        parameters[3] = command.CreateParameter();
        parameters[3].ParameterName = StringLookup.eu(-1543437951);
        return parameters;
    }
    private void FillParameters(IDbDataParameter[] parameters, IDescription description) {
        parameters[0].Value = description.Address;
        parameters[3].Value = description.Location;
        parameters[1].Value = description.ShortDescription;
        parameters[2].Value = description.LongDescription;
    }
    private void PrepareCommand(IDbCommand command, string text, IDbDataParameter[] parameters) {
        command.CommandText = text;
        command.Parameters.Clear();
        foreach (IDbDataParameter parameter in parameters) {
            command.Parameters.Add(parameter);
        }
    }
    private void WriteToDatabase(IBosMonDbConnection connection) {
        string table = __n2866f7af927d879f79f14327().wm().abj();
        string deleteText = StringLookup.eu(-1543437882) + table + StringLookup.eu(-1543437870);
        string updateText = StringLookup.eu(-1543438066) + table + StringLookup.eu(-1543437816);
        string insertText = StringLookup.eu(-1543437682) + table + StringLookup.eu(-1543437439);
        using (IDbTransaction transaction = connection.BeginTransaction()) {
            using (IDbCommand deleteCommand = connection.CreateCommand())
            using (IDbCommand updateCommand = connection.CreateCommand())
            using (IDbCommand insertCommand = connection.CreateCommand()) {
                // One parameter array is added to all three commands, so a single FillParameters
                // call sets the values each of them uses.
                IDbDataParameter[] parameters = CreateParameters(updateCommand);
                PrepareCommand(deleteCommand, deleteText, parameters);
                PrepareCommand(updateCommand, updateText, parameters);
                PrepareCommand(insertCommand, insertText, parameters);
                // Entries from kx() are handed to adz one by one, together with their IsEmpty
                // result. Commit and the following kv(false) are reached only if every call
                // returns without an exception.
                foreach (ZveiDescription description in kx()) {
                    FillParameters(parameters, description);
                    ConnectionHelper.adz(insertCommand, updateCommand, deleteCommand, description.IsEmpty());
                }
            }
            transaction.Commit();
        }
        kv(false);
    }
    private void VerifyTable(IBosMonDbConnection connection) {
        string table = __n2866f7af927d879f79f14327()
            .wm().abj();
        DBManager.VerifyTableStructure(connection, table, ahq, default(DBManager.VerifyTableMode));
    }
    public override int __nc274a90696b1f617a3f6fbec() {
        if (ahr == null) {
            return 0;
        }
        try {
            using (IBosMonDbConnection connection = ConnectionHelper.adw(ahr)) {
                VerifyTable(connection);
                // Merge mode removes only the entries missing from the table, whereas Reload runs
                // ClearDefaults first.
                LoadFromDatabase(connection, true);
            }
        }
        catch (Exception) {
            // A failed load sets ahs to false, which makes Save skip writing until a later load
            // succeeds. The exception is still rethrown.
            ahs = false;
            throw;
        }
        ahs = true;
        return 0;
    }
    public override int Reload() {
        if (ahr == null) {
            return 0;
        }
        try {
            using (IBosMonDbConnection connection = ConnectionHelper.adw(ahr)) {
                VerifyTable(connection);
                LoadFromDatabase(connection, false);
            }
        }
        catch (Exception) {
            ahs = false;
            throw;
        }
        ahs = true;
        return 0;
    }
    public override int Save() {
        if (ahr == null) {
            return 0;
        }
        // Both the last load's result and ku() must allow the write. Otherwise nothing is written,
        // and 0 is returned either way.
        if (ahs && ku()) {
            using (IBosMonDbConnection connection = ConnectionHelper.adw(ahr)) {
                WriteToDatabase(connection);
            }
        }
        return 0;
    }
}
