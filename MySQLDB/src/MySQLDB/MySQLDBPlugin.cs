using BosMon.Plugins;

namespace MySQLDB {
	/// <summary>
	/// Registers the MySQL driver with the host and the databases configured for it.
	/// </summary>
	public class MySQLDBPlugin : BosMonPlugin {
		private MySqlDatabaseDriver m_driver;

		public override string PluginName => "MySQLDB";
		public override string PluginDescription => "MySQL";
		public override int PluginVersion => 0x01000000;
		public override PluginType PluginType => PluginType.Database;

		public override void InitializePlugin() {
			base.InitializePlugin();
			m_driver = new MySqlDatabaseDriver(this, ConfigurationStorage);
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
