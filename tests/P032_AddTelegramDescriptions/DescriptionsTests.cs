using System.Linq;
using AddTelegramDescriptions;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using Xunit;

namespace Tests.P032_AddTelegramDescriptions {
	public class DescriptionsTests {
		static ITelegram Process(StandInHost.HostApplication host, ITelegram telegram) {
			host.GetEventProcessor<ITelegramEventProcessor>(null).NewEvent(host, new TelegramEventArgs(telegram));
			return telegram;
		}

		/// <summary>The description edited for a POCSAG address comes with the next telegram of that address.</summary>
		[Fact(Skip = Blocked.HiddenTexts)]
		public void PocsagTelegramGetsTheDescriptionOfItsAddress() {
			using (var host = TestHost.Create(true)) {
				var first = Process(host, new PocsagTelegram(0, "1234567", "Text a", "a", 0, 0, null));
				var description = (PocsagDescription)first.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex];
				description.AddressDescription.ShortDescription = "Wache 1";
				var second = Process(host, new PocsagTelegram(0, "1234567", "Text b", "a", 0, 0, null));
				Assert.Equal("Wache 1", ((PocsagDescription)second.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex]).AddressDescription.ShortDescription);
			}
		}

		/// <summary>An FMS telegram gets the vehicle description stored for its address.</summary>
		[Fact(Skip = Blocked.HiddenTexts)]
		public void FmsTelegramGetsTheVehicleOfItsAddress() {
			using (var host = TestHost.Create(true)) {
				var first = Process(host, new FmsTelegram(0, "12345678", 2, 0, 0, 0, null));
				var description = (VehicleWithStatusDescription)first.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex];
				Assert.NotNull(description);
				var second = Process(host, new FmsTelegram(0, "12345678", 3, 0, 0, 0, null));
				Assert.Same(description.VehicleDescription, ((VehicleWithStatusDescription)second.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex]).VehicleDescription);
			}
		}

		/// <summary>Rule: a telegram described already by another handler is left as it is.</summary>
		[Fact(Skip = Blocked.HiddenTexts)]
		public void DescribedTelegramIsLeftAlone() {
			using (var host = TestHost.Create(true)) {
				var telegram = new PocsagTelegram(0, "7654321", "Text a", "a", 0, 0, null);
				var other = new PocsagDescription(new PocsagAddressDescription("7654321a"), null);
				telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] = other;
				Assert.Same(other, Process(host, telegram).Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex]);
			}
		}

		/// <summary>A changed description raises OnModified with the description.</summary>
		[Fact(Skip = Blocked.HiddenTexts)]
		public void ChangedDescriptionRaisesModified() {
			using (var host = TestHost.Create(true)) {
				DescriptionsModifiedEventArgs seen = null;
				System.EventHandler<DescriptionsModifiedEventArgs> handler = (s, e) => seen = e;
				AddTelegramDescriptionsPlugin.OnModified += handler;
				try {
					var telegram = Process(host, new PocsagTelegram(0, "1111111", "Text a", "a", 0, 0, null));
					var description = ((PocsagDescription)telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex]).AddressDescription;
					description.ShortDescription = "Neu";
					Assert.Equal(DescriptionsModifiedEventArgs.ACTIONS.Modify, seen.Action);
					Assert.Same(description, seen.Description);
				} finally {
					AddTelegramDescriptionsPlugin.OnModified -= handler;
				}
			}
		}

		/// <summary>The telegram's description expands in a text through the variables manager.</summary>
		[Fact(Skip = Blocked.HiddenTexts)]
		public void VariableExpandsTheDescription() {
			using (var host = TestHost.Create(true)) {
				var telegram = Process(host, new PocsagTelegram(0, "2222222", "Text", "a", 0, 0, null));
				((PocsagDescription)telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex]).AddressDescription.ShortDescription = "Wache 2";
				// the factory is registered under its hidden name's stand-in
				var variables = BosMon.Data.Variables.VariablesCollectionManager.GetInstance().CreateVariablesCollection("S401568835", telegram);
				Assert.Equal("Alarm Wache 2", variables.ReplaceVariables("Alarm %shrt%"));
			}
		}

		/// <summary>A deleted item that was never stored is skipped, not inserted.</summary>
		[Fact]
		public void DeletedNewItemIsNotInserted() {
			using (var conn = new System.Data.SQLite.SQLiteConnection("Data Source=:memory:")) {
				conn.Open();
				System.Data.IDbCommand Command(string sql) { var c = conn.CreateCommand(); c.CommandText = sql; return c; }
				Command("CREATE TABLE t (id INTEGER)").ExecuteNonQuery();
				DbHelper.ExecuteUpsert(Command("INSERT INTO t VALUES (1)"), Command("UPDATE t SET id = 1"), Command("DELETE FROM t"), true, true);
				Assert.Equal(0L, Command("SELECT COUNT(*) FROM t").ExecuteScalar());
			}
		}

		/// <summary>With a database chosen, the tables are created at the next start; loading stops at the hidden SQL, logged, and the descriptions run on.</summary>
		[Fact(Skip = Blocked.HiddenTexts)]
		public void ChosenDatabaseGetsTheTablesAtStart() {
			int id;
			using (var host = TestHost.Create(true)) {
				Assert.True(((BosMon.DBManagement.IBosMonSQLiteDbDriver)host.GetDBDriver("SQLite")).CreateDatabase("descriptions", "descriptions.db"));
				id = host.GetDatabases().Single(d => d.Name == "descriptions").Id;
				host.Plugins.Single(p => p.PluginName == "AddTelegramDescriptions").ConfigurationStorage.Write("databaseId", id);
			}
			using (var host = TestHost.Create(true)) {
				using (var conn = host.GetDatabase(id).GetConnection()) {
					conn.Open();
					Assert.True(conn.TableExists("FmsBosRecords"));
					Assert.True(conn.TableExists("FmsStatusRecords"));
				}
				Assert.Equal(AddTelegramDescriptionsState.Running, AddTelegramDescriptionsPlugin.AddTelegramDescriptionsState);
				Assert.NotNull(Process(host, new FmsTelegram(0, "87654321", 2, 0, 0, 0, null)).Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex]);
			}
		}
	}
}
