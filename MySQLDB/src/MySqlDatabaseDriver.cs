/*
 * Serves as the MySQL database driver for the plugin host. It keeps a list of
 * DatabaseConfiguration objects, stores each one in a storage section named by a prefix plus its
 * index, and keeps the number of sections under an integer key. LoadDatabases rebuilds the list,
 * while CreateDatabase and RemoveDatabase change it; all three keep the section indexes running
 * from 0 to count − 1, which the index loop in LoadDatabases needs. GetConnection turns a
 * configuration into a connection string and hooks state changes so the host hears when a
 * connection opens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BosMon;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.Utils;
using MySQLDB;
using MySqlConnector;

internal sealed class MySqlDatabaseDriver : IBosMonDBDriver, IBosMonConfigurationTemplate {
	public const string GetLastInsertedIdQuery = "SELECT LAST_INSERT_ID();";
	public const string GetTableExistsQuery = "SELECT COUNT(*) FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = " + DbParameterNames.TableName + ";";
	public const string GetTableColumnInfoQuery = "SELECT COLUMN_NAME, COLUMN_TYPE, IS_NULLABLE, COLUMN_KEY, EXTRA, COLUMN_DEFAULT FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = " + DbParameterNames.TableName + " ORDER BY ORDINAL_POSITION;";
	public const string DBColumnNameField = "COLUMN_NAME";
	public const string DBColumnTypeField = "COLUMN_TYPE";
	public const string DBColumnNullableField = "IS_NULLABLE";
	public const string DBColumnKeyField = "COLUMN_KEY";
	public const string DBColumnExtraField = "EXTRA";
	public const string DBColumnDefaultField = "COLUMN_DEFAULT";
	public const string DBBooleanPositive = "YES";
	public const string DBKeyFlagPrimaryKey = "PRI";
	public const string DBExtraFlagAutoIncrement = "auto_increment";
	/// <summary>
	/// Two key/value pairs passed to the host's placeholder helpers below.
	/// </summary>
	private static readonly IReadOnlyDictionary<string, string> placeholders = new Dictionary<string, string> { { LocalizedStrings.hh(-517926401), LocalizedStrings.hh(-517926436) }, { LocalizedStrings.hh(-517926469), LocalizedStrings.hh(-517926505) } };
	private List<DatabaseConfiguration> databases = new List<DatabaseConfiguration>();
	private MySQLDBPlugin plugin;
	private IBosMonConfigurationStorage storage;

	public MySqlDatabaseDriver(MySQLDBPlugin plugin, IBosMonConfigurationStorage storage) {
		if (storage == null || plugin == null) throw new BosMonArgumentNullException();
		this.plugin = plugin;
		this.storage = storage;

		// The storage gets this object as its template, so the template properties at the end of
		// the class must already work here; they read storage, which is set just above.
		this.storage.ApplyTemplate(this);
	}

	/// <summary>
	/// Reads the stored count n and loads sections 0 to n − 1. Missing sections are skipped, and
	/// any section whose configuration fails to load or register is deleted and logged.
	/// Registration comes before Add, so a configuration the host rejects is never kept.
	/// </summary>
	public void LoadDatabases() {
		int n = storage.ReadInteger(LocalizedStrings.hh(-517926587));
		for (int i = 0; i < n; i++) {
			if (storage.SectionExists(LocalizedStrings.hh(-517926561) + i.ToString())) {
				try {
					DatabaseConfiguration db = new DatabaseConfiguration(this, storage.GetSection(LocalizedStrings.hh(-517926561) + i.ToString()));
					plugin.PluginHost.RegisterDatabase(db);
					databases.Add(db);
				} catch (Exception e) {
					storage.RemoveSection(LocalizedStrings.hh(-517926561) + i.ToString());
					BosMonLog.WriteLine(LogSeverity.Error, LocalizedStrings.hh(-517926614), LocalizedStrings.hh(-517926817), LocalizedStrings.hh(-517926604) + e.ToString());
				}
			}
		}
		// If any section was skipped or dropped, the survivors are renamed to consecutive indexes
		// and the count is rewritten: for n = 3 with section 1 failing, the other two become
		// indexes 0 and 1 and the count becomes 2.
		if (databases.Count != n) {
			for (int i = 0; i < databases.Count; i++) databases[i].GetStorage().Name = LocalizedStrings.hh(-517926561) + i.ToString();
			storage.Write(LocalizedStrings.hh(-517926587), databases.Count);
		}
	}

	public string Name => LocalizedStrings.hh(-517926638);

	public override string ToString() => LocalizedStrings.hh(-517926638);

	public IBosMonDbConnection GetConnection(IBosMonDBConfiguration configuration) {
		DatabaseConfiguration config = configuration as DatabaseConfiguration;
		// Only DatabaseConfiguration is accepted; any other implementation throws.
		if (config == null) throw new BosMonArgumentException(LocalizedStrings.hh(-517926162));
		StringBuilder sb = new StringBuilder();
		// Each setting is followed by the same separator string.
		sb.Append(LocalizedStrings.hh(-517926194) + config.GetDatabase() + LocalizedStrings.hh(-517926178));
		sb.Append(LocalizedStrings.hh(-517926186) + config.GetHost() + LocalizedStrings.hh(-517926178));
		sb.Append(LocalizedStrings.hh(-517926236) + config.GetPort().ToString() + LocalizedStrings.hh(-517926178));
		sb.Append(LocalizedStrings.hh(-517926224) + config.GetUser() + LocalizedStrings.hh(-517926178));
		// A null or empty password adds no password part.
		if (!string.IsNullOrEmpty(config.GetPassword()))
			sb.Append(LocalizedStrings.hh(-517926272) + config.GetPassword() + LocalizedStrings.hh(-517926178));
		// Integer division by 1000 truncates: 2500 becomes 2, and anything below 1000 becomes 0.
		sb.Append(LocalizedStrings.hh(-517926256) + (config.GetConnectTimeout() / 1000).ToString() + LocalizedStrings.hh(-517926178));
		var conn = new MySqlDbConnection(sb.ToString(), config);
		// Subscribing on the inner connection lets OnStateChange report on every connection this
		// driver hands out.
		conn.InnerConnection.StateChange += OnStateChange;
		return conn;
	}

	/// <summary>
	/// Only Connecting and Open produce a protocol message, which names the database; other states
	/// are ignored. The sender is cast directly, so this handler expects only MySqlConnection
	/// senders.
	/// </summary>
	private void OnStateChange(object sender, StateChangeEventArgs e) {
		if (e.CurrentState == ConnectionState.Connecting) {
			MySqlConnection c = (MySqlConnection)sender;
			plugin.PluginHost.ProtocolMessage(LocalizedStrings.hh(-517926278) + c.Database + LocalizedStrings.hh(-517926311));
		} else if (e.CurrentState == ConnectionState.Open) {
			MySqlConnection c = (MySqlConnection)sender;
			plugin.PluginHost.ProtocolMessage(LocalizedStrings.hh(-517926316) + c.Database + LocalizedStrings.hh(-517926348));
		}
	}

	public bool ExistsDatabase(string name) {
		// Names are compared with ordinal, case-sensitive string equality.
		foreach (DatabaseConfiguration database in databases) {
			if (database.Name == name) return true;
		}
		return false;
	}

	public IBosMonDBConfiguration GetDatabase(string name) {
		foreach (DatabaseConfiguration database in databases) {
			if (database.Name != name) continue;
			return database;
		}
		throw new BosMonNotFoundException();
	}

	public IBosMonDBConfiguration[] GetDatabases() {
		// Returns a copy, so callers cannot change the driver's list.
		return databases.ToArray();
	}

	public bool CreateDatabase() {
		DatabaseConfiguration config = new DatabaseConfiguration(Misc.CreateUID(), this);
		// If Edit returns false, nothing is stored. Otherwise the new section takes the current
		// count as its index, which assumes the existing sections have no gaps.
		if (config.Edit()) {
			string n = LocalizedStrings.hh(-517926561) + databases.Count.ToString();
			try {
				config.SetStorage(storage.AddSection(n));
				databases.Add(config);
				storage.Write(LocalizedStrings.hh(-517926587), databases.Count);
				plugin.PluginHost.RegisterDatabase(config);
				return true;
			} catch (Exception) {
				// Undoes the partial add (list entry, section and count), then rethrows the
				// original exception.
				databases.Remove(config);
				if (config.GetStorage() != null) {
					storage.RemoveSection(config.GetStorage());
					storage.Write(LocalizedStrings.hh(-517926587), databases.Count);
					config.SetStorage(null);
				}
				throw;
			}
		} else return false;
	}

	public void RemoveDatabase(IBosMonDBConfiguration configuration) {
		// Walks backwards so RemoveAt does not skip entries; matches by reference, and each match
		// loses its section and is unregistered from the host.
		for (int i = databases.Count - 1; i >= 0; i--) {
			DatabaseConfiguration c = databases[i];
			if (c == configuration) {
				storage.RemoveSection(c.GetStorage());
				databases.RemoveAt(i);
				plugin.PluginHost.UnRegisterDatabase(c);
			}
		}
		// Renumbers the survivors and rewrites the count, even when nothing matched.
		for (int i = 0; i < databases.Count; i++) databases[i].GetStorage().Name = LocalizedStrings.hh(-517926561) + i.ToString();
		storage.Write(LocalizedStrings.hh(-517926587), databases.Count);
	}

	public string ReplacePlaceholder(string command) {
		return BosMon.DBManagement.DBManager.ReplacePlaceholder(command, placeholders);
	}

	public string[] ResolvePlaceholdersInTableStructure(string[] structure) {
		return BosMon.DBManagement.DBManager.ResolvePlaceholdersInTableStructure(structure, placeholders);
	}

	public TKeyVal<bool>[] BoolVariables => null;
	/// <summary>
	/// The only template integer is the count key, with a default of 0.
	/// </summary>
	public TKeyVal<int>[] IntVariables => new TKeyVal<int>[] { new TKeyVal<int>(LocalizedStrings.hh(-517926587), 0) };
	public TKeyVal<long>[] LongVariables => null;
	public TKeyVal<string>[] StringVariables => null;

	public TKeyVal<bool>[] Sections {
		get {
			// One section entry per stored index, or null when the count is 0 or less.
			int cnt = storage.ReadInteger(LocalizedStrings.hh(-517926587), 0);
			TKeyVal<bool>[] r = new TKeyVal<bool>[cnt];
			if (cnt > 0) {
				for (int i = 0; i < cnt; i++) r[i] = new TKeyVal<bool>(LocalizedStrings.hh(-517926561) + i.ToString(), false);
				return r;
			} else return null;
		}
	}
}
