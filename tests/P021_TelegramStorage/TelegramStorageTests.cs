extern alias TW;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.DBManagement;
using BosMon.Plugins;
using StandInHost;
using TelegramStorage.Cache;
using Xunit;
using Tests.P036_PelneNor;

namespace Tests.P021_TelegramStorage {
	public class TelegramStorageTests {
		private static T Page<T>(HostApplication host) where T : UserControl, BosMon.Gui.IPreferencesUserControl {
			T page = host.ConfigPages.Select(p => p.Item3).OfType<T>().Single();
			page.LoadSettings();
			return page;
		}

		/// <summary>On the storage page, as a user: the database, storing on, reloading on (all), saved.</summary>
		private static void ChooseDatabase(HostApplication host, IBosMonDBConfiguration db, Action<TelegramFilterSettingsControl> more = null) {
			var page = Page<TelegramFilterSettingsControl>(host);
			Ui.Get<ComboBox>(page, "cbDatabases").SelectedItem = db;
			Ui.Get<CheckBox>(page, "chkNotify").Checked = true;
			Ui.Get<CheckBox>(page, "chkAutoReload").Checked = true;
			Ui.Get<RadioButton>(page, "radLoadAll").Checked = true;
			more?.Invoke(page);
			Assert.True(page.SaveSettings());
			WaitForThread(true);
		}

		/// <summary>Until the database thread (connected to the database) waits for telegrams: it drops those queued before.</summary>
		private static void WaitForThread(bool connected) {
			TelegramMonitor monitor = TelegramMonitor.GetInstance();
			WaitFor(() => (!connected || monitor.GetWorker()?.GetConnected() == true) && (Ui.Get<Thread>(monitor, "fDbThread").ThreadState & ThreadState.WaitSleepJoin) != 0);
		}

		/// <summary>Until the database thread has taken every queued telegram and waits again.</summary>
		private static void WaitForQueue() {
			var queue = Ui.Get<BosMon.Collections.LockFreeQueue<ITelegram>>(TelegramMonitor.GetInstance(), "fTelegramQueue");
			WaitFor(() => queue.Count == 0 && (Ui.Get<Thread>(TelegramMonitor.GetInstance(), "fDbThread").ThreadState & ThreadState.WaitSleepJoin) != 0);
		}

		private static void Raise(HostApplication host, params ITelegram[] telegrams) {
			var processor = (ITelegramEventProcessor)host.GetEventProcessor("TelegramEventProcessor");
			foreach (ITelegram t in telegrams) {
				processor.NewEvent(host, new TelegramEventArgs(t));
			}
		}

		private static ITelegram Pocsag(int minutesAgo, string address, string text) {
			return new PocsagTelegram(DateTime.Now.AddMinutes(-minutesAgo).Ticks, address, text, "a", 0, 3, null);
		}

		private static List<ITelegram> Cached(int num, TelegramCache.ORDER order) {
			var list = new List<ITelegram>();
			TelegramCache.GetAsync(num, null, order, (t, c) => { list.Add(t); return Task.FromResult(true); }, CancellationToken.None).Wait();
			return list;
		}

		private static void WaitFor(Func<bool> condition) {
			for (int i = 0; i < 200 && !condition(); i++) {
				Application.DoEvents();
				Thread.Sleep(50);
			}
			Assert.True(condition());
		}

		private static long Count(IBosMonDBConfiguration db, string table) {
			using (IBosMonDbConnection conn = db.GetConnection()) {
				conn.Open();
				using (IDbCommand cmd = conn.CreateCommand()) {
					cmd.CommandText = "SELECT COUNT(*) FROM " + table;
					return Convert.ToInt64(cmd.ExecuteScalar());
				}
			}
		}

		[Fact]
		public void TelegramsAreStoredInSqliteReadBackByTheCacheAndReloadedAtTheNextStart() {
			IBosMonDBConfiguration db;
			using (var host = TestHost.Create(true)) {
				db = Sqlite(host, "storage");
				ChooseDatabase(host, db);
				Raise(host, Pocsag(3, "1000001", "first"), Pocsag(2, "1000002", "second"), Pocsag(1, "1000003", "third"));
				WaitFor(() => { try { return Count(db, "S1490389661") == 3; } catch (Exception) { return false; } });
				Assert.Equal(new[] { "1000003", "1000002" }, Cached(2, TelegramCache.ORDER.FROM_END).Select(t => t.Address));
				Assert.Equal(new[] { "first", "second", "third" }, Cached(3, TelegramCache.ORDER.FROM_BEGIN).Select(t => ((PocsagTelegram)t).Msg));
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				WaitFor(() => Cached(10, TelegramCache.ORDER.ASCENDING).Count == 3);
				List<ITelegram> reloaded = Cached(10, TelegramCache.ORDER.ASCENDING);
				Assert.Equal(new[] { "1000001", "1000002", "1000003" }, reloaded.Select(t => t.Address));
				Assert.All(reloaded, t => Assert.True((t.Flags & 0x10000000u) != 0));
				Assert.Equal(3, Count(host.GetDatabase(db.Id), "S1490389661"));
				ChooseDatabase(host, host.GetDatabase(db.Id), page => {
					Ui.Get<RadioButton>(page, "radLoadLines").Checked = true;
					Ui.Get<TextBox>(page, "txtBatchSize").Text = "2";
				});
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				// the latest lines only
				WaitFor(() => Cached(10, TelegramCache.ORDER.ASCENDING).Count == 2);
				Assert.Equal(new[] { "1000002", "1000003" }, Cached(10, TelegramCache.ORDER.ASCENDING).Select(t => t.Address));
			}
		}

		[Fact]
		public void TelegramsStoredInOneRunAppearInTheWindowRestoredAtTheNextStartInTheirOrder() {
			string[] shown;
			using (var host = TestHost.Create(true)) {
				IBosMonDBConfiguration db = Sqlite(host, "storage-window");
				ChooseDatabase(host, db);
				TW::TelegramsForm window = P010_TelegramsWindow.TelegramsWindowTests.Open(c => c.SetPageNumbers(new[] { 3 }));
				Raise(host, Pocsag(3, "1100001", "first"), Pocsag(2, "1100002", "second"), Pocsag(1, "1100003", "third"));
				WaitFor(() => { try { return Count(db, "S1490389661") == 3; } catch (Exception) { return false; } });
				WaitFor(() => window.GetTelegramList().GetCount() == 3);
				shown = Enumerable.Range(0, 3).Select(i => window.GetTelegramList()[i].GetTelegram().Address).ToArray();
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				TW::TelegramsForm window = TW::TelegramsPlugin.GetInstance().GetWindows().Single();
				WaitFor(() => window.GetTelegramList().GetCount() == 3);
				Assert.Equal(shown, Enumerable.Range(0, 3).Select(i => window.GetTelegramList()[i].GetTelegram().Address));
			}
		}

		/// <summary>
		/// The MySQL driver's configuration with the connection string set from BM_MYSQL_* on each connection: the driver
		/// builds its own from hidden texts (see README, 011).
		/// </summary>
		private sealed class MySqlAtTestServer : IBosMonDBConfiguration {
			private readonly IBosMonDBConfiguration m_db;
			public MySqlAtTestServer(IBosMonDBConfiguration db) { m_db = db; }
			public int Id => m_db.Id;
			public string Name => m_db.Name;
			public string Description => m_db.Description;
			public IBosMonDBDriver Driver => m_db.Driver;
			public IBosMonDbConnection GetConnection() { return P011_MySQLDB.MySqlTests.Connect(m_db, P011_MySQLDB.MySqlTests.Env("PASSWORD")); }
			public bool Edit() { return m_db.Edit(); }
			public event BosMon.Collections.ItemModifiedEventHandler<IBosMonDBConfiguration> ItemModifiedEvent { add { } remove { } }
		}

		[Fact]
		public void TelegramsAreStoredInMariaDbAndReloadedWhenThePluginStartsAgain() {
			using (var host = TestHost.Create(true)) {
				IBosMonDBConfiguration configured = P011_MySQLDB.MySqlTests.Configure(host, "mysql-storage", P011_MySQLDB.MySqlTests.Env("PASSWORD"));
				var db = new MySqlAtTestServer(configured);
				host.UnRegisterDatabase(configured);
				host.RegisterDatabase(db);
				// made beforehand: the store's column type "Varchar" has no length, which MariaDB refuses in CREATE TABLE
				using (IBosMonDbConnection conn = db.GetConnection()) {
					conn.Open();
					foreach (string sql in new[] { "DROP TABLE IF EXISTS S1490389661", "CREATE TABLE S1490389661 (TelegramType INT, UnixTimestamp INT, SourceId INT, Flags INT, Address VARCHAR(64), Msg VARCHAR(1024), Extensions VARCHAR(4096))" }) {
						using (IDbCommand cmd = conn.CreateCommand()) {
							cmd.CommandText = sql;
							cmd.ExecuteNonQuery();
						}
					}
				}
				ChooseDatabase(host, db);
				Raise(host, Pocsag(2, "2000001", "one"), Pocsag(1, "2000002", "two"));
				WaitFor(() => Count(db, "S1490389661") == 2);

				IBosMonPlugin plugin = host.GetPlugin("TelegramStorage");
				plugin.StopPlugin();
				Assert.Empty(Cached(10, TelegramCache.ORDER.ASCENDING));
				plugin.StartPlugin();
				WaitFor(() => Cached(10, TelegramCache.ORDER.DESC).Count == 2);
				Assert.Equal(new[] { "two", "one" }, Cached(10, TelegramCache.ORDER.DESC).Select(t => ((PocsagTelegram)t).Msg));
			}
		}

		private static IBosMonDBConfiguration Sqlite(HostApplication host, string name) {
			Assert.True(((IBosMonSQLiteDbDriver)host.GetDBDriver("SQLite")).CreateDatabase(name, name + ".db"));
			return host.GetDatabases().Single(d => d.Name == name);
		}

		[Fact]
		public void StopAndStartOfTheMonitoredSourceCloseAndReopenTheDatabase() {
			using (var host = TestHost.Create(true)) {
				IBosMonDBConfiguration db = Sqlite(host, "storage-source");
				ChooseDatabase(host, db);
				var source = Ui.Get<BosMon.Data.MonitoredSource>(TelegramMonitor.GetInstance(), "fMonitoredSource");
				Assert.Equal(BosMon.Data.SourceState.IN_SYNC, source.SourceState);

				source.SourceStop();
				WaitFor(() => source.SourceState == BosMon.Data.SourceState.IDLE);
				Raise(host, Pocsag(2, "3000001", "while stopped"));
				WaitForQueue();
				source.SourceStart();
				WaitFor(() => source.SourceState == BosMon.Data.SourceState.IN_SYNC);
				Raise(host, Pocsag(1, "3000002", "after start"));
				WaitFor(() => Count(db, "S1490389661") == 1);
			}
		}

		[Fact]
		public void AfterAFailedInsertTheDatabaseIsReopenedOnALaterTelegram() {
			using (var host = TestHost.Create(true)) {
				IBosMonDBConfiguration db = Sqlite(host, "storage-reconnect");
				ChooseDatabase(host, db);
				using (IBosMonDbConnection conn = db.GetConnection()) {
					conn.Open();
					using (IDbCommand cmd = conn.CreateCommand()) {
						cmd.CommandText = "DROP TABLE S1490389661";
						cmd.ExecuteNonQuery();
					}
				}
				Raise(host, Pocsag(2, "9000001", "lost"));
				WaitFor(() => TelegramMonitor.GetInstance().GetWorker().GetConnected() == false);
				Thread.Sleep(400); // the settings' check interval: 300 ms
				Raise(host, Pocsag(1, "9000002", "stored"));
				WaitFor(() => { try { return Count(db, "S1490389661") == 1; } catch (Exception) { return false; } });
			}
		}

		[Fact]
		public void TelegramsAreWrittenToTheTextLogSetOnThePage() {
			string file = Path.Combine(TestHost.AppData, "telegrams.log");
			File.Delete(file);
			using (var host = TestHost.Create(true)) {
				var page = Page<TelegramFilterSettingsControl>(host);
				Ui.Get<TextBox>(page, "txtExportPath").Text = file;
				Ui.Get<CheckBox>(page, "chkLogging").Checked = true;
				Assert.True(page.SaveSettings());
				WaitForThread(false);
				Raise(host, Pocsag(2, "4000001", "logged"), new FmsTelegram(DateTime.Now.Ticks, "12345678", 10, 5, 0, 3, "fms text", null));
				WaitForQueue();
			}
			string[] lines = File.ReadAllLines(file);
			Assert.Equal(2, lines.Length);
			// the separators and the date format are hidden texts ("S" + id)
			Assert.EndsWith(string.Join("S1490392793", "4", "3", "0", "4000001", "logged", "a") + "S1490392737", lines[0]);
			Assert.EndsWith(string.Join("S1490392793", "1", "3", "0", "12345678a5", "fms text") + "S1490392787", lines[1]);
		}

		private static IEnumerable<string> Texts(List<ITelegram> telegrams) {
			return telegrams.Select(t => ((PocsagTelegram)t).Msg);
		}

		[Fact]
		public void CachePageSetsTheMemoryCacheSizeAndTurnsTheCacheOff() {
			using (var host = TestHost.Create(true)) {
				var page = Page<CacheSettingsControl>(host);
				Ui.Get<TextBox>(page, "txtBufferSize").Text = "2";
				Assert.True(page.SaveSettings());
				Raise(host, Pocsag(3, "5000001", "a"), Pocsag(1, "5000002", "c"), Pocsag(2, "5000003", "b"));
				Assert.Equal(new[] { "b", "c" }, Texts(Cached(10, TelegramCache.ORDER.ASCENDING)));
				var since = new List<ITelegram>();
				TelegramCache.GetAsync(DateTime.Now.AddSeconds(-90).Ticks, new[] { 3 }, TelegramCache.ORDER.FROM_BEGINNING, (t, c) => { since.Add(t); return Task.FromResult(true); }, CancellationToken.None).Wait();
				Assert.Equal(new[] { "c" }, Texts(since));

				page.LoadSettings();
				Ui.Get<ComboBox>(page, "cmbCacheMode").SelectedIndex = 0;
				Assert.True(page.SaveSettings());
				Raise(host, Pocsag(0, "5000004", "d"));
				Assert.Empty(Cached(10, TelegramCache.ORDER.DESC));
			}
		}

		[Fact]
		public void CachePageShowsTheTimeOfTheNewestCachedTelegram() {
			using (var host = TestHost.Create(true)) {
				var page = Page<CacheSettingsControl>(host);
				ITelegram newest = Pocsag(1, "5000002", "new");
				Raise(host, Pocsag(2, "5000001", "old"), newest);
				typeof(CacheSettingsControl).GetMethod("tTimerDBCount_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
				Assert.EndsWith(new DateTime(newest.Timestamp).ToString("dd.MM.yyyy HH:mm:ss:fffffff"), Ui.Get<Label>(page, "lblLastMonddate").Text);
			}
		}

		[Fact(Skip = "the database cache's SQL (SqlTelegramStore, StringTable.Get(1490388546) and the others) is a hidden text")]
		public void DatabaseCacheReadsTheStoredTelegrams() {
			using (var host = TestHost.Create(true)) {
				IBosMonDBConfiguration db = Sqlite(host, "storage-cache");
				ChooseDatabase(host, db);
				var page = Page<CacheSettingsControl>(host);
				Ui.Get<ComboBox>(page, "cmbCacheMode").SelectedIndex = 1;
				Ui.Get<ComboBox>(page, "cmbDatase").SelectedItem = db;
				Assert.True(page.SaveSettings());
				Raise(host, Pocsag(2, "6000001", "one"), Pocsag(1, "6000002", "two"));
				WaitFor(() => Count(db, "S1490389661") == 2);
				Assert.Equal(new[] { "two", "one" }, Texts(Cached(10, TelegramCache.ORDER.DESC)));
			}
		}

		[Fact(Skip = "filter lists match through 032's description slot, which 032 cannot register here (its FMS direction addresses are hidden texts)")]
		public void ABlockedAddressIsNotLogged() {
			string file = Path.Combine(TestHost.AppData, "blocked.log");
			using (var host = TestHost.Create(true)) {
				var page = Page<TelegramFilterSettingsControl>(host);
				Ui.Get<TextBox>(page, "txtExportPath").Text = file;
				Ui.Get<CheckBox>(page, "chkLogging").Checked = true;
				TelegramMonitor.GetInstance().GetSettings().GetBlockList().Add(new TelegramFilter.Filter.PocsagFilterItem(false, "7000001", null, null, null)); // show off: negated
				Assert.True(page.SaveSettings());
				WaitForThread(false);
				Raise(host, Pocsag(2, "7000001", "blocked"), Pocsag(1, "7000002", "logged"));
				WaitForQueue();
			}
			Assert.Contains("7000002", Assert.Single(File.ReadAllLines(file)));
		}

		[Fact]
		public void OnlyTelegramsOfTheSourcesChosenOnThePageAreStored() {
			using (var host = TestHost.Create(true)) {
				var processor = (ITelegramEventProcessor)host.GetEventProcessor("TelegramEventProcessor");
				((TelegramSourceCollection)processor.Sources).Add(new TelegramSource(3, "radio 3", null));
				((TelegramSourceCollection)processor.Sources).Add(new TelegramSource(7, "radio 7", null));
				IBosMonDBConfiguration db = Sqlite(host, "storage-sources");
				ChooseDatabase(host, db, page => {
					Ui.Get<CheckBox>(page, "chkFilterSources").Checked = true;
					var list = Ui.Get<CheckedListBox>(page, "lstSources");
					list.SetItemChecked(list.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("radio 7"), true);
				});
				Raise(host, new PocsagTelegram(DateTime.Now.Ticks, "8000003", "from 3", "a", 0, 3, null), new PocsagTelegram(DateTime.Now.Ticks, "8000007", "from 7", "a", 0, 7, null));
				WaitFor(() => Count(db, "S1490389661") == 1);
				using (IBosMonDbConnection conn = db.GetConnection()) {
					conn.Open();
					using (IDbCommand cmd = conn.CreateCommand()) {
						cmd.CommandText = "SELECT Address FROM S1490389661";
						Assert.Equal("8000007a", cmd.ExecuteScalar());
					}
				}
			}
		}

		[Fact]
		public void TelegramsBetweenUnreadableRowsAreAllReloadedAtTheNextStart() {
			IBosMonDBConfiguration db;
			using (var host = TestHost.Create(true)) {
				db = Sqlite(host, "storage-unreadable");
				ChooseDatabase(host, db);
				Raise(host, Pocsag(5, "1200001", "first"), Pocsag(3, "1200002", "second"), Pocsag(1, "1200003", "third"));
				WaitFor(() => { try { return Count(db, "S1490389661") == 3; } catch (Exception) { return false; } });
				// six rows of an unknown type after the first and after the second telegram: never eleven in a row
				using (IBosMonDbConnection conn = db.GetConnection()) {
					conn.Open();
					List<long> times = new List<long>();
					using (IDbCommand cmd = conn.CreateCommand()) {
						cmd.CommandText = "SELECT UnixTimestamp FROM S1490389661 ORDER BY UnixTimestamp";
						using (IDataReader reader = cmd.ExecuteReader()) {
							while (reader.Read()) times.Add(Convert.ToInt64(reader[0]));
						}
					}
					foreach (long time in times.Take(2)) {
						for (int i = 1; i <= 6; i++) {
							using (IDbCommand cmd = conn.CreateCommand()) {
								cmd.CommandText = "INSERT INTO S1490389661 (UnixTimestamp, TelegramType, SourceId, Flags, Address, Msg, Extensions) VALUES (@time, 99, 3, 0, '1', '', '')";
								IDbDataParameter param = cmd.CreateParameter();
								param.ParameterName = "@time";
								param.Value = time + i;
								cmd.Parameters.Add(param);
								cmd.ExecuteNonQuery();
							}
						}
					}
				}
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				WaitFor(() => Cached(10, TelegramCache.ORDER.ASCENDING).Count == 3);
				Assert.Equal(new[] { "first", "second", "third" }, Texts(Cached(10, TelegramCache.ORDER.ASCENDING)));
			}
		}

		/// <summary>Closes the error box that a failed save shows; returns what the save answered.</summary>
		private static bool SaveWithError(BosMon.Gui.IPreferencesUserControl page) {
			return P036_PelneNor.Ui.Show<Form, bool>(() => page.SaveSettings(), box => box.Close(), box => box.GetType().Name.Contains("MessageBox"));
		}

		[Fact]
		public void APageWhoseSaveFailsAnswersInvalidAndTelegramsAreStillStoredAndCached() {
			using (var host = TestHost.Create(true)) {
				IBosMonDBConfiguration db = Sqlite(host, "storage-failed-save");
				ChooseDatabase(host, db);
				var page = Page<TelegramFilterSettingsControl>(host);
				Ui.Get<TextBox>(page, "txtBatchSize").Text = "many";
				Assert.False(SaveWithError(page));
				var cachePage = Page<CacheSettingsControl>(host);
				Ui.Get<TextBox>(cachePage, "txtBufferSize").Text = "many";
				Assert.False(SaveWithError(cachePage));
				WaitForThread(true);
				Raise(host, Pocsag(1, "1300001", "kept"));
				WaitFor(() => { try { return Count(db, "S1490389661") == 1; } catch (Exception) { return false; } });
				Assert.Equal(new[] { "kept" }, Texts(Cached(10, TelegramCache.ORDER.DESC)));
			}
		}
	}
}
