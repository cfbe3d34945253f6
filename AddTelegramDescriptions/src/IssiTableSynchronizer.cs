using System;
using System.Data;
using BosMon.Data.Descriptions;
using BosMon.DBManagement;
using BosMon.Exceptions;

/// <summary>
/// Descriptions list with implemented load-descriptions-from-database functions.
/// </summary>
internal sealed class IssiTableSynchronizer : GenericDescriptionCache
{
	/// <summary>
	/// Configuration of the database connections.
	/// </summary>
	private IBosMonDBConfiguration configuration;

	/// <summary>
	/// Whether the last database access succeeded.
	/// </summary>
	private bool isDbConnActive;

	/// <summary>
	/// Names of columns of the descriptions table.
	/// </summary>
	private string[] descrsStructure = new string[]
	{
		ResourceStrings.GetString(401558618),
		ResourceStrings.GetString(401558564),
		ResourceStrings.GetString(401558750),
		ResourceStrings.GetString(401558626),
		ResourceStrings.GetString(401569349),
		ResourceStrings.GetString(401558626),
		ResourceStrings.GetString(401558559),
		ResourceStrings.GetString(401558626),
	};

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="intPlugin">Interface of the plugin.</param>
	/// <param name="configuration">Configuration of the database connections.</param>
	/// <exception cref="BosMonArgumentNullException"/>
	public IssiTableSynchronizer(AddTelegramDescriptionsController intPlugin, IBosMonDBConfiguration configuration)
		: base(intPlugin)
	{
		this.configuration = configuration ?? throw new BosMonArgumentNullException();
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="intPlugin">Interface of the plugin.</param>
	public IssiTableSynchronizer(AddTelegramDescriptionsController intPlugin)
		: base(intPlugin)
	{

	}

	/// <summary>
	/// Configuration of the database connections.
	/// </summary>
	public IBosMonDBConfiguration Configuration
	{
		get => configuration;
		set => configuration = value;
	}

	/// <summary>
	/// Removes descriptions whose addresses equals to given one.
	/// </summary>
	/// <typeparam name="T">Type of the collection elements.</typeparam>
	/// <param name="array">Array to replace descriptions in.</param>
	/// <param name="descToRep">Description to replace.</param>
	/// <remarks>Method is designed for fetching descriptions from database.</remarks>
	private void RemoveDescrsIfAddrEq<T>(T[] array, T descToRep) where T : IDescription
	{
		// A null array means nothing to remove, as in a non-suspended load.
		if (array == null)
			return;

		for (int i = 0; i < array.Length; i++)
		{
			// Matching entries are nulled rather than removed so the array keeps its length; the
			// final sweep skips the nulls.
			if (array[i] != null && array[i].Address == descToRep.Address) {
				array[i] = default(T);
			}
		}
	}

	/// <summary>
	/// Verifies if descriptions table contains required columns.
	/// </summary>
	private DBManager.VERIFY_TABLE_STRUCTURE_RESULT VerifyStructure(IBosMonDbConnection conn)
	{
		string tableName = GetContext().GetSettings().KeyTable();
		// Checks only that the required columns exist; extra columns are allowed. The result is
		// returned but its caller does not act on it.
		DBManager.VERIFY_TABLE_STRUCTURE_RESULT verifyRes = DBManager.VerifyTableStructure(conn, tableName, descrsStructure, DBManager.VerifyTableMode.ContainsColumns);

		return verifyRes;
	}

	/// <summary>
	/// Fetches descriptions from database and puts them into this list.
	/// </summary>
	/// <param name="conn">Open database connection.</param>
	/// <param name="suspendUpdates">Whether the list is stopped while loading and old descriptions are kept until replaced.</param>
	private void LoadDescriptions(IBosMonDbConnection conn, bool suspendUpdates)
	{
		LocatedDescription[] oldDescrs;
		string tableName = GetContext().GetSettings().KeyTable();
		string sqlStr = ResourceStrings.GetString(401557511) + tableName + ResourceStrings.GetString(401558852);

		// In suspended mode the old entries stay visible until each is replaced or removed at the
		// end, so the list never appears empty mid-load.
		if (suspendUpdates)
			Stop();

		try
		{
			if (suspendUpdates)
			{
				oldDescrs = ToArray();
			}
			else
			{
				oldDescrs = null;
				// Non-suspended mode empties the list first, so a failed query leaves it empty.
				Clear();
			}

			using (IDbCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = sqlStr;
				cmd.CommandType = CommandType.Text;

				using (IDataReader dr = cmd.ExecuteReader())
				{
					int addressIndex = dr.GetOrdinal(ResourceStrings.GetString(401558618));
					int locationIndex = dr.GetOrdinal(ResourceStrings.GetString(401558750));
					int descriptionIndex = dr.GetOrdinal(ResourceStrings.GetString(401569349));
					int remarkIndex = dr.GetOrdinal(ResourceStrings.GetString(401558559));

					while (dr.Read())
					{
						// Non-string values such as DBNull become null; a null address then fails
						// IsValidAddress and the row is skipped.
						string address = dr.GetValue(addressIndex) as string;
						string location = dr.GetValue(locationIndex) as string;
						string description = dr.GetValue(descriptionIndex) as string;
						string remark = dr.GetValue(remarkIndex) as string;

						if (LocatedDescription.IsValidAddress(address))
						{
							LocatedDescription descr = new LocatedDescription(address, location, description, remark);
							// Rows with a duplicate address update the existing entry instead of
							// adding a second one.
							AddOrUpdate(descr);

							if (oldDescrs != null)
								RemoveDescrsIfAddrEq(oldDescrs, descr);
						}
					}
				}
			}

			// Whatever old entries were not matched by any row are no longer in the table and are
			// dropped.
			if (oldDescrs != null)
			{
				foreach (LocatedDescription oldDescr in oldDescrs)
				{
					if (oldDescr != null)
						Remove(oldDescr);
				}
			}

			// A fresh load equals the database contents, so nothing is pending.
			Modified = false;
		}
		finally
		{
			// Runs even if the query throws, so the list is never left stopped.
			if (suspendUpdates)
				Start();
		}
	}

	/// <summary>
	/// Fetches data from database and inject them into descriptions list inside this object.
	/// </summary>
	public override int GetKeyWidth()
	{
		// Without a configuration nothing is loaded and no connection state changes.
		if (configuration == null)
			return 0;

		try
		{
			using (IBosMonDbConnection conn = DbHelper.OpenConnection(configuration))
			{
				// Verify
				VerifyStructure(conn);

				// Fetching description from database
				LoadDescriptions(conn, false);
			}
		}
		catch (Exception)
		{
			// Failure is recorded before rethrowing so the state reflects the last attempt.
			isDbConnActive = false;
			throw;
		}

		isDbConnActive = true;
		return 0;
	}
}
