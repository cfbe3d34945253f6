/*
 * Keeps in-memory FMS description collections in step with database tables. LoadAll, ReloadAll and
 * SaveChanges each open their own connection from the stored configuration, and return 0 without
 * database work when none is set. Both load entry points first verify or create six table
 * structures, then read four tables in the same order. LoadAll clears collections and refills
 * them, while ReloadAll merges into the existing contents and drops entries the database no longer
 * has. The _loaded flag, set only after a complete load, gates SaveChanges, and Modified flags are
 * reset after loads and committed saves so only later edits get written.
 */
using System;
using System.Data;
using BosMon.Data.Descriptions;
using BosMon.DBManagement;
using BosMon.Exceptions;

internal sealed class FmsDescriptionRepository : DescriptionCollectionBase
{
	/// <summary>
	/// Null when built with the single-argument constructor; the load and save entry points then do
	/// nothing and return 0 until SetConfiguration supplies a value.
	/// </summary>
	private IBosMonDBConfiguration _configuration;

	/// <summary>
	/// True only after LoadAll or ReloadAll read every table without an exception; SaveChanges
	/// writes nothing while it is false.
	/// </summary>
	private bool _loaded;

	/// <summary>
	/// Column specification passed to DBManager.VerifyTableStructure for the BOS table; the loaders
	/// later look up three of these names by ordinal, so they must stay in this list.
	/// </summary>
	private string[] _bosColumns = new string[]
	{
		ResourceStrings.GetString(401558618),
		ResourceStrings.GetString(401558600),
		ResourceStrings.GetString(401569349),
		ResourceStrings.GetString(401558626),
		ResourceStrings.GetString(401558559),
		ResourceStrings.GetString(401558626)
	};

	private string[] _lkzColumns = new string[]
	{
		ResourceStrings.GetString(401558618),
		ResourceStrings.GetString(401558600),
		ResourceStrings.GetString(401569349),
		ResourceStrings.GetString(401558626),
		ResourceStrings.GetString(401558559),
		ResourceStrings.GetString(401558626)
	};

	private string[] _okzColumns = new string[]
	{
		ResourceStrings.GetString(401558618),
		ResourceStrings.GetString(401558581),
		ResourceStrings.GetString(401569349),
		ResourceStrings.GetString(401558626),
		ResourceStrings.GetString(401558559),
		ResourceStrings.GetString(401558626)
	};

	/// <summary>
	/// Used only by VerifyTables; no load or save method in this class reads or writes the status
	/// table.
	/// </summary>
	private string[] _statusColumns = new string[]
	{
		ResourceStrings.GetString(401558618),
		ResourceStrings.GetString(401558564),
		ResourceStrings.GetString(401558750),
		ResourceStrings.GetString(401558626),
		ResourceStrings.GetString(401569349),
		ResourceStrings.GetString(401558626),
		ResourceStrings.GetString(401558559),
		ResourceStrings.GetString(401558626)
	};

	private string[] _directionColumns = new string[]
	{
		ResourceStrings.GetString(401558618),
		ResourceStrings.GetString(401558735),
		ResourceStrings.GetString(401569349),
		ResourceStrings.GetString(401558626),
		ResourceStrings.GetString(401558559),
		ResourceStrings.GetString(401558626)
	};

	/// <summary>
	/// Like the status list, this one only drives table verification; the extended status table is
	/// never loaded or saved here.
	/// </summary>
	private string[] _extendedStatusColumns = new string[]
	{
		ResourceStrings.GetString(401558618),
		ResourceStrings.GetString(401558782),
		ResourceStrings.GetString(401558761),
		ResourceStrings.GetString(401558735),
		ResourceStrings.GetString(401569349),
		ResourceStrings.GetString(401558626),
		ResourceStrings.GetString(401558559),
		ResourceStrings.GetString(401558626)
	};

	/// <summary>
	/// Rejects a null configuration with BosMonArgumentNullException, unlike SetConfiguration,
	/// which stores whatever it is given, including null.
	/// </summary>
	public FmsDescriptionRepository(AddTelegramDescriptionsController controller, IBosMonDBConfiguration configuration)
		: base(controller)
	{
		_configuration = configuration ?? throw new BosMonArgumentNullException();
	}

	public FmsDescriptionRepository(AddTelegramDescriptionsController controller)
		: base(controller)
	{
	}

	public IBosMonDBConfiguration GetConfiguration()
	{
		return _configuration;
	}

	public void SetConfiguration(IBosMonDBConfiguration configuration)
	{
		_configuration = configuration;
	}

	/// <summary>
	/// Nulls every slot of the snapshot whose entry has the same Address as the row just read, so
	/// after the read loop the non-null slots are exactly the snapshot entries that no valid
	/// database row matched. A null array, as passed by non-merge loads, is ignored, and already
	/// nulled slots are skipped.
	/// </summary>
	private void ClearMatching<T>(T[] items, T description) where T : IDescription
	{
		if (items == null)
		{
			return;
		}
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i] != null && items[i].Address == description.Address)
			{
				items[i] = default(T);
			}
		}
	}

	/// <summary>
	/// Reads every row of the BOS table into the BOS collection. With merge set the collection is
	/// paused, snapshotted, updated in place and stripped of stale entries; without it the
	/// collection is cleared and refilled. Example: the collection holds A, B and C and the table
	/// returns A and C; the snapshot ends as [null, B, null], so only B is removed.
	/// </summary>
	private void LoadBosDescriptions(IBosMonDbConnection connection, bool merge)
	{
		FmsBosDescription[] array = null;
		string tableName = GetSource().GetSettings().GetFmsBosTableName();
		string commandText = ResourceStrings.GetString(401558681) + tableName + ResourceStrings.GetString(401558852);
		if (merge)
		{
			// Stop is called before the try so that the finally block's Start always pairs with
			// it, including when the query or the reader throws.
			GetBosTable().Stop();
		}
		try
		{
			if (merge)
			{
				// Taken before any row is applied, so the snapshot holds only the entries that
				// existed before this load.
				array = GetBosTable().ToArray();
			}
			else
			{
				GetBosTable().Clear();
			}
			using (IDbCommand dbCommand = connection.CreateCommand())
			{
				dbCommand.CommandText = commandText;
				dbCommand.CommandType = CommandType.Text;
				using (IDataReader dataReader = dbCommand.ExecuteReader())
				{
					// Ordinals are resolved once per reader; GetOrdinal throws if a column is
					// missing, and the exception propagates after the finally block restarts the
					// collection.
					int ordinal = dataReader.GetOrdinal(ResourceStrings.GetString(401558618));
					int ordinal2 = dataReader.GetOrdinal(ResourceStrings.GetString(401569349));
					int ordinal3 = dataReader.GetOrdinal(ResourceStrings.GetString(401558559));
					while (dataReader.Read())
					{
						// The as string cast turns DBNull and any non-string value into null, so
						// short and long descriptions may be null here.
						string text = dataReader.GetValue(ordinal) as string;
						string shortDescription = dataReader.GetValue(ordinal2) as string;
						string longDescription = dataReader.GetValue(ordinal3) as string;
						// Rows whose address fails validation are skipped and never clear a
						// snapshot slot, so in merge mode an in-memory entry with that address is
						// removed.
						if (FmsBosDescription.IsAddressValid(text))
						{
							FmsBosDescription fmsBosDescription = new FmsBosDescription(text, shortDescription, longDescription);
							GetBosTable().AddOrUpdate(fmsBosDescription);
							ClearMatching(array, fmsBosDescription);
						}
					}
				}
			}
			if (array != null)
			{
				foreach (FmsBosDescription fmsBosDescription2 in array)
				{
					if (fmsBosDescription2 != null)
					{
						GetBosTable().Remove(fmsBosDescription2);
					}
				}
			}
			// Cleared after loading so the entries just read are not treated as edits by
			// SaveChanges.
			GetBosTable().Modified = false;
		}
		finally
		{
			if (merge)
			{
				GetBosTable().Start();
			}
		}
	}

	/// <summary>
	/// Same steps as LoadBosDescriptions, applied to the LKZ table and collection.
	/// </summary>
	private void LoadLkzDescriptions(IBosMonDbConnection connection, bool merge)
	{
		FmsLkzDescription[] array = null;
		string tableName = GetSource().GetSettings().GetFmsLkzTableName();
		string commandText = ResourceStrings.GetString(401558681) + tableName + ResourceStrings.GetString(401558852);
		if (merge)
		{
			GetLkzCache().Stop();
		}
		try
		{
			if (merge)
			{
				array = GetLkzCache().ToArray();
			}
			else
			{
				GetLkzCache().Clear();
			}
			using (IDbCommand dbCommand = connection.CreateCommand())
			{
				dbCommand.CommandText = commandText;
				dbCommand.CommandType = CommandType.Text;
				using (IDataReader dataReader = dbCommand.ExecuteReader())
				{
					int ordinal = dataReader.GetOrdinal(ResourceStrings.GetString(401558618));
					int ordinal2 = dataReader.GetOrdinal(ResourceStrings.GetString(401569349));
					int ordinal3 = dataReader.GetOrdinal(ResourceStrings.GetString(401558559));
					while (dataReader.Read())
					{
						string text = dataReader.GetValue(ordinal) as string;
						string shortDescription = dataReader.GetValue(ordinal2) as string;
						string longDescription = dataReader.GetValue(ordinal3) as string;
						if (FmsLkzDescription.IsAddressValid(text))
						{
							FmsLkzDescription fmsLkzDescription = new FmsLkzDescription(text, shortDescription, longDescription);
							GetLkzCache().AddOrUpdate(fmsLkzDescription);
							ClearMatching(array, fmsLkzDescription);
						}
					}
				}
			}
			if (array != null)
			{
				foreach (FmsLkzDescription fmsLkzDescription2 in array)
				{
					if (fmsLkzDescription2 != null)
					{
						GetLkzCache().Remove(fmsLkzDescription2);
					}
				}
			}
			GetLkzCache().Modified = false;
		}
		finally
		{
			if (merge)
			{
				GetLkzCache().Start();
			}
		}
	}

	/// <summary>
	/// Same steps as LoadBosDescriptions, applied to the OKZ table and collection.
	/// </summary>
	private void LoadOkzDescriptions(IBosMonDbConnection connection, bool merge)
	{
		FmsOkzDescription[] array = null;
		string tableName = GetSource().GetSettings().GetFmsOkzTableName();
		string commandText = ResourceStrings.GetString(401558681) + tableName + ResourceStrings.GetString(401558852);
		if (merge)
		{
			GetOkzCache().Stop();
		}
		try
		{
			if (merge)
			{
				array = GetOkzCache().ToArray();
			}
			else
			{
				GetOkzCache().Clear();
			}
			using (IDbCommand dbCommand = connection.CreateCommand())
			{
				dbCommand.CommandText = commandText;
				dbCommand.CommandType = CommandType.Text;
				using (IDataReader dataReader = dbCommand.ExecuteReader())
				{
					int ordinal = dataReader.GetOrdinal(ResourceStrings.GetString(401558618));
					int ordinal2 = dataReader.GetOrdinal(ResourceStrings.GetString(401569349));
					int ordinal3 = dataReader.GetOrdinal(ResourceStrings.GetString(401558559));
					while (dataReader.Read())
					{
						string text = dataReader.GetValue(ordinal) as string;
						string shortDescription = dataReader.GetValue(ordinal2) as string;
						string longDescription = dataReader.GetValue(ordinal3) as string;
						if (FmsOkzDescription.IsAddressValid(text))
						{
							FmsOkzDescription fmsOkzDescription = new FmsOkzDescription(text, shortDescription, longDescription);
							GetOkzCache().AddOrUpdate(fmsOkzDescription);
							ClearMatching(array, fmsOkzDescription);
						}
					}
				}
			}
			if (array != null)
			{
				foreach (FmsOkzDescription fmsOkzDescription2 in array)
				{
					if (fmsOkzDescription2 != null)
					{
						GetOkzCache().Remove(fmsOkzDescription2);
					}
				}
			}
			GetOkzCache().Modified = false;
		}
		finally
		{
			if (merge)
			{
				GetOkzCache().Start();
			}
		}
	}

	/// <summary>
	/// Takes no snapshot and never clears the collection: merge only pauses it, and in both modes
	/// rows are added or updated, so entries absent from the table remain.
	/// </summary>
	private void LoadDirectionDescriptions(IBosMonDbConnection connection, bool merge)
	{
		string tableName = GetSource().GetSettings().GetFmsDirectionTableName();
		string commandText = ResourceStrings.GetString(401558681) + tableName + ResourceStrings.GetString(401558852);
		if (merge)
		{
			GetDirections().Stop();
		}
		try
		{
			using (IDbCommand dbCommand = connection.CreateCommand())
			{
				dbCommand.CommandText = commandText;
				dbCommand.CommandType = CommandType.Text;
				using (IDataReader dataReader = dbCommand.ExecuteReader())
				{
					int ordinal = dataReader.GetOrdinal(ResourceStrings.GetString(401558618));
					int ordinal2 = dataReader.GetOrdinal(ResourceStrings.GetString(401569349));
					int ordinal3 = dataReader.GetOrdinal(ResourceStrings.GetString(401558559));
					while (dataReader.Read())
					{
						string text = dataReader.GetValue(ordinal) as string;
						string shortDescription = dataReader.GetValue(ordinal2) as string;
						string longDescription = dataReader.GetValue(ordinal3) as string;
						if (FmsDirectionDescription.IsAddressValid(text))
						{
							FmsDirectionDescription description = new FmsDirectionDescription(text, shortDescription, longDescription);
							GetDirections().AddOrUpdate(description);
						}
					}
				}
			}
			GetDirections().Modified = false;
		}
		finally
		{
			if (merge)
			{
				GetDirections().Start();
			}
		}
	}

	/// <summary>
	/// Creates four parameters from one command; the array index fixes each role used by
	/// FillParameters: 0 address, 1 short description, 2 long description, 3 location. Creation
	/// order differs from index order, but only the index matters to the callers.
	/// </summary>
	private IDbDataParameter[] CreateParameters(IDbCommand command)
	{
		IDbDataParameter[] array = new IDbDataParameter[4];
		array[0] = command.CreateParameter();
		array[0].ParameterName = ResourceStrings.GetString(401558863);
		array[3] = command.CreateParameter();
		array[3].ParameterName = ResourceStrings.GetString(401558908);
		array[2] = command.CreateParameter();
		array[2].ParameterName = ResourceStrings.GetString(401558892);
		array[1] = command.CreateParameter();
		array[1].ParameterName = ResourceStrings.GetString(401558789);
		return array;
	}

	private void FillParameters(IDbDataParameter[] parameters, IDescriptionWithLocation description)
	{
		parameters[0].Value = description.Address;
		parameters[3].Value = description.Location;
		parameters[1].Value = description.ShortDescription;
		parameters[2].Value = description.LongDescription;
	}

	/// <summary>
	/// Sets slots 0 to 2 and leaves slot 3 untouched; which overload runs depends on the
	/// compile-time type of the argument.
	/// </summary>
	private void FillParameters(IDbDataParameter[] parameters, IDescription description)
	{
		parameters[0].Value = description.Address;
		parameters[1].Value = description.ShortDescription;
		parameters[2].Value = description.LongDescription;
	}

	/// <summary>
	/// Binds the command to the wrapped connection and transaction and clears its parameter list
	/// first, so preparing a command again never stacks duplicates. The same parameter objects go
	/// into each prepared command, so one FillParameters call sets the values all of them see. A
	/// null command or commandText throws BosMonArgumentNullException.
	/// </summary>
	private void PrepareCommand(IDbCommand command, IBosMonDbConnection connection, IDbTransaction transaction, string commandText, IDbDataParameter[] parameters)
	{
		if (commandText == null || command == null)
		{
			throw new BosMonArgumentNullException();
		}
		command.CommandText = commandText;
		command.Connection = connection.InnerConnection;
		command.Transaction = transaction;
		command.Parameters.Clear();
		foreach (IDbDataParameter dataParameter in parameters)
		{
			command.Parameters.Add(dataParameter);
		}
	}

	/// <summary>
	/// Writes each modified BOS entry inside one transaction. Three commands built from resource
	/// fragments around the table name share one parameter set, and for each entry
	/// DbHelper.ExecuteUpsertSimple receives all three together with the entry's IsEmpty result.
	/// Commit runs only after every entry was processed; an exception skips both Commit and the
	/// Modified reset, so the collection still reports changes afterwards.
	/// </summary>
	private void SaveBosDescriptions(IBosMonDbConnection connection)
	{
		string text = GetSource().GetSettings().GetFmsBosTableName();
		string text2 = ResourceStrings.GetString(401558845) + text + ResourceStrings.GetString(401558825);
		string text3 = ResourceStrings.GetString(401559029) + text + ResourceStrings.GetString(401559034);
		string text4 = ResourceStrings.GetString(401559157) + text + ResourceStrings.GetString(401559137);
		using (IDbTransaction dbTransaction = connection.BeginTransaction())
		{
			using (IDbCommand command1 = connection.CreateCommand())
			{
				using (IDbCommand command2 = connection.CreateCommand())
				{
					using (IDbCommand dbCommand = connection.CreateCommand())
					{
						IDbDataParameter[] parameters = CreateParameters(command2);
						PrepareCommand(command1, connection, dbTransaction, text2, parameters);
						PrepareCommand(command2, connection, dbTransaction, text3, parameters);
						PrepareCommand(dbCommand, connection, dbTransaction, text4, parameters);
						foreach (FmsBosDescription fmsBosDescription in GetBosTable().ModifiedValues())
						{
							FillParameters(parameters, fmsBosDescription);
							DbHelper.ExecuteUpsertSimple(dbCommand, command2, command1, fmsBosDescription.IsEmpty());
						}
					}
				}
			}
			dbTransaction.Commit();
		}
		GetBosTable().Modified = false;
	}

	/// <summary>
	/// Same sequence as SaveBosDescriptions, applied to the OKZ table and collection.
	/// </summary>
	private void SaveOkzDescriptions(IBosMonDbConnection connection)
	{
		string text = GetSource().GetSettings().GetFmsOkzTableName();
		string text2 = ResourceStrings.GetString(401558845) + text + ResourceStrings.GetString(401558825);
		string text3 = ResourceStrings.GetString(401559029) + text + ResourceStrings.GetString(401559034);
		string text4 = ResourceStrings.GetString(401559157) + text + ResourceStrings.GetString(401559137);
		using (IDbTransaction dbTransaction = connection.BeginTransaction())
		{
			using (IDbCommand command1 = connection.CreateCommand())
			{
				using (IDbCommand command2 = connection.CreateCommand())
				{
					using (IDbCommand dbCommand = connection.CreateCommand())
					{
						IDbDataParameter[] parameters = CreateParameters(command2);
						PrepareCommand(command1, connection, dbTransaction, text2, parameters);
						PrepareCommand(command2, connection, dbTransaction, text3, parameters);
						PrepareCommand(dbCommand, connection, dbTransaction, text4, parameters);
						foreach (FmsOkzDescription fmsOkzDescription in GetOkzCache().ModifiedValues())
						{
							FillParameters(parameters, fmsOkzDescription);
							DbHelper.ExecuteUpsertSimple(dbCommand, command2, command1, fmsOkzDescription.IsEmpty());
						}
					}
				}
			}
			dbTransaction.Commit();
		}
		GetOkzCache().Modified = false;
	}

	/// <summary>
	/// Same sequence as SaveBosDescriptions, applied to the LKZ table and collection.
	/// </summary>
	private void SaveLkzDescriptions(IBosMonDbConnection connection)
	{
		string text = GetSource().GetSettings().GetFmsLkzTableName();
		string text2 = ResourceStrings.GetString(401558845) + text + ResourceStrings.GetString(401558825);
		string text3 = ResourceStrings.GetString(401559029) + text + ResourceStrings.GetString(401559034);
		string text4 = ResourceStrings.GetString(401559157) + text + ResourceStrings.GetString(401559137);
		using (IDbTransaction dbTransaction = connection.BeginTransaction())
		{
			using (IDbCommand command1 = connection.CreateCommand())
			{
				using (IDbCommand command2 = connection.CreateCommand())
				{
					using (IDbCommand dbCommand = connection.CreateCommand())
					{
						IDbDataParameter[] parameters = CreateParameters(command2);
						PrepareCommand(command1, connection, dbTransaction, text2, parameters);
						PrepareCommand(command2, connection, dbTransaction, text3, parameters);
						PrepareCommand(dbCommand, connection, dbTransaction, text4, parameters);
						foreach (FmsLkzDescription fmsLkzDescription in GetLkzCache().ModifiedValues())
						{
							FillParameters(parameters, fmsLkzDescription);
							DbHelper.ExecuteUpsertSimple(dbCommand, command2, command1, fmsLkzDescription.IsEmpty());
						}
					}
				}
			}
			dbTransaction.Commit();
		}
		GetLkzCache().Modified = false;
	}

	/// <summary>
	/// Runs before any load so each SELECT finds its table and columns; each of the six tables is
	/// created or updated to match its column list.
	/// </summary>
	private void VerifyTables(IBosMonDbConnection connection)
	{
		DBManager.VerifyTableStructure(connection, GetSource().GetSettings().GetFmsBosTableName(), _bosColumns, DBManager.VerifyTableMode.CreateOrUpdate);
		DBManager.VerifyTableStructure(connection, GetSource().GetSettings().GetFmsLkzTableName(), _lkzColumns, DBManager.VerifyTableMode.CreateOrUpdate);
		DBManager.VerifyTableStructure(connection, GetSource().GetSettings().GetFmsOkzTableName(), _okzColumns, DBManager.VerifyTableMode.CreateOrUpdate);
		DBManager.VerifyTableStructure(connection, GetSource().GetSettings().GetFmsStatusTableName(), _statusColumns, DBManager.VerifyTableMode.CreateOrUpdate);
		DBManager.VerifyTableStructure(connection, GetSource().GetSettings().GetFmsExtendedStatusTableName(), _extendedStatusColumns, DBManager.VerifyTableMode.CreateOrUpdate);
		DBManager.VerifyTableStructure(connection, GetSource().GetSettings().GetFmsDirectionTableName(), _directionColumns, DBManager.VerifyTableMode.CreateOrUpdate);
	}

	/// <summary>
	/// Merging load of every loaded table over one connection, in the order directions, BOS, LKZ,
	/// OKZ; returns 0 whenever it does not throw.
	/// </summary>
	public override int ReloadAll()
	{
		if (_configuration == null)
		{
			return 0;
		}
		try
		{
			using (IBosMonDbConnection connection = DbHelper.OpenConnection(_configuration))
			{
				VerifyTables(connection);
				// After any failure _loaded stays false, which blocks SaveChanges from saving a
				// partial load over the database.
				LoadDirectionDescriptions(connection, true);
				LoadBosDescriptions(connection, true);
				LoadLkzDescriptions(connection, true);
				LoadOkzDescriptions(connection, true);
			}
		}
		catch (Exception)
		{
			_loaded = false;
			throw;
		}
		_loaded = true;
		return 0;
	}

	/// <summary>
	/// Full load with the same order, error handling and 0 result as ReloadAll, except that the
	/// BOS, LKZ and OKZ collections are cleared before their rows are read.
	/// </summary>
	public override int LoadAll()
	{
		if (_configuration == null)
		{
			return 0;
		}
		try
		{
			using (IBosMonDbConnection connection = DbHelper.OpenConnection(_configuration))
			{
				VerifyTables(connection);
				LoadDirectionDescriptions(connection, false);
				LoadBosDescriptions(connection, false);
				LoadLkzDescriptions(connection, false);
				LoadOkzDescriptions(connection, false);
			}
		}
		catch (Exception)
		{
			_loaded = false;
			throw;
		}
		_loaded = true;
		return 0;
	}

	/// <summary>
	/// Does nothing when no configuration is set, when no complete load has finished, or when none
	/// of the BOS, LKZ and OKZ collections is modified. Otherwise one connection serves three
	/// separate transactions, committed in BOS, LKZ, OKZ order, so if a later save throws the
	/// earlier tables stay committed. Direction entries are neither checked nor saved here.
	/// </summary>
	public override int SaveChanges()
	{
		if (_configuration == null)
		{
			return 0;
		}
		if (_loaded && (GetBosTable().Modified || GetLkzCache().Modified || GetOkzCache().Modified))
		{
			using (IBosMonDbConnection connection = DbHelper.OpenConnection(_configuration))
			{
				SaveBosDescriptions(connection);
				SaveLkzDescriptions(connection);
				SaveOkzDescriptions(connection);
			}
		}
		return 0;
	}
}
