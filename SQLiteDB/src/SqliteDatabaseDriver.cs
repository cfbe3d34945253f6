using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using BosMon;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Plugins;
using BosMon.Prefs;
using BosMon.Utils;

/// <summary>
/// SQLite driver: each database is a file under the app-data folder; its configuration is a section of the plug-in's storage.
/// </summary>
internal sealed class SqliteDatabaseDriver : IBosMonSQLiteDbDriver {
	private static readonly IReadOnlyDictionary<string, string> placeholders = new Dictionary<string, string> {
		{ DBManager.BOSMON_INT_PRIMARY_KEY, "INTEGER PRIMARY KEY" },
		{ DBManager.BOSMON_INT_PRIMARY_KEY_AUTO_INCREMENT, "INTEGER PRIMARY KEY AUTOINCREMENT" }
	};
	private readonly List<SqliteDatabaseConfiguration> databases = new List<SqliteDatabaseConfiguration>();
	private readonly IBosMonHost host;
	private readonly IBosMonConfigurationStorage storage;

	public SqliteDatabaseDriver(IBosMonHost host, IBosMonConfigurationStorage storage) {
		this.host = host ?? throw new BosMonArgumentNullException(nameof(host));
		this.storage = storage ?? throw new BosMonArgumentNullException(nameof(storage));
	}

	public string Name => "SQLite";

	public override string ToString() => Name;

	/// <summary>Registers each configuration kept in the storage.</summary>
	public void LoadDatabases() {
		foreach (IBosMonConfigurationStorage section in storage.Sections) {
			Add(new SqliteDatabaseConfiguration(this, section));
		}
	}

	private void Add(SqliteDatabaseConfiguration config) {
		databases.Add(config);
		host.RegisterDatabase(config);
	}

	public IBosMonDbConnection GetConnection(IBosMonDBConfiguration configuration) {
		SqliteDatabaseConfiguration config = configuration as SqliteDatabaseConfiguration;
		if (config == null) throw new BosMonArgumentException(nameof(configuration));
		string file = Path.Combine(BosMonEnvironment.AppDataPath, config.FileName);
		return new SqliteConnectionWrapper(this, new SQLiteConnectionStringBuilder { DataSource = file }.ToString(), 5000);
	}

	public bool ExistsDatabase(string name) => databases.Any(d => d.Name == name);

	public IBosMonDBConfiguration GetDatabase(string name) => databases.FirstOrDefault(d => d.Name == name) ?? throw new BosMonNotFoundException();

	public IBosMonDBConfiguration[] GetDatabases() => databases.ToArray();

	/// <summary>Asks for name and file in the configuration's dialog.</summary>
	public bool CreateDatabase() {
		SqliteDatabaseConfiguration config = new SqliteDatabaseConfiguration(this, null);
		if (!config.Edit()) return false;
		return CreateDatabase(config.Name, config.FileName);
	}

	/// <param name="fileName">File name, relative to the app-data folder.</param>
	public bool CreateDatabase(string name, string fileName) {
		if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(fileName)) throw new BosMonArgumentException();
		int id = Misc.CreateUID();
		SqliteDatabaseConfiguration config = new SqliteDatabaseConfiguration(this, storage.AddSection(id.ToString()));
		config.Set(id, name, fileName);
		Add(config);
		return true;
	}

	public void RemoveDatabase(IBosMonDBConfiguration configuration) {
		SqliteDatabaseConfiguration config = configuration as SqliteDatabaseConfiguration;
		if (config != null && databases.Remove(config)) {
			storage.RemoveSection(config.Storage);
			host.UnRegisterDatabase(config);
		}
	}

	public string ReplacePlaceholder(string columnDefinition) => DBManager.ReplacePlaceholder(columnDefinition, placeholders);

	public string[] ResolvePlaceholdersInTableStructure(string[] tableStructure) => DBManager.ResolvePlaceholdersInTableStructure(tableStructure, placeholders);
}
