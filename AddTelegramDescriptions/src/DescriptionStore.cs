/*
 * Keeps POCSAG address-book and function-book descriptions in caches inherited from
 * PocsagDescriptionResolver and keeps them in step with two database tables whose names come from
 * the owner's settings. LoadAll and ReloadAll open a connection and check both tables against
 * minimum column lists. They then read rows into the caches through the Assemble methods, and
 * ReloadAll first writes pending cache edits back. SaveChanges writes only entries the caches
 * report as modified, and only after a successful read has set _dataRead. Writes go through
 * DbHelper.ExecuteBatch, which gets select, update and insert statements plus callbacks that
 * create named parameters and fill them from a description.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BosMon.DBManagement;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;

sealed partial class DescriptionStore : PocsagDescriptionResolver
{
    /// <summary>
    /// Null when built with the one-argument constructor or after SetConfiguration(null). LoadAll
    /// and ReloadAll then return 0 without opening a connection.
    /// </summary>
    IBosMonDBConfiguration _dbInstance;

    /// <summary>
    /// Set only after a full verify and read has succeeded, and reset when that fails.
    /// SaveChanges writes back changes only while this is true.
    /// </summary>
    bool _dataRead;

    /// <summary>
    /// The twelve entries are passed whole to VerifyTableStructure, while reads pass the list
    /// through DbHelper.EvenIndexed, so the order of entries matters to both uses.
    /// </summary>
    string[] _pocsagAddressBookMinColumns = new string[]{
        ResourceStrings.GetString(401558618),
        ResourceStrings.GetString(401558564),
        ResourceStrings.GetString(401559287),
        ResourceStrings.GetString(401559269),
        ResourceStrings.GetString(401559185),
        ResourceStrings.GetString(401559269),
        ResourceStrings.GetString(401558750),
        ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401569349),
        ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401558559),
        ResourceStrings.GetString(401558626)
    };

    /// <summary>
    /// Function-book counterpart with ten entries. It lacks the pair at positions six and seven
    /// that the address-book list carries, whose first entry is the alias column read by
    /// AssemblePocsagAddressDescriptionFromDataReader.
    /// </summary>
    string[] _pocsagFunctionBookMinColumns = new string[]{
        ResourceStrings.GetString(401558618),
        ResourceStrings.GetString(401558600),
        ResourceStrings.GetString(401559287),
        ResourceStrings.GetString(401559269),
        ResourceStrings.GetString(401559185),
        ResourceStrings.GetString(401559269),
        ResourceStrings.GetString(401569349),
        ResourceStrings.GetString(401558626),
        ResourceStrings.GetString(401558559),
        ResourceStrings.GetString(401558626)
    };

    /// <summary>
    /// Rejects a null configuration here, though SetConfiguration later accepts any value.
    /// </summary>
    public DescriptionStore(AddTelegramDescriptionsController _provider, IBosMonDBConfiguration _dbInst) : base(_provider)
    {
        if (_dbInst == null)
            throw new BosMonArgumentNullException();

        _dbInstance = _dbInst;
    }
    /// <summary>
    /// Leaves _dbInstance unset, so loads return 0 and SaveChanges does nothing until
    /// SetConfiguration supplies a configuration and a load succeeds.
    /// </summary>
    public DescriptionStore(AddTelegramDescriptionsController _provider) : base(_provider)
    {
    }

    public IBosMonDBConfiguration GetConfiguration()
    {
        return _dbInstance;
    }

    public void SetConfiguration(IBosMonDBConfiguration _inst)
    {
        _dbInstance = _inst;
    }

    /// <summary>
    /// Nulls, in place, every entry whose Address equals that of the given description, keeping the
    /// array length. A null array is ignored, but the second argument is dereferenced whenever a
    /// non-null entry exists, so it must not be null.
    /// </summary>
    void RemoveDuplicateAddressDescriptions(PocsagAddressDescription[] _pocsagDesc, PocsagAddressDescription _pocsagRemoveWhenFound)
    {
        if (_pocsagDesc == null)
            return;

        for (int iLoop = 0; iLoop < _pocsagDesc.Length; iLoop++)
        {
            if (_pocsagDesc[iLoop] != null &&
                _pocsagDesc[iLoop].Address == _pocsagRemoveWhenFound.Address)
                _pocsagDesc[iLoop] = null;
        }
    }

    /// <summary>
    /// Same in-place nulling as the address version, applied to function descriptions.
    /// </summary>
    void RemoveDuplicateFunctionDescriptions(PocsagFunctionDescription[] _pocsagDesc, PocsagFunctionDescription _pocsagRemoveWhenFound)
    {
        if (_pocsagDesc == null)
            return;

        for (int iLoop = 0; iLoop < _pocsagDesc.Length; iLoop++)
        {
            if (_pocsagDesc[iLoop] != null &&
                _pocsagDesc[iLoop].Address == _pocsagRemoveWhenFound.Address)
                _pocsagDesc[iLoop] = null;
        }
    }

    /// <summary>
    /// Reads the address, description and detail fields through the column map. It returns null
    /// rather than throwing when the address fails PocsagFunctionDescription.IsAddressValid, and
    /// leaves the caller to deal with such rows.
    /// </summary>
    PocsagFunctionDescription AssemblePocsagFunctionDescriptionFromDataReader(IDataReader _dataReader, ColumnMap _mgr)
    {
        string sAddress = DataReaderFieldExtensions.GetStringField(_dataReader, ResourceStrings.GetString(401558618), _mgr);
        string sBeschreibung = DataReaderFieldExtensions.GetStringField(_dataReader, ResourceStrings.GetString(401569349), _mgr);
        string sDetailText = DataReaderFieldExtensions.GetStringField(_dataReader, ResourceStrings.GetString(401558559), _mgr);

        if (PocsagFunctionDescription.IsAddressValid(sAddress))
        { return new PocsagFunctionDescription(sAddress, sBeschreibung, sDetailText); }

        return null;
    }

    /// <summary>
    /// Like the function variant, but it also reads the alias column, entry six of the address-book
    /// list.
    /// </summary>
    PocsagAddressDescription AssemblePocsagAddressDescriptionFromDataReader(IDataReader _dataReader, ColumnMap _mgr)
    {
        string sAddress = DataReaderFieldExtensions.GetStringField(_dataReader, ResourceStrings.GetString(401558618), _mgr);
        string sSafeAlias = DataReaderFieldExtensions.GetStringField(_dataReader, ResourceStrings.GetString(401558750), _mgr);
        string sBeschreibung = DataReaderFieldExtensions.GetStringField(_dataReader, ResourceStrings.GetString(401569349), _mgr);
        string sDetailText = DataReaderFieldExtensions.GetStringField(_dataReader, ResourceStrings.GetString(401558559), _mgr);

        if (PocsagAddressDescription.IsAddressValid(sAddress))
        { return new PocsagAddressDescription(sAddress, sSafeAlias, sBeschreibung, sDetailText); }

        return null;
    }
    
    /// <summary>
    /// Creates six named parameters whose positions must match the indexes that
    /// SavePocsagAddressDescriptionInsertOrUpdateTo writes: 0 address, 1 and 2 timestamps, 3 short
    /// description, 4 long description, 5 location.
    /// </summary>
    private IDbDataParameter[] PocsagAddressDescriptionInsertParameters(IDbCommand _cmd)
    {
        IDbDataParameter[] _paramArr = new IDbDataParameter[6];

        _paramArr[0] = _cmd.CreateParameter();
        _paramArr[0].ParameterName = ResourceStrings.GetString(401558863);
        _paramArr[1] = _cmd.CreateParameter();
        _paramArr[1].ParameterName = ResourceStrings.GetString(401559219);
        _paramArr[2] = _cmd.CreateParameter();
        _paramArr[2].ParameterName = ResourceStrings.GetString(401559200);
        _paramArr[3] = _cmd.CreateParameter();
        _paramArr[3].ParameterName = ResourceStrings.GetString(401558789);
        _paramArr[4] = _cmd.CreateParameter();
        _paramArr[4].ParameterName = ResourceStrings.GetString(401558892);
        _paramArr[5] = _cmd.CreateParameter();
        _paramArr[5].ParameterName = ResourceStrings.GetString(401558908);

        return _paramArr;
    }

    /// <summary>
    /// Computes one timestamp per call and stores it in both timestamp slots, so the two always
    /// match for a given row. Location goes to slot 5, even though it is assigned before slots 3
    /// and 4.
    /// </summary>
    private void SavePocsagAddressDescriptionInsertOrUpdateTo(IDbDataParameter[] _parameters, IDescriptionWithLocation _desc)
    {
        DateTime dtNow = DateTime.UtcNow;
        long iTsNow = Misc.ConvertToUnixTimestamp(dtNow.Ticks, true);
        _parameters[0].Value = _desc.Address;
        _parameters[1].Value = iTsNow;
        _parameters[2].Value = iTsNow;
        _parameters[5].Value = _desc.Location;
        _parameters[3].Value = _desc.ShortDescription;
        _parameters[4].Value = _desc.LongDescription;
    }

    /// <summary>
    /// Five parameters, the address layout without the location slot. The same names are reused for
    /// indexes 0 to 4.
    /// </summary>
    private IDbDataParameter[] PocsagFuncDescriptionInsertParameters(IDbCommand _cmd)
    {
        IDbDataParameter[] _paramArr = new IDbDataParameter[5];
        _paramArr[0] = _cmd.CreateParameter();
        _paramArr[0].ParameterName = ResourceStrings.GetString(401558863);
        _paramArr[1] = _cmd.CreateParameter();
        _paramArr[1].ParameterName = ResourceStrings.GetString(401559219);
        _paramArr[2] = _cmd.CreateParameter();
        _paramArr[2].ParameterName = ResourceStrings.GetString(401559200);
        _paramArr[3] = _cmd.CreateParameter();
        _paramArr[3].ParameterName = ResourceStrings.GetString(401558789);
        _paramArr[4] = _cmd.CreateParameter();
        _paramArr[4].ParameterName = ResourceStrings.GetString(401558892);
        return _paramArr;
    }

    /// <summary>
    /// Fills slots 0 to 4 exactly as the address variant does.
    /// </summary>
    private void SavePocsagFuncDescriptionInsertOrUpdateTo(IDbDataParameter[] _parameters, IDescription _desc)
    {
        DateTime dtNow = DateTime.UtcNow;
        long iTsNow = Misc.ConvertToUnixTimestamp(dtNow.Ticks, true);
        _parameters[0].Value = _desc.Address;
        _parameters[1].Value = iTsNow;
        _parameters[2].Value = iTsNow;
        _parameters[3].Value = _desc.ShortDescription;
        _parameters[4].Value = _desc.LongDescription;
    }
    /// <summary>
    /// Writes only the values the address cache reports as modified. When that list is null or
    /// empty nothing runs and the Modified flag is left as it is. The three statements are built by
    /// placing the configured table name between fixed fragments. The batch gets IsEmpty as its
    /// per-item predicate, unlike the function batch.
    /// </summary>
    private void SavePocsagAddressDescriptions(IBosMonDbConnection _connection)
    {
        PocsagAddressDescription[] _pocsagAddrDescriptions = GetAddressCache().ModifiedValues();

        if (_pocsagAddrDescriptions != null && _pocsagAddrDescriptions.Length > 0)
        {
            string sTabname = GetOwner().GetSettings().GetTablenamePocsagAddressBook();
            string sQuery = ResourceStrings.GetString(401558845) + sTabname + ResourceStrings.GetString(401558825);
            string sUpdt = ResourceStrings.GetString(401559029) + sTabname + ResourceStrings.GetString(401557750);
            string sInsrt = ResourceStrings.GetString(401559157) + sTabname + ResourceStrings.GetString(401557781);

            DbHelper.ExecuteBatch<PocsagAddressDescription>(_connection, sTabname, sInsrt, sUpdt, sQuery, _pocsagAddrDescriptions, _desc => _desc.IsEmpty(), PocsagAddressDescriptionInsertParameters, SavePocsagAddressDescriptionInsertOrUpdateTo);

            // Cleared only after ExecuteBatch returns. If it throws, the flag stays set and a
            // later SaveChanges tries again.
            GetAddressCache().Modified = false;
        }
    }
    /// <summary>
    /// Mirror of SavePocsagAddressDescriptions for the function book. Its batch predicate always
    /// returns false, and the cache flag is cleared under the same condition.
    /// </summary>
    private void SavePocsagFuncDescriptions(IBosMonDbConnection _connection)
    {
        PocsagFunctionDescription[] _pocsagFuncDescriptions = GetFunctionCache().ModifiedValues();

        if (_pocsagFuncDescriptions != null && _pocsagFuncDescriptions.Length > 0)
        {
            string sTabname = GetOwner().GetSettings().GetTablenamePocsagFunctionBook();
            string sQuery = ResourceStrings.GetString(401558845) + sTabname + ResourceStrings.GetString(401558825);
            string sUpdt = ResourceStrings.GetString(401559029) + sTabname + ResourceStrings.GetString(401557926);
            string sInsrt = ResourceStrings.GetString(401559157) + sTabname + ResourceStrings.GetString(401558063);

            DbHelper.ExecuteBatch<PocsagFunctionDescription>(_connection, sTabname, sInsrt, sUpdt, sQuery, _pocsagFuncDescriptions, _desc => false, PocsagFuncDescriptionInsertParameters, SavePocsagFuncDescriptionInsertOrUpdateTo);

            GetFunctionCache().Modified = false;
        }
    }
    /// <summary>
    /// Checks the function book before the address book, with index checks disabled. A failure
    /// propagates to LoadAll or ReloadAll, which log it and clear _dataRead.
    /// </summary>
    private void VerifyTableStructures(IBosMonDbConnection _connection)
    {
        DBManager.VerifyTableStructure(_connection, GetOwner().GetSettings().GetTablenamePocsagFunctionBook(), _pocsagFunctionBookMinColumns, DBManager.VerifyTableMode.NoIndexSupport);
        DBManager.VerifyTableStructure(_connection, GetOwner().GetSettings().GetTablenamePocsagAddressBook(), _pocsagAddressBookMinColumns, DBManager.VerifyTableMode.NoIndexSupport);
    }

    /// <summary>
    /// Returns 0 on success and also when no configuration is set. On any failure it logs, clears
    /// _dataRead and rethrows, so later SaveChanges calls do nothing until a load succeeds.
    /// </summary>
    public override int ReloadAll()
    {
        if (_dbInstance == null)
            return 0;

        try
        {
            using (IBosMonDbConnection _conn = DbHelper.OpenConnection(_dbInstance))
            {
                VerifyTableStructures(_conn);
                // Pending edits are written before the reads, so the following queries see them in
                // the tables.
                SavePocsagAddressDescriptions(_conn);
                SavePocsagFuncDescriptions(_conn);
                // Passes true as the merge flag to LoadRows, where LoadAll passes false.
                ReadAndApplyAddressBook(_conn, true);
                ReadAndApplyFunctionBook(_conn, true);
            }
            // Set only after the connection has been disposed without error.
            _dataRead = true;
            return 0;
        }
        catch (Exception _e)
        {
            BosMon.Log.BosMonLog.WriteException(BosMon.Log.LogSeverity.Error, ResourceStrings.GetString(401568959), ResourceStrings.GetString(401558339), _e);
            _dataRead = false;
            throw;
        }
    }

    /// <summary>
    /// Reload only: pending cache edits are not written here, unlike ReloadAll.
    /// </summary>
    public override int LoadAll()
    {
        if (_dbInstance == null)
            return 0;

        try
        {
            using (IBosMonDbConnection _conn = DbHelper.OpenConnection(_dbInstance))
            {
                VerifyTableStructures(_conn);
                ReadAndApplyAddressBook(_conn, false);
                ReadAndApplyFunctionBook(_conn, false);
            }
            _dataRead = true;
            return 0;
        }
        catch (Exception _e)
        {
            BosMon.Log.BosMonLog.WriteException(BosMon.Log.LogSeverity.Error, ResourceStrings.GetString(401568959), ResourceStrings.GetString(401558339), _e);
            _dataRead = false;
            throw;
        }
    }

    /// <summary>
    /// Opens a connection only when a read has succeeded and at least one cache is flagged
    /// modified. Each Save method still skips its table when its cache has no modified values.
    /// Exceptions are not caught here, and the return value is always 0.
    /// </summary>
    public override int SaveChanges()
    {
        if (_dataRead)
        {
            if (GetAddressCache().Modified || GetFunctionCache().Modified)
            {
                using (IBosMonDbConnection _conn = DbHelper.OpenConnection(_dbInstance))
                {
                    SavePocsagAddressDescriptions(_conn);
                    SavePocsagFuncDescriptions(_conn);
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Removes the entry keyed by the numeric address from the in-memory cache only; no database
    /// statement is issued here.
    /// </summary>
    void FunctionBookRemove(uint _addr)
    {
        GetFunctionCache().Remove(_addr);
    }
    void AddrBookRemove(uint _addr)
    {
        GetAddressCache().Remove(_addr);
    }

    /// <summary>
    /// Queries the configured table for the even-indexed entries of the column list, turns each row
    /// into a description through the Assemble callback, and hands the result to the cache with the
    /// merge flag.
    /// </summary>
    void ReadAndApplyAddressBook(IBosMonDbConnection _conn, bool _merge)
    {
        GetAddressCache().LoadRows(DbHelper.QueryRows(_conn, GetOwner().GetSettings().GetTablenamePocsagAddressBook(), DbHelper.EvenIndexed(_pocsagAddressBookMinColumns), AssemblePocsagAddressDescriptionFromDataReader), _merge);
    }

    /// <summary>
    /// Same flow as the address book, for the function-book table and its column list.
    /// </summary>
    void ReadAndApplyFunctionBook(IBosMonDbConnection _conn, bool _merge)
    {
        GetFunctionCache().LoadRows(DbHelper.QueryRows(_conn, GetOwner().GetSettings().GetTablenamePocsagFunctionBook(), DbHelper.EvenIndexed(_pocsagFunctionBookMinColumns), AssemblePocsagFunctionDescriptionFromDataReader), _merge);
    }
}
