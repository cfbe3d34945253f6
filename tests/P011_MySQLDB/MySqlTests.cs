using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BosMon.DBManagement;
using Xunit;

namespace Tests.P011_MySQLDB {
	/// <summary>Against the MariaDB server that tests/run.sh starts (address in BM_MYSQL_*).</summary>
	public class MySqlTests {
		internal static string Env(string name) { return Environment.GetEnvironmentVariable("BM_MYSQL_" + name) ?? throw new InvalidOperationException("BM_MYSQL_" + name + " is not set: run tests/run.sh"); }

		/// <summary>Adds a database through the driver's own dialog, filled in and confirmed as a user would.</summary>
		internal static IBosMonDBConfiguration Configure(StandInHost.HostApplication host, string name, string password) {
			IBosMonDBDriver driver = host.GetDBDrivers().Single(d => d.GetType().Name == "MySqlDatabaseDriver");
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) => {
				Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Controls.Find("txtbServer", true).Length > 0);
				if (dlg == null) return;
				timer.Stop();
				Action<string, string> set = (control, text) => dlg.Controls.Find(control, true)[0].Text = text;
				set("txtbName", name);
				set("txtbServer", Env("HOST"));
				set("txtbPort", Env("PORT"));
				set("txtbDatabase", Env("DATABASE"));
				set("txtbUserID", Env("USER"));
				set("txtbPassword", password);
				((Button)dlg.Controls.Find("OKButton", true)[0]).PerformClick();
			};
			timer.Start();
			Assert.True(driver.CreateDatabase());
			timer.Dispose();
			return host.GetDatabases().Single(d => d.Name == name);
		}

		/// <summary>
		/// The driver's connection, its connection string set from BM_MYSQL_*: the driver builds its own from hidden
		/// texts (LocalizedStrings.hh ids), which stand in as "S" + id and are no valid connection string (see README).
		/// </summary>
		internal static IBosMonDbConnection Connect(IBosMonDBConfiguration db, string password) {
			IBosMonDbConnection conn = db.GetConnection();
			conn.ConnectionString = $"Server={Env("HOST")};Port={Env("PORT")};Database={Env("DATABASE")};User ID={Env("USER")};Password={password}";
			return conn;
		}

		private static object Scalar(IBosMonDbConnection conn, string sql) {
			using (IDbCommand cmd = conn.CreateCommand()) {
				cmd.CommandText = sql;
				return cmd.ExecuteScalar();
			}
		}

		[Fact]
		public void ConfiguredDatabaseKeepsItsSettingsAndCreatesExtendsWritesAndReadsATable() {
			int id;
			using (var host = TestHost.Create(true)) {
				id = Configure(host, "mysql-job", Env("PASSWORD")).Id;
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				IBosMonDBConfiguration db = host.GetDatabase(id);
				using (IBosMonDbConnection conn = Connect(db, Env("PASSWORD"))) {
					conn.Open();
					Scalar(conn, "DROP TABLE IF EXISTS t");
					string[] structure = { "id", "INT NOT NULL AUTO_INCREMENT PRIMARY KEY", "name", "INT" };
					Assert.Equal(DBManager.VERIFY_TABLE_STRUCTURE_RESULT.DatabaseCreated, DBManager.VerifyTableStructure(conn, "t", structure, DBManager.VerifyTableMode.CreateNonExistant));
					Assert.True(conn.TableExists("t"));
					using (IDbTransaction tr = conn.BeginTransaction()) {
						using (IDbCommand cmd = conn.CreateCommand()) {
							cmd.Transaction = tr;
							cmd.CommandText = "INSERT INTO t (name) VALUES (@name)";
							cmd.AddParameter("@name", 7);
							cmd.ExecuteNonQuery();
						}
						Assert.Equal(1, conn.GetLastInsertedId(tr));
						tr.Commit();
					}

					// a missing column is added (a changed type would go through SqlClauseBuilder, whose clause texts are hidden)
					string[] altered = { "id", "INT NOT NULL AUTO_INCREMENT PRIMARY KEY", "name", "INT", "note", "TEXT" };
					Assert.Equal(DBManager.VERIFY_TABLE_STRUCTURE_RESULT.SchemaCorrected, DBManager.VerifyTableStructure(conn, "t", altered, DBManager.VerifyTableMode.RepairInvalidSchema));
					var columns = conn.GetColumns("t");
					Assert.Equal(new[] { "id", "name", "note" }, columns.Select(c => c.Name).ToArray());
					Assert.True(columns[0].IsPrimaryKey && columns[0].IsAutoIncrement && columns[0].NotNull);
					Assert.False(columns[1].NotNull || columns[1].IsPrimaryKey);
					Assert.Equal("7", Convert.ToString(Scalar(conn, "SELECT name FROM t WHERE id = 1")));
				}
			}
		}

		[Fact]
		public void WrongPasswordGivesTheDriversError() {
			using (var host = TestHost.Create(true)) {
				IBosMonDBConfiguration db = Configure(host, "mysql-wrong", "wrong");
				using (IBosMonDbConnection conn = Connect(db, "wrong")) {
					var ex = Assert.Throws<MySqlConnector.MySqlException>(() => conn.Open());
					Assert.Equal(MySqlConnector.MySqlErrorCode.AccessDenied, ex.ErrorCode);
				}
				db.Driver.RemoveDatabase(db);
			}
		}
	}
}
