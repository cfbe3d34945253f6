/*
 * Keeps HTTP sessions in an observable in-memory dictionary and mirrors them to a database table.
 * Change events from the dictionary and from each session are sorted into added, deleted and dirty
 * lists, and each change marks the store changed; with autoSave on, every change runs Save at
 * once. Save nets out the lists and hands them to CommitSessionsToDatabase, which writes them in
 * one transaction and empties them after the commit. Load verifies the table, refills the
 * dictionary from it with autoSave suspended, then clears the lists so loaded rows are not written
 * back. All list work happens under a lock on the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using BosMon.Collections;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Utils;

using HttpServer.Session;

internal sealed class SessionManager : SessionStoreBase
{
	protected bool hasChanges;
	/// <summary>
	/// Set while Save runs, so a change raised during the save on the same thread, under the
	/// reentrant lock, does not start a nested save.
	/// </summary>
	private bool SaveInProgress;
	private readonly IBosMonDBConfiguration _dbConfig;
	private IBosMonDbConnection _connection;

	/// <summary>
	/// Alternates a column name with a resolved string and is handed to
	/// DBManager.VerifyTableStructure, which Load uses to create or update the table.
	/// </summary>
	private readonly string[] _verificationStructure =
	{
		"SessionId",
		StringResolver.Resolve(-712199445),
		"OperatorId",
		StringResolver.Resolve(-712199515),
		"Accessed",
		StringResolver.Resolve(-712199542),
		"Object",
		StringResolver.Resolve(-712199576)
	};

	protected bool autoSave = true;

	private string tableName = "Sessions";
	
	/// <summary>
	/// Sessions changed in place, added to the dictionary, and removed or replaced in it. The
	/// handlers check Contains before adding, so each list holds a session at most once. Save and
	/// CommitSessionsToDatabase drain these lists.
	/// </summary>
	protected List<SessionData> dirtySessions  = new List<SessionData>();
	protected List<SessionData> addedSessions  = new List<SessionData>();
	protected List<SessionData> deletedSessions  = new List<SessionData>();

	private readonly LockedObservableDictionary<string, SessionData> _sessions = new LockedObservableDictionary<string, SessionData>();

	public SessionManager(IBosMonDBConfiguration dbConfig)
	{
		_dbConfig = dbConfig ?? throw new BosMonArgumentNullException();
		_sessions.CollectionChanged += CollectionChangedHandler;
	}

	/// <summary>
	/// For Remove and Replace, the old sessions are unsubscribed and queued for deletion. For Add
	/// and Replace, the new ones are subscribed to OnSessionModified and queued for insertion. A
	/// Replace therefore both deletes the old row and inserts the new session.
	/// </summary>
	private void CollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs<KeyValuePair<string, SessionData>> args)
	{
		lock (_sessions)
		{
			if (args.Action == NotifyCollectionChangedAction.Remove ||
				args.Action == NotifyCollectionChangedAction.Replace)
			{
				if (args.OldItems != null)
				{
					foreach (KeyValuePair<string, SessionData> item in args.OldItems)
					{
						item.Value.ObservableItemModifiedEvent -= OnSessionModified;
						if (!deletedSessions.Contains(item.Value))
							deletedSessions.Add(item.Value);
					}
				}
			}
		
			if (args.Action == NotifyCollectionChangedAction.Add ||
				args.Action == NotifyCollectionChangedAction.Replace)
			{
				if (args.NewItems != null)
				{
					foreach (KeyValuePair<string, SessionData> item in args.NewItems)
					{
						item.Value.ObservableItemModifiedEvent += OnSessionModified;
						if (!addedSessions.Contains(item.Value))
							addedSessions.Add(item.Value);
					}
				}
			}

			MarkChanged();
		}
	}

	/// <summary>
	/// Queues a session whose own modified event fired, so its row is updated on the next save.
	/// </summary>
	protected void OnSessionModified(object sender, ItemModifiedEventArgs<SessionData> args)
	{
		lock (_sessions)
		{
			if (!dirtySessions.Contains(args.Item))
				dirtySessions.Add(args.Item);
			MarkChanged();
		}
	}

	/// <summary>
	/// Both handlers call this with the dictionary lock held. Save takes the same lock again, which
	/// the reentrant Monitor allows.
	/// </summary>
	private void MarkChanged()
	{
		hasChanges = true;
		if (autoSave) Save();
	}

	private static IDbDataParameter[]  CreatePramaters(IDbCommand command)
	{
		var oParameters = new IDbDataParameter[4];
		oParameters[0] = command.CreateParameter();
		oParameters[0].ParameterName = "@SessionId";
		oParameters[1] = command.CreateParameter();
		oParameters[1].ParameterName = "@OperatorId";
		oParameters[2] = command.CreateParameter();
		oParameters[2].ParameterName = "@Accessed";
		oParameters[3] = command.CreateParameter();
		oParameters[3].ParameterName = "@Object";
		return oParameters;
	}

	private static IBosMonDbConnection GetConnection(IBosMonDBConfiguration dbConfig)
	{
		if (dbConfig == null) throw new BosMonArgumentNullException();
		var connection = dbConfig.GetConnection();
		connection.Open();
		return connection;
	}

	/// <summary>
	/// _connection is cleared before closing, so a later call finds null and does nothing.
	/// </summary>
	private void CloseConnection()
	{
		var oTempCon = _connection;
		_connection = null;
		if (oTempCon != null)
		{
			oTempCon.Close();
			oTempCon.Dispose(); 
		}
	}

	public void VerifyTable(IBosMonDbConnection connection, string tableName)
	{
		DBManager.VerifyTableStructure(connection, tableName, _verificationStructure, DBManager.VerifyTableMode.ECreateAndUpdateReportColumns);
	}

	/// <summary>
	/// Column roles differ from their names. SessionId holds the numeric revision that later keys
	/// updates and deletes. OperatorId holds the session id string that becomes the dictionary key.
	/// </summary>
	private void GetSessionsFromDatabase(IBosMonDbConnection connection)
	{
		var commandText =
			$"SELECT SessionId, OperatorId, Accessed, Object FROM {tableName};";


		try	{
			using var command = connection.CreateCommand();
			command.CommandText = commandText;
			command.CommandType = CommandType.Text;
			using var reader = command.ExecuteReader();
			var sesIdOrd = reader.GetOrdinal("SessionId");
			var opIdOrd = reader.GetOrdinal("OperatorId");
			var accessedOrd = reader.GetOrdinal("Accessed");
			var objOrd = reader.GetOrdinal("Object");

			while (reader.Read())
			{
				try
				{
					var revision = reader.GetInt32(sesIdOrd);
					var ses = reader.GetValue(opIdOrd) as string;
					var accessed = Misc.ConvertFromUnixTimestamp((int) reader.GetValue(accessedOrd), false);
					var obj = reader.GetValue(objOrd) as string;

					// When two rows carry the same session id, the first one read wins and later
					// ones are skipped.
					if (!_sessions.Keys.Contains(ses))
					{
						var session = new SessionData(ses) {Accessed = accessed };
						session.SetRevision(revision);
						session.DeserializeItems(obj);
						_sessions.Add(ses, session);
					}

				}
				catch (Exception ex)
				{
					// A bad row is logged and skipped so the remaining rows still load. The outer
					// catch covers failures such as a missing column, after which nothing more is
					// read.
					BosMonLog.WriteException(LogSeverity.ESevere, "BosMon.ConnectionSvc", "Error reading a row from DB into session", StringResolver.Resolve(-712199241), ex);
				}
			}


		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.ESevere, "BosMon.ConnectionSvc", "Error reading a row from DB into session", StringResolver.Resolve(-712199241), ex);
		}
	}

	private void CommitSessionsToDatabase(IBosMonDbConnection connection, IList<SessionData> added, IList<SessionData> removed, IList<SessionData> updated)
	{
		var deleteCommandText = "DELETE FROM " + tableName + " WHERE SessionId = @SessionId";

		var updateCommandText = "UPDATE " + tableName + " SET SessionId = @SessionId, OperatorId = @OperatorId, Accessed = @Accessed, Object = @Object \r\n"
										 + "WHERE SessionId = @SessionId";

		var insertCommandText = "INSERT INTO " + tableName + " (SessionId, OperatorId, Accessed, Object) OUTPUT INSERTED.SessionId\r\n"
										 + "VALUES (@SessionId, @OperatorId, @Accessed, @Object)";

		using var transaction = connection.BeginTransaction();

		using var deleteCommand = connection.CreateCommand();

		using var updateCommand = connection.CreateCommand();

		using var insertCommand = connection.CreateCommand();

		// Each command gets its own parameter array, since a parameter belongs to one command's
		// collection. The delete binds only @SessionId but still carries all four.
		var deleteParameters = CreatePramaters(deleteCommand);
		var parameters = CreatePramaters(updateCommand);
		var insertParameters = CreatePramaters(insertCommand);

		PrepareCommand(deleteCommand, connection, transaction, deleteCommandText, deleteParameters);
		PrepareCommand(updateCommand, connection, transaction, updateCommandText, parameters);
		PrepareCommand(insertCommand, connection, transaction, insertCommandText, insertParameters);

		// perform all deletions
		foreach (var removedSession in removed)
		{
			if (removedSession == null) continue;
			SetKeyParameter(deleteParameters, removedSession);
			deleteCommand.ExecuteNonQuery();
		}

		// Deletes run first, then updates, then inserts, all inside one transaction. The lists are
		// cleared only after the commit. If any command throws, the transaction is never committed
		// and the lists keep their sessions for the next save.
		foreach (var updateSession in updated)
		{
			if (updateSession == null) continue;
			SetSessionParameters(parameters, updateSession);
			// Zero affected rows means no row has this revision yet. The session is then inserted
			// and takes the database's new id as its revision.
			if (updateCommand.ExecuteNonQuery() == 0)
			{
				SetSessionParameters(insertParameters, updateSession);
				insertCommand.ExecuteNonQuery();
				var newId = connection.GetLastInsertedId(transaction);
				updateSession.SetRevision(newId);
			}
		}

		// perform all inserts
		foreach (var newSession in added)
		{
			if (newSession == null) continue;
			SetSessionParameters(insertParameters, newSession);
			insertCommand.ExecuteNonQuery();
			newSession.SetRevision(connection.GetLastInsertedId(transaction));
			// An inserted session needs no update in this pass, so it is taken out of the dirty
			// list.
			dirtySessions.Remove(newSession);
		}

		transaction.Commit();

		removed.Clear();
		updated.Clear();
		added.Clear();
	}
	/// <summary>
	/// Each command must carry the open transaction so that its work commits or is lost together
	/// with the others. The cast is needed because AddRange exists on DbParameterCollection.
	/// </summary>
	private void PrepareCommand(IDbCommand command, IBosMonDbConnection connection, IDbTransaction transaction, string commandText, IDbDataParameter [] parameters)
	{
		if (commandText == null || command == null) throw new BosMonArgumentNullException();
		command.CommandText = commandText;
		command.Connection = connection.InnerConnection;
		command.Transaction = transaction;
		command.Parameters.Clear();
		if (parameters != null)
			((DbParameterCollection) command.Parameters).AddRange(parameters);
	}

	private static void SetKeyParameter(IReadOnlyList<IDbDataParameter> parameters, SessionData session)
	{
		// The delete keys on @SessionId, which carries the revision rather than the session id
		// string.
		parameters[0].Value = session.GetRevision();
	}

	private static void SetSessionParameters(IReadOnlyList<IDbDataParameter> parameters, SessionData session)
	{
		parameters[0].Value = session.GetRevision();
		parameters[1].Value = session.SessionId;
		// Accessed is stored as an int Unix timestamp, matching the int cast applied when rows are
		// read.
		parameters[2].Value = (int) Misc.ConvertToUnixTimestamp(session.Accessed, false);
		parameters[3].Value = session.SerializeItems();
	}

	public void Reset()
	{
	}

	public void Load()
	{
		IBosMonDBConfiguration dbConfig = default;
		var oldAutoSave = autoSave;
		try
		{
			// With autoSave off, change events raised while the dictionary is cleared and refilled
			// only record into the lists and do not start a save.
			autoSave = false;
			_sessions.Clear();
			dbConfig = _dbConfig;
			if (dbConfig != null)
			{
				using var newConnection = GetConnection(dbConfig);
				VerifyTable(newConnection, tableName);
				GetSessionsFromDatabase(newConnection);
			}
		}
		finally
		{
			autoSave = oldAutoSave;
		}

		// Cleared after loading so that sessions read from the table are not queued as new inserts
		// on the next save.
		dirtySessions.Clear();
		addedSessions.Clear();
		deletedSessions.Clear();
		hasChanges = false;
	}

	public void Save()
	{
		lock (_sessions)
		{
			// Nothing happens without pending changes, during a running save, or without a
			// configuration.
			if (!SaveInProgress && hasChanges && _dbConfig != null)
			{
				SaveInProgress = true;
				try
				{
					// drop updates of sessions that are still to be inserted
					var removeIndex = 0;
					// With dirty [A, B] and added [A], index 0 removes A and the decrement cancels
					// the increment, so index 0 next checks B. The loop ends with dirty [B].
					while (removeIndex < dirtySessions.Count)
					{
						if (addedSessions.Contains(dirtySessions[removeIndex]))
						{
							dirtySessions.RemoveAt(removeIndex);
							removeIndex--;
						}
						removeIndex++;
					}

					// sessions that were added and removed again need no database access
					for (var idx = 0; idx < addedSessions.Count; idx++)
					{
						if (deletedSessions.Contains(addedSessions[idx]))
						{
							deletedSessions.Remove(addedSessions[idx]);
							addedSessions.RemoveAt(idx);
							idx--;
						}
					}

					using var connection = GetConnection(_dbConfig);

					// The lists are passed by reference and cleared only after the commit. On an
					// exception they keep their contents, hasChanges stays true, and
					// SaveInProgress is still reset.
					CommitSessionsToDatabase(connection, addedSessions, deletedSessions, dirtySessions);

					hasChanges = false;
				}
				finally
				{
					SaveInProgress = false;
				}
			}
		}
	}

	/// <summary>
	/// Gets the session with a specific ID.
	/// </summary>
	/// <param name="sessionId">The session id.</param>
	/// <returns>Session or null if not found.</returns>
	public override IHttpSession this[string sessionId]
	{
		get
		{
			// A successful lookup stamps the session's Accessed time with local DateTime.Now. An
			// unknown id returns null.
			if (_sessions.TryGetValue(sessionId, out var session))
			{
				session.Accessed = DateTime.Now;
				return session;
			}

			return null;
		}
	}

	/// <summary>
	/// Create a unique session
	/// </summary>
	public override IHttpSession Create()
	{
		return Create(Guid.NewGuid().ToString());
	}

	/// <summary>
	/// Creates a session with a name.
	/// </summary>
	public override IHttpSession Create(string id)
	{
		// A null or empty id falls back to a new GUID string, as the parameterless Create does.
		if (String.IsNullOrEmpty(id))
			id = Guid.NewGuid().ToString();

		var session = new SessionData(id);
		_sessions.Add(id, session);
		return session;
	}

	/// <summary>
	/// Removes a session.
	/// </summary>
	public override void Remove(string sessionId)
	{
		// Any change event the dictionary raises for the removal reaches CollectionChangedHandler.
		// That handler queues the session for deletion and, with autoSave on, saves.
		_sessions.Remove(sessionId);
	}

	/// <summary>
	/// Adds a session or replaces the stored one with the same id.
	/// </summary>
	public void AddOrUpdate(IHttpSession session)
	{
		// The key check and the write run under the same lock the change handlers use. The casts
		// mean a session of any other IHttpSession type throws InvalidCastException.
		lock (_sessions)
		{
			if (_sessions.ContainsKey(session.SessionId))
				_sessions[session.SessionId] = (SessionData) session;
			else
				_sessions.Add(session.SessionId, (SessionData) session);
		}
	}
}
