using BosMon.Plugins;

namespace SQLiteDB {
	/// <summary>
	/// Registers the SQLite driver with the host and the databases configured for it.
	/// </summary>
	public class SQLiteDBPlugin : BosMonPlugin {
		private SqliteDatabaseDriver m_driver;

		public override string PluginName => "SQLiteDB";
		public override string PluginDescription => "SQLite";
		public override int PluginVersion => 0x01000000;
		public override PluginType PluginType => PluginType.Database;

		public override void InitializePlugin() {
			base.InitializePlugin();
			m_driver = new SqliteDatabaseDriver(PluginHost, ConfigurationStorage);
			PluginHost.RegisterDBDriver(m_driver);
			m_driver.LoadDatabases();
		}

		protected override void DeInitialize() {
			foreach (var db in m_driver.GetDatabases()) {
				PluginHost.UnRegisterDatabase(db);
			}
			PluginHost.UnRegisterDBDriver(m_driver);
			base.DeInitialize();
		}
	}
}
