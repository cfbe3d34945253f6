/*
 * Keeps vehicle descriptions, and the FMS and TETRA ISSI descriptions attached to them, in step
 * with three database tables whose names come from the owning controller's settings. LoadAll
 * checks the table structures, reads vehicles, then FMS rows, then TETRA rows, and finally raises
 * change notices. ReloadAll first writes pending changes and then reads everything back in merge
 * mode. SaveChanges writes only after a load has succeeded. The shared fileIds map links each
 * vehicle key to its database row id; vehicles are therefore always saved and loaded before FMS
 * and TETRA rows, which use that map. Without a database configuration, the load, reload and save
 * methods all return 0 without touching any table.
 */
using BosMon.Log;
using BosMon.DBManagement;
using System;
using System.Collections.Generic;
using System.Text;
using BosMon;
using BosMon.Utils;
using System.Data;
using System.Linq;
using BosMon.Exceptions;
using BosMon.Data.Descriptions;

/// <summary>
/// Diese Klasse wird dazu verwendet, Bezeichnungen über Datenbanktabellen hinzuzufügen.
/// </summary>
internal sealed partial class VehicleStore : DescriptionContext
{
    #region Private Felder

    /// <summary>
    /// Owning controller; its GetSettings call supplies the three table names used in every query
    /// and statement.
    /// </summary>
    public readonly AddTelegramDescriptionsController Context;
    /// <summary>
    /// Stays null when the one-argument constructor is used and SetConfiguration is never called,
    /// which turns LoadAll, ReloadAll and SaveChanges into no-ops.
    /// </summary>
    private IBosMonDBConfiguration dbConfig;
    /// <summary>
    /// Set by VerifyTables from the vehicle table's result only and exposed through
    /// IsStructureVerified.
    /// </summary>
    private bool checkedTables = false;
    /// <summary>
    /// Becomes true only when LoadAll or ReloadAll finishes without an exception and is cleared on
    /// any failure; SaveChanges writes nothing while it is false.
    /// </summary>
    private bool loadedData = false;

    /// <summary>
    /// Holds 28 entries. The whole array goes to VerifyTableStructure, while only
    /// DbHelper.EvenIndexed(VehicleColumns) goes to QueryRows. The entries at odd positions repeat
    /// a small set of resource ids. ReadVehicle reads the column given by entry 0 as the row id.
    /// </summary>
    public readonly string[] VehicleColumns = new string[] {
        ResourceStrings.GetString(401558388), ResourceStrings.GetString(401552929),
        ResourceStrings.GetString(401559287), ResourceStrings.GetString(401559269),
        ResourceStrings.GetString(401559185), ResourceStrings.GetString(401559269),
        ResourceStrings.GetString(401558618), ResourceStrings.GetString(401553115),
        ResourceStrings.GetString(401558750), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401553000), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401558321), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401552925), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401552945), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401569349), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401558559), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401552908), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401564444), ResourceStrings.GetString(401558626)
    };

    /// <summary>
    /// Eight entries in the same paired layout, checked against the FMS table and passed through
    /// EvenIndexed when the FMS rows are read.
    /// </summary>
    private string[] fmsColumns = new string[] {
        ResourceStrings.GetString(401559287), ResourceStrings.GetString(401559269),
        ResourceStrings.GetString(401559185), ResourceStrings.GetString(401559269),
        ResourceStrings.GetString(401558618), ResourceStrings.GetString(401558564),
        ResourceStrings.GetString(401553148), ResourceStrings.GetString(401558315)
    };

    /// <summary>
    /// Sixteen entries in the same paired layout, used for the TETRA ISSI table.
    /// </summary>
    private string[] tetraColumns = new string[] {
        ResourceStrings.GetString(401559287), ResourceStrings.GetString(401559269),
        ResourceStrings.GetString(401559185), ResourceStrings.GetString(401559269),
        ResourceStrings.GetString(401558618), ResourceStrings.GetString(401558564),
        ResourceStrings.GetString(401568039), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401558750), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401569349), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401558559), ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401553148), ResourceStrings.GetString(401558315)
    };

    /// <summary>
    /// Maps a vehicle key to its row id. LoadVehicleData clears it and ReadVehicle refills it; the
    /// SyncRecords callback adds saved rows and removeFromVehicleFids drops entries. The vehicle
    /// and TETRA parameter builders, AddSingleTetra and LinkDescriptions all read it.
    /// </summary>
    private IDictionary<uint, uint> fileIds = new Dictionary<uint, uint>();
    /// <summary>
    /// Keys of TETRA pairs reported back by SyncRecords through addTetraInner; addTetraCheck tests
    /// membership and the removal lambda in SaveTetraData drops keys.
    /// </summary>
    private HashSet<uint> tetraIds = new HashSet<uint>();

    #endregion

    #region Konstruktoren

    /// <summary>
    /// Erstellt eine neue Instanz der <see cref="VehicleStore"/>-Klasse.
    /// </summary>
    /// <param name="this">Die <see cref="AddTelegramDescriptionsController"/>-Instanz, die diese Instanz besitzt.</param>
    /// <param name="config">Die Konfiguration für die Datenbank.</param>
    public VehicleStore(AddTelegramDescriptionsController @this, IBosMonDBConfiguration config) : base(@this) {
        // The owner is checked first, so a null owner throws before config is examined.
        if (@this == null)
            throw new BosMonArgumentNullException();
        Context = @this;
        // This constructor requires a configuration, unlike the one-argument form. Context has
        // already been assigned when this throws.
        if (config == null)
            throw new BosMonArgumentNullException();
        SetConfiguration(config);
    }

    /// <summary>
    /// Erstellt eine neue Instanz der <see cref="VehicleStore"/>-Klasse.
    /// </summary>
    /// <param name="this">Die <see cref="AddTelegramDescriptionsController"/>-Instanz, die diese Instanz besitzt.</param>
    public VehicleStore(AddTelegramDescriptionsController @this) : base(@this) {
        // dbConfig stays null here until SetConfiguration is called.
        this.Context = @this ?? throw new BosMonArgumentNullException();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Ruft die Konfiguration der Datenbank ab.
    /// </summary>
    public IBosMonDBConfiguration GetConfiguration()
    {
        return dbConfig;
    }

    /// <summary>
    /// Setzt die Konfiguration auf ein anderen Kontext.
    /// </summary>
    /// <param name="configuration">Der neue Kontext.</param>
    public void SetConfiguration(IBosMonDBConfiguration configuration)
    {
        // Neither loadedData nor checkedTables is reset here, so both still reflect whatever was
        // loaded with the previous configuration.
        dbConfig = configuration;
    }

    /// <summary>
    /// Ruft einen Wert ab, der angibt, ob die Datenbanktabellen geprüft wurden.
    /// </summary>
    public bool IsStructureVerified()
    {
        return checkedTables;
    }

    #endregion

    #region Methoden

    private void SetTablesChecked(bool value)
    {
        this.checkedTables = value;
    }

    private IDbDataParameter[] CreateVehicleCommandParts(IDbCommand command)
    {
        // CreateVehicleParameter fills these thirteen slots by index, so the position of each name
        // here decides which value is sent under it.
        IDbDataParameter[] @params = new IDbDataParameter[13];

        @params[0] = command.CreateParameter();
        @params[0].ParameterName = ResourceStrings.GetString(401558508);

        @params[1] = command.CreateParameter();
        @params[1].ParameterName = ResourceStrings.GetString(401558863);

        @params[2] = command.CreateParameter();
        @params[2].ParameterName = ResourceStrings.GetString(401559219);

        @params[3] = command.CreateParameter();
        @params[3].ParameterName = ResourceStrings.GetString(401559200);

        @params[4] = command.CreateParameter();
        @params[4].ParameterName = ResourceStrings.GetString(401558789);

        @params[5] = command.CreateParameter();
        @params[5].ParameterName = ResourceStrings.GetString(401558892);

        @params[6] = command.CreateParameter();
        @params[6].ParameterName = ResourceStrings.GetString(401558908);

        @params[7] = command.CreateParameter();
        @params[7].ParameterName = ResourceStrings.GetString(401553132);

        @params[8] = command.CreateParameter();
        @params[8].ParameterName = ResourceStrings.GetString(401553040);

        @params[9] = command.CreateParameter();
        @params[9].ParameterName = ResourceStrings.GetString(401553056);

        @params[10] = command.CreateParameter();
        @params[10].ParameterName = ResourceStrings.GetString(401553037);

        @params[11] = command.CreateParameter();
        @params[11].ParameterName = ResourceStrings.GetString(401553234);

        @params[12] = command.CreateParameter();
        @params[12].ParameterName = ResourceStrings.GetString(401553084);

        return @params;
    }

    /// <summary>
    /// CreateTetraParameter fills these eight slots by index; slot 4 receives the owning vehicle's
    /// row id.
    /// </summary>
    private IDbDataParameter[] CreateTetraCommandParts(IDbCommand command)
    {
        IDbDataParameter[] @params = new IDbDataParameter[8];

        @params[0] = command.CreateParameter();
        @params[0].ParameterName = ResourceStrings.GetString(401558863);

        @params[1] = command.CreateParameter();
        @params[1].ParameterName = ResourceStrings.GetString(401559219);

        @params[2] = command.CreateParameter();
        @params[2].ParameterName = ResourceStrings.GetString(401559200);

        @params[3] = command.CreateParameter();
        @params[3].ParameterName = ResourceStrings.GetString(401553265);

        @params[4] = command.CreateParameter();
        @params[4].ParameterName = ResourceStrings.GetString(401553222);

        @params[5] = command.CreateParameter();
        @params[5].ParameterName = ResourceStrings.GetString(401558789);

        @params[6] = command.CreateParameter();
        @params[6].ParameterName = ResourceStrings.GetString(401558892);

        @params[7] = command.CreateParameter();
        @params[7].ParameterName = ResourceStrings.GetString(401558908);

        return @params;
    }

    private void CreateTetraParameter(IDbDataParameter[] parameters, KeyValuePair<uint, TetraIssiDescription> kvp)
    {
        TetraIssiDescription tetraIssiDescription = kvp.Value;
        // Parent can be null, for an ISSI that is not attached to any vehicle; the branch below
        // then leaves slot 4 null.
        VehicleDescription vehicleDescription = tetraIssiDescription.Parent;

        DateTime x = DateTime.UtcNow;
        // The same value goes into slots 1 and 2, so both timestamps of a row agree.
        long now = Misc.ConvertToUnixTimestamp(x.Ticks, true);

        parameters[0].Value = tetraIssiDescription.Address;
        parameters[3].Value = tetraIssiDescription.Opta;
        parameters[7].Value = tetraIssiDescription.Location;
        parameters[5].Value = tetraIssiDescription.ShortDescription;
        parameters[6].Value = tetraIssiDescription.LongDescription;
        parameters[1].Value = now;
        parameters[2].Value = now;

        // Slot 4 gets a row id only when there is a parent and fileIds already knows its key. For
        // example, a parent whose key maps to row 17 yields 17, while a parent saved for the first
        // time in this run yields null.
        if (!(vehicleDescription == null)) {
            uint fileId;
            if (fileIds.TryGetValue(GetKey(vehicleDescription), out fileId)) {
                parameters[4].Value = fileId;
                return;
            }
        }
        parameters[4].Value = null;
    }

    private void CreateVehicleParameter(IDbDataParameter[] parameters, KeyValuePair<uint, VehicleDescription> kvp)
    {
        DateTime x = DateTime.UtcNow;
        long now = Misc.ConvertToUnixTimestamp(x.Ticks, true);

        // fileIds has an entry only for vehicles that were read from or already written to the
        // table; for any other vehicle, slot 0 is null.
        if (fileIds.TryGetValue(kvp.Key, out uint fileId))
        {
            BosMonLog.WriteLine(LogSeverity.DEBUG, ResourceStrings.GetString(401553253), ResourceStrings.GetString(401553263), String.Format(ResourceStrings.GetString(401553165), fileId));
            parameters[0].Value = fileId;
        }
        else
        {
            BosMonLog.WriteLine(LogSeverity.DEBUG, ResourceStrings.GetString(401553253), ResourceStrings.GetString(401553263), ResourceStrings.GetString(401553208));
            parameters[0].Value = null;
        }

        // Slots 2 and 3 both receive the same timestamp; the remaining slots follow the order of
        // the names created in CreateVehicleCommandParts.
        parameters[1].Value = kvp.Value.Address;
        parameters[2].Value = now;
        parameters[3].Value = now;

        parameters[6].Value = kvp.Value.Location;
        parameters[7].Value = kvp.Value.Site;
        parameters[4].Value = kvp.Value.ShortDescription;
        parameters[5].Value = kvp.Value.LongDescription;

        parameters[8].Value = kvp.Value.VehicleType;
        // Occupancy is stored as its integer form through ToInteger.
        parameters[10].Value = kvp.Value.Occupancy.ToInteger();
        parameters[9].Value = kvp.Value.ExternalId;
        parameters[11].Value = kvp.Value.Icon;
        // The tag ids are joined into one string; ReadVehicle reads the same column back by
        // splitting it at ',' with ArrayEx.ExplodeInt.
        parameters[12].Value = ArrayEx.Concat(ResourceStrings.GetString(401563007), kvp.Value.TagIds);
    }

    private void CreateFmsParameter(IDbDataParameter[] parameters, FmsFzgDescription fmsFzg)
    {
        DateTime x = DateTime.UtcNow;
        // Slots 1 and 2 receive this single converted value.
        long ticks = Misc.ConvertToUnixTimestamp(x.Ticks, true);

        parameters[0].Value = fmsFzg.Address;
        parameters[1].Value = ticks;
        parameters[2].Value = ticks;

        // The parent's key is stored, or null when the FMS description has no parent vehicle.
        if (fmsFzg.Parent != null)
            parameters[3].Value = GetKey(fmsFzg.Parent);
        else
            parameters[3].Value = null;
    }

    #endregion

    #region Schnittstellenimplementierungen

    /// <inheritdoc />
    public override int ReloadAll()
    {
        // Without a configuration nothing is saved or loaded, and 0 is returned.
        if (GetConfiguration() == null)
            return 0;
        try {
            using (IBosMonDbConnection connection = DbHelper.OpenConnection(GetConfiguration()))
            {
                // GetItems is called before VerifyTables here, while LoadAll goes
                // straight to VerifyTables.
                GetItems();

                VerifyTables(connection);
                // Vehicles are saved first so that the row ids of newly inserted vehicles reach
                // fileIds before SaveTetraData builds parameters from that map.
                SaveVehicleData(connection);
                SaveFmsVehicleData(connection);
                SaveTetraData(connection);
                // Vehicles are loaded first because LoadVehicleData rebuilds fileIds and the item
                // set that AddFmsVehicle and AddSingleTetra look up.
                LoadVehicleData(connection, true);
                LoadFmsVehicleData(connection, true);
                LoadTetraData(connection, true);

                // Runs only after all three tables are read, so that fileIds is complete for every
                // vehicle.
                LinkDescriptions();
            }

            // loadedData is set only after the connection is disposed without error; any exception
            // clears it and is rethrown, so SaveChanges will not save after a failed load.
            loadedData = true;
            return 0;
        } catch (Exception ) {
            // The exception is rethrown without being logged here, unlike in LoadAll.
            loadedData = false;
            throw;
        }
    }

    /// <inheritdoc />
    public override int LoadAll()
    {
        if (GetConfiguration() == null)
            return 0;
        try {
            using (IBosMonDbConnection connection = DbHelper.OpenConnection(GetConfiguration()))
            {
                // Reads with merge set to false; nothing is saved first, so pending in-memory
                // changes are not written before the read.
                VerifyTables(connection);
                LoadVehicleData(connection, false);
                LoadFmsVehicleData(connection, false);
                LoadTetraData(connection, false);

                LinkDescriptions();
            }

            loadedData = true;
            return 0;
        } catch (Exception e) {
            // The failure is logged, loadedData is cleared, and the original exception is
            // rethrown.
            BosMonLog.WriteException(LogSeverity.ERROR, ResourceStrings.GetString(401568959), ResourceStrings.GetString(401558339), e);
            loadedData = false;
            throw;
        }
    }

    /// <inheritdoc />
    public override int SaveChanges()
    {
        if (GetConfiguration() == null)
            return 0;
        // Both flags must be true; otherwise no connection is opened and nothing is written.
        if (loadedData && Modified) {
            using (IBosMonDbConnection connection = DbHelper.OpenConnection(GetConfiguration()))
            {
                // The same order as in ReloadAll: vehicle row ids must be in fileIds before TETRA
                // parameters are built.
                SaveVehicleData(connection);
                SaveFmsVehicleData(connection);
                SaveTetraData(connection);
            }
        }

        // Returns 0 in every path; database failures reach the caller as exceptions.
        return 0;
    }

    #endregion

    #region Private Methoden

    private void LinkDescriptions()
    {
        // Only empty vehicles that still have a row id get a Modify notification; non-empty
        // vehicles are skipped by the continue.
        foreach (KeyValuePair<uint, VehicleDescription> kvp in GetItems())
        {
            if (!kvp.Value.IsEmpty())
                continue;

            if (fileIds.ContainsKey(kvp.Key))
                NotifyModified(kvp.Value, new AddTelegramDescriptions.DescriptionsModifiedEventArgs(AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Modify));
        }
    }

    /// <summary>
    /// Prüft, ob die erforderlichen Datenbanktabellen existieren und ob sie die richtige Struktur haben.
    /// </summary>
    private void VerifyTables(IBosMonDbConnection connection)
    {
        // Only bit 2 of the result counts. For example, a result of 3 gives 3 & 2 = 2, so the
        // tables count as checked, while a result of 1 gives 0.
        DBManager.VERIFY_TABLE_STRUCTURE_RESULT result = DBManager.VerifyTableStructure(connection, Context.GetSettings().GetVehicleTableName(), VehicleColumns, DBManager.VerifyTableMode.CheckVarCharSize | DBManager.VerifyTableMode.CheckNotNullConstraint);
        SetTablesChecked(((int)result & 2) == 2);

        // The results for the FMS and TETRA tables are not stored, so IsStructureVerified reflects
        // the vehicle table alone.
        DBManager.VerifyTableStructure(connection, Context.GetSettings().GetFmsFzgTableName(), fmsColumns, DBManager.VerifyTableMode.CheckVarCharSize | DBManager.VerifyTableMode.CheckNotNullConstraint);

        DBManager.VerifyTableStructure(connection, Context.GetSettings().GetTetraIssiTableName(), tetraColumns, DBManager.VerifyTableMode.CheckVarCharSize | DBManager.VerifyTableMode.CheckNotNullConstraint);
    }

    private void SaveVehicleData(IBosMonDbConnection connection)
    {
        // This snapshot only serves the empty test; SyncRecords receives a fresh ModifiedPairs()
        // sequence.
        KeyValuePair<uint, VehicleDescription>[] modifiedDescriptions = ModifiedPairs().ToArray();
        if (modifiedDescriptions == null || modifiedDescriptions.Length == 0)
            return;

        string tableName = Context.GetSettings().GetVehicleTableName();
        // Each statement is built from a resource prefix, the configured table name and a resource
        // suffix; the prefixes are shared by all three tables and only the suffixes differ.
        string findStatement = ResourceStrings.GetString(401558845) + tableName + ResourceStrings.GetString(401553367);
        string updateStatement = ResourceStrings.GetString(401559029) + tableName + ResourceStrings.GetString(401553353);
        string insertStatement = ResourceStrings.GetString(401559157) + tableName + ResourceStrings.GetString(401551401);

        // SyncRecords receives the emptiness test, removeFromSaveDictionary, a callback that
        // records a row's key, removeFromVehicleFids, and the two parameter builders.
        DbHelper.SyncRecords<KeyValuePair<uint, VehicleDescription>>(connection, tableName, insertStatement, updateStatement, findStatement, ModifiedPairs(), (kvp) => kvp.Value.IsEmpty(), removeFromSaveDictionary, (key, kvp) =>
        {
            // The key reported for a row becomes the vehicle's row id, which later vehicle and
            // TETRA parameters read from fileIds.
            fileIds[kvp.Key] = key;
        }, removeFromVehicleFids, CreateVehicleCommandParts, CreateVehicleParameter);

        // This is reached only if SyncRecords returns normally; after an exception the flag stays
        // set, so the changes are still pending on the next save.
        Modified = false;
    }

    /// <summary>
    /// Speichert die geänderten FMS-Fahrzeugbezeichnungen in der Datenbank.
    /// </summary>
    private void SaveFmsVehicleData(IBosMonDbConnection connection)
    {
        // Only FMS descriptions marked as modified are written.
        FmsFzgDescription[] fmsVehicles = Descriptions.ModifiedValues();

        if (fmsVehicles == null || fmsVehicles.Length == 0)
            return;

        string configName_veh = Context.GetSettings().GetFmsFzgTableName();
        string findStatement_veh = ResourceStrings.GetString(401558845) + configName_veh + ResourceStrings.GetString(401558825);
        string updateStatement_veh = ResourceStrings.GetString(401559029) + configName_veh + ResourceStrings.GetString(401551666);
        string insertStatement_veh = ResourceStrings.GetString(401559157) + configName_veh + ResourceStrings.GetString(401551849);

        // ExecuteBatch gets no key callback, so saving FMS rows adds nothing to fileIds.
        DbHelper.ExecuteBatch<FmsFzgDescription>(connection, configName_veh, insertStatement_veh, updateStatement_veh, findStatement_veh, fmsVehicles, (fmsVehicle) =>
        {
            return fmsVehicle.IsEmpty();
        }, (command) =>
        {
            // Four slots, matching the indices 0 to 3 that CreateFmsParameter writes.
            IDbDataParameter[] parameters_veh = new IDbDataParameter[4];

            parameters_veh[0] = command.CreateParameter();
            parameters_veh[0].ParameterName = ResourceStrings.GetString(401558863);

            parameters_veh[1] = command.CreateParameter();
            parameters_veh[1].ParameterName = ResourceStrings.GetString(401559219);

            parameters_veh[2] = command.CreateParameter();
            parameters_veh[2].ParameterName = ResourceStrings.GetString(401559200);

            parameters_veh[3] = command.CreateParameter();
            parameters_veh[3].ParameterName = ResourceStrings.GetString(401553222);

            return parameters_veh;
        }, (parameters_veh, fmsFzg) =>
        {
            this.CreateFmsParameter(parameters_veh, fmsFzg);
        });

        Descriptions.Modified = false;
    }

    private FmsFzgDescription AddFmsVehicle(IDataReader reader, ColumnMap typeForceByte)
    {
        String address = DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401558618), typeForceByte);
        // The integer field is cast to uint and compared with the vehicle keys held by GetItems.
        uint fileId = (uint)DataReaderFieldExtensions.GetIntField(reader, ResourceStrings.GetString(401553148), typeForceByte);

        VehicleDescription vehicle;
        // If no vehicle has that key, the row is not attached to anything and null is returned.
        if (GetItems().TryGetValue(fileId, out vehicle))
        {
            FmsFzgDescription fmsVehicle = Descriptions.GetByVehicleText(address);
            vehicle.AddDescription(fmsVehicle, true);
            return fmsVehicle;
        }

        return null;
    }

    private bool removeFromSaveDictionary(KeyValuePair<uint, VehicleDescription> j)
    {
        // Returns true for a pair that has no row id in fileIds yet.
        return !fileIds.ContainsKey(j.Key);
    }

    private void removeFromVehicleFids(KeyValuePair<uint, VehicleDescription> kvp)
    {
        // Drops the row id, so later parameters for that vehicle send null in slot 0.
        fileIds.Remove(kvp.Key);
    }

    private void removeAllVehicles(uint asdf)
    {
        // Removes the entry stored under the given key from this store.
        this.Remove(asdf);
    }

    private void removeAllTetra(uint asdf)
    {
        this.Remove(asdf);
    }

    private TetraIssiDescription AddSingleTetra(IDataReader dr, ColumnMap typeForceByte)
    {
        // The address is left-padded to eight characters; for example "1234" becomes "00001234"
        // before the lookup.
        String tetraAddr = DataReaderFieldExtensions.GetStringField(dr, ResourceStrings.GetString(401558618), typeForceByte).PadLeft(8, '0');

        String Opta = DataReaderFieldExtensions.GetStringField(dr, ResourceStrings.GetString(401568039), typeForceByte);
        String Location = DataReaderFieldExtensions.GetStringField(dr, ResourceStrings.GetString(401558750), typeForceByte);
        String Sdesc = DataReaderFieldExtensions.GetStringField(dr, ResourceStrings.GetString(401569349), typeForceByte);
        String Ldesc = DataReaderFieldExtensions.GetStringField(dr, ResourceStrings.GetString(401558559), typeForceByte);
        // The field is read as an integer only when it is not null, so a row without a vehicle
        // gets no value here.
        UInt32? fileId = DataReaderFieldExtensions.IsFieldNull(dr, ResourceStrings.GetString(401553148), typeForceByte) ? null : (UInt32?)DataReaderFieldExtensions.GetIntField(dr, ResourceStrings.GetString(401553148), typeForceByte);

        TetraIssiDescription tetraIssiDescription = LocationDescriptions.GetByIssiText(tetraAddr);

        if (fileId.HasValue)
        {
            // Reverse lookup: the first fileIds entry whose row id equals fileId gives the vehicle
            // key. For example, with {5→17, 9→21} and fileId 21, key 9 is used. The search is
            // linear in the number of vehicles.
            foreach (KeyValuePair<uint, uint> tt in fileIds)
            {
                if (tt.Value == fileId.Value)
                {
                    VehicleDescription vehicleDescription;
                    // If the key is no longer among the items, the ISSI stays unattached, but its
                    // fields below are still set.
                    if (!GetItems().TryGetValue(tt.Key, out vehicleDescription)) break;
                    vehicleDescription.AddDescription(tetraIssiDescription, true);
                    break;
                }
            }
        }

        // The row's text fields overwrite the values of the shared description object returned by
        // GetByIssiText.
        tetraIssiDescription.Opta = Opta;
        tetraIssiDescription.Location = Location;
        tetraIssiDescription.ShortDescription = Sdesc;
        tetraIssiDescription.LongDescription = Ldesc;

        return tetraIssiDescription;
    }

    private bool addTetraCheck(KeyValuePair<uint, TetraIssiDescription> as1)
    {
        // Returns true when the pair's key has not yet been recorded in tetraIds.
        return !tetraIds.Contains(as1.Key);
    }

    private void addTetraInner(uint key, KeyValuePair<uint, TetraIssiDescription> kvp)
    {
        // The key argument is not used; only the pair's own key is recorded.
        tetraIds.Add(kvp.Key);
    }

    private void SaveTetraData(IBosMonDbConnection connection)
    {
        KeyValuePair<uint, TetraIssiDescription>[] tetras = LocationDescriptions.ModifiedPairs();

        // A zero-length array ends the save without opening any statements.
        if (tetras.Length == 0)
            return;

        string configName_tetra = Context.GetSettings().GetTetraIssiTableName();
        string findStatement_tetra = ResourceStrings.GetString(401558845) + configName_tetra + ResourceStrings.GetString(401558825);
        string updateStatement_tetra = ResourceStrings.GetString(401559029) + configName_tetra + ResourceStrings.GetString(401551986);
        string insertStatement_tetra = ResourceStrings.GetString(401559157) + configName_tetra + ResourceStrings.GetString(401552063);

        DbHelper.SyncRecords<KeyValuePair<uint, TetraIssiDescription>>(connection, configName_tetra, insertStatement_tetra, updateStatement_tetra, findStatement_tetra, tetras, (as1) =>
        {
            return as1.Value.IsEmpty();
        }, addTetraCheck, addTetraInner, (as1) =>
        {
            tetraIds.Remove(as1.Key);
        }, CreateTetraCommandParts, CreateTetraParameter);

        // Cleared only after SyncRecords returns normally.
        LocationDescriptions.Modified = false;
    }

    #endregion

    /// <summary>Reads the vehicles and remembers the row id of each (the FMS and TETRA rows refer to it).</summary>
    private void LoadVehicleData(IBosMonDbConnection connection, bool merge)
    {
        // Cleared first so that row ids of vehicles missing from the table do not survive the
        // reload.
        fileIds.Clear();
        // The merge flag is passed on to LoadRows; ReadVehicle builds each item and records its
        // row id.
        LoadRows(DbHelper.QueryRows(connection, Context.GetSettings().GetVehicleTableName(), DbHelper.EvenIndexed(VehicleColumns), ReadVehicle), merge);
    }

    private VehicleDescription ReadVehicle(IDataReader reader, ColumnMap columns)
    {
        // Occupancy and coordinates start as their default values; the tag column is split at ','
        // into integer ids.
        VehicleDescription vehicle = new VehicleDescription(
            DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401558618), columns),
            DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401558559), columns),
            DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401553000), columns),
            DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401558321), columns),
            DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401558750), columns),
            DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401569349), columns),
            DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401552925), columns),
            DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401552908), columns),
            default(VehicleDescription.OCCUPANCY), default(BosMon.Data.Location.GeoCoordinates),
            ArrayEx.ExplodeInt(',', DataReaderFieldExtensions.GetStringField(reader, ResourceStrings.GetString(401564444), columns)), null);
        // The row id read from the first vehicle column is stored under the same key that GetKey
        // gives for this vehicle.
        fileIds[GetKey(vehicle)] = (uint)DataReaderFieldExtensions.GetIntField(reader, ResourceStrings.GetString(401558388), columns);
        return vehicle;
    }

    private void LoadFmsVehicleData(IBosMonDbConnection connection, bool merge)
    {
        // The count is discarded. Calling Count() enumerates the returned sequence, which runs
        // AddFmsVehicle for each row if QueryRows yields its rows lazily.
        DbHelper.QueryRows(connection, Context.GetSettings().GetFmsFzgTableName(), DbHelper.EvenIndexed(fmsColumns), AddFmsVehicle).Count();
    }

    private void LoadTetraData(IBosMonDbConnection connection, bool merge)
    {
        // As above: only enumerating the sequence matters, and AddSingleTetra does the linking for
        // each row.
        DbHelper.QueryRows(connection, Context.GetSettings().GetTetraIssiTableName(), DbHelper.EvenIndexed(tetraColumns), AddSingleTetra).Count();
    }
}
