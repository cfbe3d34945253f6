using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BosMon.DBManagement;
using Xunit;

namespace Tests.P002_part {
	public class SqliteTests {
		private static readonly string[] Structure = { "id", DBManager.BOSMON_INT_PRIMARY_KEY_AUTO_INCREMENT, "name", "INTEGER" };
		private static readonly string[] Altered = { "id", DBManager.BOSMON_INT_PRIMARY_KEY_AUTO_INCREMENT, "name", "TEXT", "note", "TEXT" };

		private static IBosMonDBConfiguration Create(StandInHost.HostApplication host, string name) {
			var driver = (IBosMonSQLiteDbDriver)host.GetDBDriver("SQLite");
			Assert.True(driver.CreateDatabase(name, name + ".db"));
			return host.GetDatabases().Single(d => d.Name == name);
		}

		private static object Scalar(IBosMonDbConnection conn, string sql) {
			using (IDbCommand cmd = conn.CreateCommand()) {
				cmd.CommandText = sql;
				return cmd.ExecuteScalar();
			}
		}

		[Fact]
		public void ConfiguredDatabaseCreatesAltersWritesAndReadsATableThroughDBManager() {
			using (var host = TestHost.Create(true)) {
				using (IBosMonDbConnection conn = Create(host, "sqlite-job").GetConnection()) {
					conn.Open();
					Assert.Equal(DBManager.VERIFY_TABLE_STRUCTURE_RESULT.DatabaseCreated, DBManager.VerifyTableStructure(conn, "t", Structure, DBManager.VerifyTableMode.CreateNonExistant));
					Scalar(conn, "INSERT INTO t (name) VALUES (7)");
					Assert.Equal(1, conn.GetLastInsertedId(null));

					// name changes type (table rebuilt), note is added; rows and the id sequence survive
					Assert.Equal(DBManager.VERIFY_TABLE_STRUCTURE_RESULT.SchemaCorrected, DBManager.VerifyTableStructure(conn, "t", Altered, DBManager.VerifyTableMode.RepairInvalidSchema));
					var columns = conn.GetColumns("t");
					Assert.Equal(new[] { "INTEGER", "TEXT", "TEXT" }, columns.Select(c => c.Type).ToArray());
					Assert.True(columns[0].IsPrimaryKey && columns[0].IsAutoIncrement);
					Scalar(conn, "INSERT INTO t (name, note) VALUES ('x', 'y')");
					Assert.Equal(2, conn.GetLastInsertedId(null));
					Assert.Equal("7", Scalar(conn, "SELECT name FROM t WHERE id = 1"));
					Assert.Equal(DBManager.VERIFY_TABLE_STRUCTURE_RESULT.None, DBManager.VerifyTableStructure(conn, "t", Altered, DBManager.VerifyTableMode.DoNothing));
				}
			}
		}

		[Fact]
		public void AColumnChangesTypeInADatabaseWithoutAnAutoIncrementTable() {
			using (var host = TestHost.Create(true)) {
				using (IBosMonDbConnection conn = Create(host, "sqlite-plain").GetConnection()) {
					conn.Open();
					Assert.Equal(DBManager.VERIFY_TABLE_STRUCTURE_RESULT.DatabaseCreated, DBManager.VerifyTableStructure(conn, "p", new[] { "id", "INTEGER", "name", "INTEGER" }, DBManager.VerifyTableMode.CreateNonExistant));
					Scalar(conn, "INSERT INTO p (id, name) VALUES (1, 7)");
					Assert.Equal(DBManager.VERIFY_TABLE_STRUCTURE_RESULT.SchemaCorrected, DBManager.VerifyTableStructure(conn, "p", new[] { "id", "INTEGER", "name", "TEXT" }, DBManager.VerifyTableMode.RepairInvalidSchema));
					Assert.Equal("TEXT", conn.GetColumns("p")[1].Type);
					Assert.Equal("7", Scalar(conn, "SELECT name FROM p WHERE id = 1"));
				}
			}
		}

		[Fact]
		public void ConfigurationsPersistAcrossRestartsAndTheHostDialogRemovesThem() {
			int id;
			using (var host = TestHost.Create(true)) {
				id = Create(host, "sqlite-kept").Id;
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				IBosMonDBConfiguration db = host.GetDatabase(id);
				Assert.Equal("sqlite-kept", db.Name);
				using (Form dlg = host.CreateDatabasesDialog()) {
					dlg.Show();
					var list = (ListBox)dlg.Controls["Databases"];
					list.SelectedItem = db;
					((Button)dlg.Controls.OfType<FlowLayoutPanel>().Single().Controls["Remove"]).PerformClick();
					Assert.DoesNotContain(db, list.Items.Cast<object>());
				}
				Assert.False(host.ExistsDatabase(id));
			}
			using (var host = TestHost.Create(true)) {
				Assert.False(host.ExistsDatabase(id));
			}
		}

		/// <summary>Fills the SQLite driver's own dialog, opened by a button of the host's databases dialog, and presses OK.</summary>
		private static void FillSqliteDialog(Control hostDialog, string button, string name, string file) {
			P036_PelneNor.Ui.Show<Form, bool>(() => { ((Button)hostDialog.Controls.OfType<FlowLayoutPanel>().Single().Controls[button]).PerformClick(); return true; }, d => {
				d.Controls["Name"].Text = name;
				d.Controls["FileName"].Text = file;
				((Button)d.AcceptButton).PerformClick();
			}, d => d.Text == "SQLite");
		}

		[Fact]
		public void HostDialogAddsAndEditsThroughTheDriversDialogAndTheConfigurationPersists() {
			int id;
			using (var host = TestHost.Create(true)) {
				using (Form dlg = host.CreateDatabasesDialog()) {
					dlg.Show();
					var drivers = (ComboBox)dlg.Controls.OfType<FlowLayoutPanel>().Single().Controls["Drivers"];
					drivers.SelectedItem = host.GetDBDriver("SQLite");
					FillSqliteDialog(dlg, "Add", "sqlite-added", "added.db");
					var list = (ListBox)dlg.Controls["Databases"];
					IBosMonDBConfiguration db = list.Items.Cast<IBosMonDBConfiguration>().Single(d => d.Name == "sqlite-added");
					id = db.Id;
					list.SelectedItem = db;
					FillSqliteDialog(dlg, "Edit", "sqlite-edited", "edited.db");
				}
				Assert.Equal("sqlite-edited", host.GetDatabase(id).Name);
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				IBosMonDBConfiguration db = host.GetDatabase(id);
				Assert.Equal("sqlite-edited", db.Name);
				using (IBosMonDbConnection conn = db.GetConnection()) {
					conn.Open();
					Assert.Equal(DBManager.VERIFY_TABLE_STRUCTURE_RESULT.DatabaseCreated, DBManager.VerifyTableStructure(conn, "t", Structure, DBManager.VerifyTableMode.CreateNonExistant));
				}
				Assert.True(System.IO.File.Exists(System.IO.Path.Combine(TestHost.AppData, "edited.db")));
			}
		}

		[Fact]
		public void MissingTableIsNotCreatedWithoutTheFlag() {
			using (var host = TestHost.Create(true)) {
				using (IBosMonDbConnection conn = Create(host, "sqlite-missing").GetConnection()) {
					conn.Open();
					Assert.Throws<BosMon.Exceptions.BosMonNotFoundException>(() => DBManager.VerifyTableStructure(conn, "none", Structure, DBManager.VerifyTableMode.DoNothing));
					Assert.False(conn.TableExists("none"));
				}
			}
		}
	}
}
