/// <summary>
/// Wraps ADO.NET command work on a connection from the BosMon DB layer: opening and closing
/// connections, reading a built query lazily into typed rows, and writing a sequence of items
/// inside one transaction. The batch methods create one parameter array and attach it to a delete,
/// an update and an insert command. For each item they fill the parameters and pick which command
/// to run, committing only after the last item. Several write paths share one upsert rule: run the
/// update first, and insert only when it touches no rows. Connections from OpenConnection belong to
/// the caller, who ends them with CloseConnection.
/// </summary>
internal static class DbHelper
{
	/// <summary>
	/// Yields source[0], source[2] and so on; for {"a","b","c"} it yields "a" and "c", and an empty
	/// array yields nothing.
	/// </summary>
	public static System.Collections.Generic.IEnumerable<string> EvenIndexed(string[] source)
	{
		for (int index = 0; index < source.Length; index += 2)
		{
			yield return source[index];
		}
	}

	/// <summary>
	/// Runs lazily: nothing is built or executed until the result is enumerated, and the command
	/// and reader stay open until enumeration ends or the enumerator is disposed. The command text
	/// joins resource strings, each column name wrapped in the same resource string, and the table
	/// name.
	/// </summary>
	public static System.Collections.Generic.IEnumerable<T> QueryRows<T>(BosMon.DBManagement.IBosMonDbConnection connection, string tableName, System.Collections.Generic.IEnumerable<string> columnNames, System.Func<System.Data.IDataReader, ColumnMap, T> rowFactory)
	{
		string commandText = string.Concat(
			ResourceStrings.GetString(401556390),
			BosMon.Utils.ArrayEx.Concat(ResourceStrings.GetString(401563007), System.Linq.Enumerable.Select(columnNames, (string s) => ResourceStrings.GetString(401556414) + s + ResourceStrings.GetString(401556414)), true),
			ResourceStrings.GetString(401558612),
			tableName,
			ResourceStrings.GetString(401556414));
		using (System.Data.IDbCommand command = connection.CreateCommand())
		{
			command.CommandText = commandText;
			command.CommandType = System.Data.CommandType.Text;
			ColumnMap columnMap = new ColumnMap();
			using (System.Data.IDataReader reader = command.ExecuteReader())
			{
				// Columns are looked up by name once, before the first row, so the factory can
				// read by ordinal; GetOrdinal throws if the reader lacks a column. columnNames is
				// enumerated a second time here, after the text was built from it.
				foreach (string column in columnNames)
				{
					columnMap[column] = reader.GetOrdinal(column);
				}
				while (reader.Read())
				{
					// A factory that returns null drops that row instead of ending the sequence.
					T row = rowFactory(reader, columnMap);
					if (row != null)
					{
						yield return row;
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes every item in one transaction, choosing a delete, insert or update for each. Items
	/// that are both deleted and new are skipped, since they have no stored row. New items are
	/// inserted and their generated id is passed to onInserted. Other items are updated, and
	/// inserted as if new when the update affects no rows.
	/// </summary>
	public static void SyncRecords<T>(BosMon.DBManagement.IBosMonDbConnection connection, string selectSql, string insertSql, string updateSql, string deleteSql, System.Collections.Generic.IEnumerable<T> items, System.Func<T, bool> isDeleted, System.Func<T, bool> isNew, System.Action<uint, T> onInserted, System.Action<T> onDeleted, System.Func<System.Data.IDbCommand, System.Data.IDbDataParameter[]> createParameters, System.Action<System.Data.IDbDataParameter[], T> setParameters)
	{
		using (System.Data.IDbTransaction transaction = connection.BeginTransaction())
		{
			System.Data.IDbCommand deleteCommand = connection.CreateCommand();
			try
			{
				System.Data.IDbCommand updateCommand = connection.CreateCommand();
				try
				{
					System.Data.IDbCommand insertCommand = connection.CreateCommand();
					try
					{
						// One parameter array, created through the update command, is attached to
						// all three commands, so setParameters fills the values once per item for
						// whichever command then runs.
						System.Data.IDbDataParameter[] parameters = createParameters(updateCommand);
						PrepareCommand(deleteCommand, connection, transaction, deleteSql, parameters);
						PrepareCommand(updateCommand, connection, transaction, updateSql, parameters);
						PrepareCommand(insertCommand, connection, transaction, insertSql, parameters);
						foreach (T item in items)
						{
							setParameters(parameters, item);
							bool itemIsNew = isNew(item);
							if (isDeleted(item))
							{
								if (!itemIsNew)
								{
									deleteCommand.ExecuteNonQuery();
									onDeleted(item);
								}
							}
							else if (itemIsNew)
							{
								insertCommand.ExecuteNonQuery();
								// The id is read inside the same transaction right after the
								// insert, so it belongs to this row; it is cast to uint before the
								// callback.
								uint insertedId = (uint)connection.GetLastInsertedId(transaction);
								onInserted(insertedId, item);
							}
							else if (updateCommand.ExecuteNonQuery() == 0)
							{
								// Reached when the update matched no row, so the item is stored as
								// a fresh record and reported through onInserted like a new one.
								insertCommand.ExecuteNonQuery();
								uint insertedId = (uint)connection.GetLastInsertedId(transaction);
								onInserted(insertedId, item);
							}
						}
						// Commit runs only after every item succeeded; an exception skips it and
						// leaves the transaction uncommitted when the using block disposes it.
						transaction.Commit();
					}
					finally
					{
						// The nested finally blocks dispose the commands in reverse order of
						// creation, each one even if a later step throws.
						if (insertCommand != null)
						{
							insertCommand.Dispose();
						}
					}
				}
				finally
				{
					if (updateCommand != null)
					{
						updateCommand.Dispose();
					}
				}
			}
			finally
			{
				if (deleteCommand != null)
				{
					deleteCommand.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Same transaction and shared-parameter setup as SyncRecords, but without a new flag or id
	/// callbacks. Each item is deleted if isDeleted says so; otherwise ExecuteUpsertSimple updates
	/// it and inserts it when the update affects no rows.
	/// </summary>
	public static void ExecuteBatch<T>(BosMon.DBManagement.IBosMonDbConnection connection, string selectSql, string insertSql, string updateSql, string deleteSql, System.Collections.Generic.IEnumerable<T> items, System.Func<T, bool> isDeleted, System.Func<System.Data.IDbCommand, System.Data.IDbDataParameter[]> createParameters, System.Action<System.Data.IDbDataParameter[], T> setParameters)
	{
		using (System.Data.IDbTransaction transaction = connection.BeginTransaction())
		{
			System.Data.IDbCommand deleteCommand = connection.CreateCommand();
			try
			{
				System.Data.IDbCommand updateCommand = connection.CreateCommand();
				try
				{
					using (System.Data.IDbCommand insertCommand = connection.CreateCommand())
					{
						System.Data.IDbDataParameter[] parameters = createParameters(updateCommand);
						PrepareCommand(deleteCommand, connection, transaction, deleteSql, parameters);
						PrepareCommand(updateCommand, connection, transaction, updateSql, parameters);
						PrepareCommand(insertCommand, connection, transaction, insertSql, parameters);
						foreach (T item in items)
						{
							setParameters(parameters, item);
							ExecuteUpsertSimple(insertCommand, updateCommand, deleteCommand, isDeleted(item));
						}
						transaction.Commit();
					}
				}
				finally
				{
					if (updateCommand != null)
					{
						updateCommand.Dispose();
					}
				}
			}
			finally
			{
				if (deleteCommand != null)
				{
					deleteCommand.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Clears earlier parameters first, so reusing a command adds no duplicates; the command is
	/// bound to the wrapper's inner connection and to the transaction so it runs inside it.
	/// </summary>
	private static void PrepareCommand(System.Data.IDbCommand command, BosMon.DBManagement.IBosMonDbConnection connection, System.Data.IDbTransaction transaction, string commandText, System.Data.IDbDataParameter[] parameters)
	{
		command.CommandText = commandText;
		command.Connection = connection.InnerConnection;
		command.Transaction = transaction;
		command.Parameters.Clear();
		foreach (System.Data.IDbDataParameter parameter in parameters)
		{
			command.Parameters.Add(parameter);
		}
	}

	/// <summary>
	/// Returns an already opened connection that the caller owns and should release with
	/// CloseConnection.
	/// </summary>
	public static BosMon.DBManagement.IBosMonDbConnection OpenConnection(BosMon.DBManagement.IBosMonDBConfiguration configuration)
	{
		if (configuration == null)
		{
			throw new BosMon.Exceptions.BosMonArgumentNullException();
		}
		BosMon.DBManagement.IBosMonDbConnection connection = configuration.GetConnection();
		connection.Open();
		return connection;
	}

	/// <summary>
	/// The command is enlisted in the given transaction before the text runs and is disposed
	/// afterwards; committing or rolling back the transaction is left to the caller.
	/// </summary>
	public static void ExecuteInTransaction(BosMon.DBManagement.IBosMonDbConnection connection, System.Data.IDbTransaction transaction, string sql)
	{
		using (System.Data.IDbCommand command = connection.CreateCommand())
		{
			command.Transaction = transaction;
			ExecuteText(command, sql);
		}
	}

	/// <summary>
	/// Runs sql as plain text and discards the affected-row count.
	/// </summary>
	public static void ExecuteText(System.Data.IDbCommand command, string sql)
	{
		command.CommandText = sql;
		command.CommandType = System.Data.CommandType.Text;
		command.ExecuteNonQuery();
	}

	public static void ExecuteInTransactionWithFallback(BosMon.DBManagement.IBosMonDbConnection connection, System.Data.IDbTransaction transaction, string insertSql, string updateSql)
	{
		using (System.Data.IDbCommand command = connection.CreateCommand())
		{
			command.Transaction = transaction;
			ExecuteWithFallback(command, insertSql, updateSql);
		}
	}

	/// <summary>
	/// Tries the update first and runs the insert only when the update affected no rows, so an
	/// existing row is changed and a missing one is created. The same command object is reused for
	/// both statements.
	/// </summary>
	public static void ExecuteWithFallback(System.Data.IDbCommand command, string insertSql, string updateSql)
	{
		command.CommandText = updateSql;
		command.CommandType = System.Data.CommandType.Text;
		if (command.ExecuteNonQuery() != 0)
		{
			return;
		}
		command.CommandText = insertSql;
		command.CommandType = System.Data.CommandType.Text;
		command.ExecuteNonQuery();
	}

	/// <summary>
	/// A deleted item that is also new was never stored, so it is skipped, as in SyncRecords.
	/// </summary>
	public static void ExecuteUpsert(System.Data.IDbCommand insertCommand, System.Data.IDbCommand updateCommand, System.Data.IDbCommand deleteCommand, bool isDeleted, bool isNew)
	{
		if (isDeleted)
		{
			if (!isNew)
			{
				deleteCommand.ExecuteNonQuery();
			}
			return;
		}
		if (isNew)
		{
			insertCommand.ExecuteNonQuery();
		}
		else if (updateCommand.ExecuteNonQuery() == 0)
		{
			// An update that matched no row falls back to an insert.
			insertCommand.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// Unlike ExecuteUpsert there is no new flag, so a deleted item always runs the delete, and
	/// every other item tries the update before any insert.
	/// </summary>
	public static void ExecuteUpsertSimple(System.Data.IDbCommand insertCommand, System.Data.IDbCommand updateCommand, System.Data.IDbCommand deleteCommand, bool isDeleted)
	{
		if (isDeleted)
		{
			deleteCommand.ExecuteNonQuery();
		}
		else if (updateCommand.ExecuteNonQuery() == 0)
		{
			insertCommand.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// Closes and then disposes the connection; a null connection throws instead of being ignored.
	/// </summary>
	public static void CloseConnection(BosMon.DBManagement.IBosMonDbConnection connection)
	{
		if (connection == null)
		{
			throw new BosMon.Exceptions.BosMonArgumentNullException();
		}
		connection.Close();
		connection.Dispose();
	}
}
