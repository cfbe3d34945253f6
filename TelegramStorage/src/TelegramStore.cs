/*
 * Stores telegrams in a single database table and plays stored ones back into a monitor's event
 * processor. EnsureOpen opens the connection on first use and checks the table's columns. It
 * reports Connecting, then Connected or Disconnected, to subscribers; Close undoes it.
 * StoreTelegram writes one row per accepted telegram, packing the type-specific fields into
 * Address and Msg. LoadTelegrams builds a SELECT from the cache configuration and forwards each
 * decodable row. Connection and query work is serialized on one lock object, which callers can
 * also hold across several calls with EnterSync and ExitSync.
 */
using System;
using System.Threading;
using System.Data.Common;
using System.Data;
using System.Collections.Generic;

using BosMon.Data;
using BosMon.Exceptions;
using BosMon.DBManagement;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using TelegramFilter.Filter;

sealed class TelegramStore : IDisposable
{
  /// <summary>
  /// Supplies the table name, the allow-list filter, the load mode and the page and batch sizes
  /// used when building queries.
  /// </summary>
  private CacheConfiguration storageCfg;
  /// <summary>
  /// May be null after construction; EnsureOpen then throws instead of opening.
  /// </summary>
  private IBosMonDBConfiguration dbCfg;
  private TelegramMonitor workerThread;

  /// <summary>
  /// Assigned only after the table check succeeds, and reset to null on a failed open or on close.
  /// </summary>
  DbConnection conn;
  private IMonitoredSourceCollection sources;

  private object lockObject = new Object();
  private bool isDBInitialized = false;
  /// <summary>
  /// Counts every row read in the current load, including rows that could not be decoded; reset at
  /// the start of each LoadTelegrams.
  /// </summary>
  private int loadedTelegrams;
  /// <summary>
  /// Set by RequestStop, checked before each row is read, and cleared when a new load starts.
  /// </summary>
  private bool cancelLoaderThread;
  private bool disposed;

  /// <summary>
  /// Starts as an empty delegate so state events can be raised without a null check.
  /// </summary>
  private StateChangedHandler onOperationStateChanged = delegate { };
  // serializer class for telegram extensions
  BosMonXmlSerializationWriter backupSerializer =
    new BosMonXmlSerializationWriter(BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.NONE);
  private MonitoredSourceState addTelegramState = MonitoredSourceState.Idle;

  /// <summary>
  /// Creates a new instance of the TelegramStore class.
  /// </summary>
  /// <param name="workerThread">the <code>TelegramMonitor</code> whose event processor receives
  /// loaded telegrams</param>
  /// <param name="storageCfg">the storage config</param>
  /// <param name="dbCfg">The DB configuration. May be updated. Must not be null</param>
  public TelegramStore(TelegramMonitor workerThread,
      CacheConfiguration storageCfg, IBosMonDBConfiguration dbCfg)
  {
    // check if all arguments were set
    if (workerThread == null || storageCfg == null)
    {
      throw new BosMonArgumentNullException();
    }

    this.workerThread = workerThread;
    this.storageCfg = storageCfg;
    this.dbCfg = dbCfg;
  }

  /// <summary>
  /// Adds the handler without locking: it combines the handler with a snapshot and publishes the
  /// result only if the field still holds that snapshot, otherwise it retries with the value
  /// another thread installed, so concurrent subscriptions are not lost.
  /// </summary>
  public void Subscribe(StateChangedHandler handler)
  {
    StateChangedHandler eventHandler = onOperationStateChanged;
    StateChangedHandler comparand;
    do
    {
      comparand = eventHandler;
      StateChangedHandler value =
        (StateChangedHandler)Delegate.Combine(comparand, handler);
      eventHandler =
        Interlocked.CompareExchange(ref onOperationStateChanged, value, comparand);
    } while (eventHandler != comparand);
  }

  /// <summary>
  /// Uses the same compare-and-swap loop with Delegate.Remove; removing a handler that was never
  /// added leaves the list as it was.
  /// </summary>
  public void Unsubscribe(StateChangedHandler handler)
  {
    StateChangedHandler eventHandler = onOperationStateChanged;
    StateChangedHandler comparand;
    do
    {
      comparand = eventHandler;
      StateChangedHandler value =
        (StateChangedHandler)Delegate.Remove(comparand, handler);
      eventHandler =
        Interlocked.CompareExchange(ref onOperationStateChanged, value, comparand);
    } while (eventHandler != comparand);
  }

  /// <summary>
  /// Takes the same monitor used by every locking operation here, so a caller can group several
  /// calls without other threads interleaving; the monitor is reentrant, and each EnterSync must be
  /// matched by ExitSync on the same thread.
  /// </summary>
  public void EnterSync()
  {
    Monitor.Enter(lockObject);
  }

  public void ExitSync()
  {
    Monitor.Exit(lockObject);
  }
  /// <summary>
  /// Opens only once after construction or Close; if OpenConnection throws, the flag stays false
  /// and the next call retries.
  /// </summary>
  public void EnsureOpen()
  {
    lock (lockObject)
    {
      if (dbCfg == null) throw new BosMonInternalException("Unexpected empty database configuration");

      if (!isDBInitialized)
      {
        OpenConnection();
        isDBInitialized = true;
      }
    }
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The disposed flag makes repeated Dispose calls a no-op; with disposing false nothing is
  /// released.
  /// </summary>
  private void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
      {
        Close();
      }
      disposed = true;
    }
  }

  /// <summary>
  /// Does nothing when no connection is open; a later EnsureOpen opens a fresh connection with the
  /// current dbCfg.
  /// </summary>
  public void Close()
  {
    lock (lockObject)
    {
      if (isDBInitialized)
      {
        CloseConnection();
        isDBInitialized = false;
      }
    }
  }

  /// <summary>
  /// Takes no lock, so it can interrupt a LoadTelegrams running on another thread; the loop stops
  /// before reading the next row.
  /// </summary>
  public void RequestStop()
  {
    cancelLoaderThread = true;
  }

  public bool GetConnected()
  {
    return isDBInitialized;
  }

  public int GetTelegramCount()
  {
    return loadedTelegrams;
  }

  public IBosMonDBConfiguration GetDbConfiguration()
  {
    return dbCfg;
  }

  /// <summary>
  /// The database configuration is updated. This does not affect an already open connection.
  /// In order to establish a new DB connection with the new settings you must Close() and then EnsureOpen() the 
  /// TelegramStore object
  /// </summary>
  public void SetDbConfiguration(IBosMonDBConfiguration databaseConfiguration)
  {
    lock (lockObject)
    {
      this.dbCfg = databaseConfiguration;
    }
  }

  /// <summary>
  /// Serializes lazily and only non-null extensions marked StoreInStorage; each such extension must
  /// implement IBosMonSerializable or the cast throws.
  /// </summary>
  private IEnumerable<String> EnumSerializedTelegramExtensions(ITelegramExtensionsCollection extensionsCollection)
  {
    foreach (ITelegramExtension extension in extensionsCollection)
    {
      if (extension != null && extension.StoreInStorage)
      {
        yield return backupSerializer.Serialize((IBosMonSerializable)extension);
      }
    }
  }

  /// <summary>
  /// Requires EnsureOpen to have succeeded; filtering, building the row and the insert all happen
  /// under the lock.
  /// </summary>
  public void StoreTelegram(ITelegram telegram)
  {
    if (!this.isDBInitialized) throw new BosMonIOException("The storage has not been initialized yet!");

    lock (lockObject)
    {
      // store Telegram only if the filter list lets it pass
      if (storageCfg.GetAllowList() != null)
      {
        // Only three MATCH results let the telegram through; any other result drops it silently.
        FilterList.MATCH conditionsMatched =
          storageCfg.GetAllowList().Matching(telegram);
        if (conditionsMatched != (FilterList.MATCH)0
          && conditionsMatched != (FilterList.MATCH)1
          && conditionsMatched != (FilterList.MATCH)17) { return; }
      }

      string query = "INSERT INTO "
        + this.storageCfg.GetStoreName()
        + " (UnixTimestamp, TelegramType, SourceId, Flags, Address, Msg, Extensions) VALUES (";

      long unixTimestamp = Misc.ConvertToUnixTimestamp(telegram.Timestamp, false);

      // Stays null when no extension qualifies, so the column becomes NULL rather than empty;
      // several extensions are joined with no separator.
      string serializedExtensions = null;
      foreach (string serializedExtension in EnumSerializedTelegramExtensions(telegram.Extensions))
      {
        if (serializedExtensions == null)
        {
          serializedExtensions = string.Empty;
        }
        serializedExtensions += serializedExtension;
      }
      string addressStatus;
      string msg;

      if (telegram is FmsTelegram)
      {
        FmsTelegram fmsTel = (FmsTelegram)telegram;

        // Appends the first hexadecimal digit of Status and of Info, e.g. Status 10 gives "a";
        // values of 16 or more keep only their leading digit, so 26 gives "1".
        addressStatus = fmsTel.Address + Convert.ToString(fmsTel.Status, 16)[0] + Convert.ToString(fmsTel.Info, 16)[0];
        msg = fmsTel.Msg;
        // The type code (1 to 4 by telegram class) and the numeric columns are written into the
        // SQL text, while the three text columns go in as parameters.
        query +=
          unixTimestamp + ", "
          + "1, "
          + fmsTel.SourceId + ", "
          + fmsTel.Flags + ", "
          + "@Address, "
          + "@Msg, "
          + "@Extensions"
          + ")";
      }
      else
      if (telegram is ZveiTelegram)
      {
        ZveiTelegram zveiTel = (ZveiTelegram)telegram;

        addressStatus = zveiTel.Address;
        // ZVEI telegrams have no message, so Msg is stored as NULL.
        msg = null;
        query +=
          unixTimestamp + ", "
          + "2, "
          + zveiTel.SourceId + ", "
          + zveiTel.Flags + ", "
          + "@Address, "
          + "@Msg, "
          + "@Extensions"
          + ")";
      }
      else if (telegram is ZveiDtmfTelegram)
      {
        ZveiDtmfTelegram zveiTel = (ZveiDtmfTelegram)telegram;

        // The DTMF tone is appended directly to the address.
        addressStatus = zveiTel.Address + zveiTel.DtmfTone;
        msg = null;
        query +=
          unixTimestamp + ", "
          + "3, "
          + zveiTel.SourceId + ", "
          + zveiTel.Flags + ", "
          + "@Address, "
          + "@Msg, "
          + "@Extensions"
          + ")";
      }
      else
      if (telegram is PocsagTelegram)
      {
        PocsagTelegram pocsagTelegram = (PocsagTelegram)telegram;

        addressStatus = pocsagTelegram.Address + pocsagTelegram.Func;
        msg = pocsagTelegram.Msg;
        query +=
          unixTimestamp + ", "
          + "4, "
          + pocsagTelegram.SourceId + ", "
          + pocsagTelegram.Flags + ", "
          + "@Address, "
          + "@Msg, "
          + "@Extensions"
          + ")";
      }
      else return;

      // Reached only for the four telegram classes above; any other class returns without writing.
      using (DbCommand command = conn.CreateCommand())
      {
        command.CommandText = query;
        command.CommandType = CommandType.Text;
        AddParameter(command, "@Address", addressStatus);
        AddParameter(command, "@Msg", msg);
        AddParameter(command, "@Extensions", serializedExtensions);

        try
        {
          command.ExecuteNonQuery();

        }
        catch (Exception ex)
        {
          // The wrapped error includes the query text but not the parameter values.
          throw new BosMonIOException("Error while inserting telegram into database!\n"
            + "The following query is affected:\n" + query
            + "\n\nDatabase error message:\n" + ex.Message, ex);
        }
      }
    }
  }

  /// <summary>
  /// Null becomes DBNull so the column is stored as NULL; every parameter is typed as string.
  /// </summary>
  private static void AddParameter(DbCommand command, string name, string value)
  {
    DbParameter parameter = command.CreateParameter();
    parameter.ParameterName = name;
    parameter.DbType = DbType.String;
    parameter.Value = value != null ? (object)value : DBNull.Value;
    command.Parameters.Add(parameter);
  }

  /// <summary>
  /// HOURS adds a cutoff and jumps straight to ALL, e.g. page size 24 keeps rows newer than 24
  /// hours before now. LINES wraps the query to take the newest batch-size rows in descending
  /// order, and the outer ORDER BY puts them back in ascending order. With batch size 500 that
  /// yields the latest 500 rows, oldest first. In LINES the where clause is always empty.
  /// </summary>
  private string getLoadTelegramsSQL(CacheConfiguration cfg)
  {
    string sql = string.Format("SELECT {0}, {1}, {2}, {3}, {4}, {5}, {6} FROM {7}",
      "TelegramType", "UnixTimestamp", "SourceId", "Flags",
      "Address", "Msg", "Extensions",
      cfg.GetStoreName());
    string whereClause = string.Empty;
    string orderClause = "ORDER BY UnixTimestamp";

    switch (cfg.GetLoadMode())
    {
      case CacheConfiguration.LOAD_MODES.HOURS:

        int unixbefore = (int)Misc.ConvertToUnixTimestamp(
          new DateTime(DateTime.Now.Ticks - cfg.GetPageSize() * 60L * 60L * TimeSpan.TicksPerSecond), false);
        whereClause = "WHERE UnixTimestamp > " + unixbefore;

        goto case CacheConfiguration.LOAD_MODES.ALL;

      case CacheConfiguration.LOAD_MODES.LINES:
        sql = "SELECT * FROM (" + sql + " " + whereClause
          + " ORDER BY UnixTimestamp DESC LIMIT " + cfg.GetBatchSize() + ") LastTelegrams";
        goto case CacheConfiguration.LOAD_MODES.ALL;

      case CacheConfiguration.LOAD_MODES.ALL:
        return sql + " " + whereClause + " " + orderClause;

      default:
        throw new BosMonInternalException();
    }
  }

  /// <summary>
  /// Holds the lock for the whole read, so StoreTelegram on other threads waits until the load ends
  /// or is stopped; uses conn directly, so EnsureOpen must have succeeded.
  /// </summary>
  public void LoadTelegrams()
  {
    lock (lockObject)
    {
      loadedTelegrams = 0;
      cancelLoaderThread = false;
      string sql = getLoadTelegramsSQL(this.storageCfg);
      IDataReader reader;
      {
        var comm = conn.CreateCommand();
        comm.CommandText = sql;
        comm.CommandType = CommandType.Text;
        reader = comm.ExecuteReader();
      }
      try
      {
        // Counts consecutive rows that could not be decoded into a telegram.
        int continousNullObject = 0;
        long msecs = DateTime.Now.Ticks;

        // Columns are mapped once and the mapping is reused for every row.
        RecordMapper ctx = TelegramDataReader.MapColumns(reader);
        while (reader.Read() && !cancelLoaderThread)
        {
          // Incremented before decoding, so unreadable rows also count toward the total and the
          // 1000-row progress cadence.
          loadedTelegrams++;
          ITelegram telegram = TelegramDataReader.ReadTelegram(reader, ctx);
          if (telegram == null)
          {
            continousNullObject++;
            // A readable row resets the counter, so loading stops at the eleventh
            // consecutive unreadable row.
            if (continousNullObject > 10) break;
          }
          else
          {
            continousNullObject = 0;
            workerThread.GetEventProcessor().NewEvent(this, new TelegramEventArgs(telegram, TelegramEventArgs.TelegramFlags.LoadedFromStorage));
          }

          // write to log every 1000 recs to receive feedback about the state of the process
          if ((loadedTelegrams % 1000) == 0)
          {
            long msecsnew = DateTime.Now.Ticks;
            // Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds since the previous
            // progress line, e.g. 25,000,000 ticks gives 2.
            long deltasecs = (msecsnew - msecs) / 10000000;
            msecs = msecsnew;
            BosMonLog.WriteLine(LogSeverity.INFO, BosMonLogConstants.SOURCE_STORAGE,
              BosMonLogConstants.EVENT_LOADING, StringTable.Get(357)
              + loadedTelegrams + StringTable.Get(358) + deltasecs
              + StringTable.Get(359));
          }
        }
        reader.Close();
      }
      finally
      {
        // Runs on every path, so the reader is released even when decoding or event delivery
        // throws.
        if (reader != null)
        {
          reader.Dispose();
        }
      }
    }
  }

  /// <summary>
  /// Order matters: it opens and verifies the table before publishing conn and raising Connected.
  /// On any failure it logs, raises Disconnected, closes and disposes the half-opened connection
  /// and rethrows with the original stack.
  /// </summary>
  private void OpenConnection()
  {
    IBosMonDbConnection iDbConn = null;
    try
    {
      onOperationStateChanged(this, new FilterChangedEventArgs(FilterChangedEventArgs.FilterChange.Connecting));
      IBosMonDBConfiguration conf = this.dbCfg;
      iDbConn = conf.GetConnection();
      iDbConn.Open();
      IBosMonDbConnection dbConn = iDbConn;
      String telegramTableName = storageCfg.GetStoreName();
      VerifyTables(dbConn, telegramTableName);

      this.conn = (DbConnection)dbConn;

      onOperationStateChanged(this, new FilterChangedEventArgs(FilterChangedEventArgs.FilterChange.Connected));

    }
    catch (Exception ex)
    {
      BosMonLog.WriteLine(LogSeverity.ERROR, BosMonLogConstants.SOURCE_STORAGE,
        BosMonLogConstants.EVENT_STORAGE_INIT,
        "Error connecting to Database!\nMessage: " + ex.Message + "\nStackTrace: " + ex.StackTrace);

      onOperationStateChanged(this, new FilterChangedEventArgs(FilterChangedEventArgs.FilterChange.Disconnected));

      this.conn = null;
      if (iDbConn != null)
      {
        iDbConn.Close();
        iDbConn.Dispose();
        iDbConn = null;
      }
      throw;
    }
  }

  /// <summary>
  /// Clears the field before closing, then raises Disconnected even when there was no connection.
  /// </summary>
  private void CloseConnection()
  {
    DbConnection oldConn = this.conn;
    this.conn = null;
    if (oldConn != null)
    {
      oldConn.Close();
      oldConn.Dispose();
    }
    onOperationStateChanged(this, new FilterChangedEventArgs(FilterChangedEventArgs.FilterChange.Disconnected));
  }

  public static void VerifyTables(IBosMonDbConnection conn, String table)
  {
    // Name and type pairs for the seven columns that StoreTelegram inserts and getLoadTelegramsSQL
    // selects.
    String[] expectedColumns = new String[] {
      "TelegramType", "Integer",
      "UnixTimestamp", "Integer",
      "SourceId", "Integer",
      "Flags", "Integer",
      "Address", "Varchar",
      "Msg", "Varchar",
      "Extensions", "Varchar",
    };
    DBManager.VerifyTableStructure(conn, table, expectedColumns, DBManager.VerifyTableMode.STRICT);
  }
}
