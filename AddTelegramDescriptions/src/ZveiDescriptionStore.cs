/*
 * Loads ZVEI descriptions from a database table into the inherited store and writes changed ones
 * back. A load first checks or repairs the table against the columns list and then reads its rows
 * through FieldsToObject. ReloadAll and LoadAll differ only in the merge flag they pass.
 * SaveChanges writes only after a load has succeeded and the data has been modified. Without a
 * configuration, every load and save returns 0 and does nothing.
 */
using System;
using System.Data;
using BosMon.DBManagement;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Utils;

sealed partial class ZveiDescriptionStore : ZveiDescriptionRepository
{
	private IBosMonDBConfiguration dbConf;
	private bool dbFileValid;
	/// <summary>
	/// The entries at even indices are the column names that LoadInternal queries.
	/// VerifyTableStructure receives the whole list, including the odd-indexed entries paired with
	/// each name.
	/// </summary>
	private string[] columns = new string[]
	{
		ResourceStrings.GetString (401558618),
		ResourceStrings.GetString (401552275),
		ResourceStrings.GetString (401559287),
		ResourceStrings.GetString (401559269),
		ResourceStrings.GetString (401559185),
		ResourceStrings.GetString (401559269),
		ResourceStrings.GetString (401558750),
		ResourceStrings.GetString (401558626),
		ResourceStrings.GetString (401569349),
		ResourceStrings.GetString (401558626),
		ResourceStrings.GetString (401558559),
		ResourceStrings.GetString (401558626)
	};

	#region Constructors

	public ZveiDescriptionStore (AddTelegramDescriptionsController app, IBosMonDBConfiguration dbc) : base (app)
	{
		SetConfiguration (dbc ?? throw new BosMonArgumentNullException ());
	}

	/// <summary>
	/// This constructor leaves dbConf null, so ReloadAll, LoadAll and SaveChanges return 0 without
	/// touching a database until SetConfiguration is called.
	/// </summary>
	public ZveiDescriptionStore (AddTelegramDescriptionsController app) : base (app)
	{
	}

	#endregion

	#region Public methods

	public IBosMonDBConfiguration GetConfiguration ()
	{
		return dbConf;
	}

	public void SetConfiguration (IBosMonDBConfiguration dbc)
	{
		dbConf = dbc;
	}

	#endregion

	#region Private methods

	private ZveiDescription FieldsToObject (IDataReader reader, ColumnMap columnMap)
	{
		string address = DataReaderFieldExtensions.GetStringField (reader, ResourceStrings.GetString (401558618), columnMap);
		string shortDescription = DataReaderFieldExtensions.GetStringField (reader, ResourceStrings.GetString (401558750), columnMap);
		string longDescription = DataReaderFieldExtensions.GetStringField (reader, ResourceStrings.GetString (401569349), columnMap);
		string location = DataReaderFieldExtensions.GetStringField (reader, ResourceStrings.GetString (401558559), columnMap);

		// A row whose address fails validation yields null instead of a description.
		if (ZveiDescription.IsAddressValid (address))
		{
			return new ZveiDescription (address, shortDescription, longDescription, location);
		}

		return null;
	}

	private IDbDataParameter[] BuildInsertOrUpdateCommand (IDbCommand cmd)
	{
		IDbDataParameter[] parameters = new IDbDataParameter[6];
		parameters[0] = cmd.CreateParameter ();
		parameters[0].ParameterName = ResourceStrings.GetString (401558863);
		parameters[1] = cmd.CreateParameter ();
		parameters[1].ParameterName = ResourceStrings.GetString (401559219);
		parameters[2] = cmd.CreateParameter ();
		parameters[2].ParameterName = ResourceStrings.GetString (401559200);
		parameters[3] = cmd.CreateParameter ();
		parameters[3].ParameterName = ResourceStrings.GetString (401558789);
		parameters[4] = cmd.CreateParameter ();
		parameters[4].ParameterName = ResourceStrings.GetString (401558892);
		parameters[5] = cmd.CreateParameter ();
		parameters[5].ParameterName = ResourceStrings.GetString (401558908);

		return parameters;
	}

	/// <summary>
	/// The indexes match the parameter order set up in BuildInsertOrUpdateCommand. Parameters 1 and
	/// 2 both receive the same current UTC Unix timestamp.
	/// </summary>
	private void SetInsertOrUpdateCommandParameters (IDbDataParameter[] parameters, IDescriptionWithLocation dr)
	{
		DateTime now = DateTime.UtcNow;
		long timestamp = Misc.ConvertToUnixTimestamp (now.Ticks, true);
		parameters[0].Value = dr.Address;
		parameters[1].Value = timestamp;
		parameters[2].Value = timestamp;
		parameters[5].Value = dr.Location;
		parameters[3].Value = dr.ShortDescription;
		parameters[4].Value = dr.LongDescription;
	}

	private void SaveInternal (IBosMonDbConnection conn)
	{
		ZveiDescription[] data = ModifiedValues ();

		if (data != null && data.Length > 0)
		{
			string tbl = GetContext ().GetSettings ().GetZveiTableName ();
			string query = ResourceStrings.GetString (401558845) + tbl + ResourceStrings.GetString (401558825);
			string checkQuery = ResourceStrings.GetString (401559157) + tbl + ResourceStrings.GetString (401554475);
			string updateQuery = ResourceStrings.GetString (401559029) + tbl + ResourceStrings.GetString (401552309);

			DbHelper.ExecuteBatch<ZveiDescription> (conn, tbl, checkQuery, updateQuery, query, ModifiedValues (), x => x.IsEmpty (), BuildInsertOrUpdateCommand, SetInsertOrUpdateCommandParameters);

			// The flag is cleared only after the batch returns. If the batch throws, Modified
			// stays true and the next SaveChanges tries to write again.
			Modified = false;
		}
	}

	private void AssureTableStructure (IBosMonDbConnection conn)
	{
		string table = GetContext ().GetSettings ().GetZveiTableName ();
		// The table is created when absent and adjusted to the columns list before every load.
		DBManager.VerifyTableStructure (conn, table, columns, DBManager.VerifyTableMode.AddTableAndFixTableType);
	}

	public override int ReloadAll ()
	{
		if (dbConf == null)
		{
			return 0;
		}

		try
		{
			using (IBosMonDbConnection conn = DbHelper.OpenConnection (dbConf))
			{
				AssureTableStructure (conn);
				// The merge flag is the only difference from LoadAll, which passes false.
				LoadInternal (conn, true);
			}

			// dbFileValid becomes true only after a load finishes without error. Any failure
			// clears it and rethrows, and a false value stops SaveChanges from writing.
			dbFileValid = true;
			return 0;
		}
		catch (Exception ex)
		{
			dbFileValid = false;
			throw;
		}
	}

	public override int LoadAll ()
	{
		if (dbConf == null)
		{
			return 0;
		}

		try
		{
			using (IBosMonDbConnection conn = DbHelper.OpenConnection (dbConf))
			{
				AssureTableStructure (conn);
				LoadInternal (conn, false);
			}

			dbFileValid = true;
			return 0;
		}
		catch (Exception ex)
		{
			dbFileValid = false;
			throw;
		}
	}

	public override int SaveChanges ()
	{
		if (dbConf == null)
		{
			return 0;
		}

		// Changes are not written until a load has succeeded, so a database that failed to load is
		// not overwritten with in-memory data.
		if (dbFileValid && Modified)
		{
			using (IBosMonDbConnection conn = DbHelper.OpenConnection (dbConf))
			{
				SaveInternal (conn);
			}
		}

		return 0;
	}

	#endregion

	private void RemoveEntry (uint key)
	{
		Remove (key);
	}

	private void LoadInternal (IBosMonDbConnection conn, bool merge)
	{
		// Only the even-indexed column names are queried, and FieldsToObject turns each row into a
		// description.
		LoadRows (DbHelper.QueryRows (conn, GetContext ().GetSettings ().GetZveiTableName (), DbHelper.EvenIndexed (columns), FieldsToObject), merge);
	}
}
