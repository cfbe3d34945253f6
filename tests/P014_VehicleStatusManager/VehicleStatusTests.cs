using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using VehicleStatusManager;
using Xunit;
using Tests.P036_PelneNor;

namespace Tests.P014_VehicleStatusManager {
	public class VehicleStatusTests {
		private static readonly ushort Three = StatusTelegram.StatusFromString("3");

		private static void Send(StandInHost.HostApplication host, ITelegram telegram) {
			host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor").NewEvent(host, new TelegramEventArgs(telegram));
		}

		private static StatusTelegram Status(string address, long timestamp) {
			return new StatusTelegram(timestamp, address, StatusTelegram.DIRECTION.FROM_VEHICLE, 0u, 0, Three, null);
		}

		/// <summary>A status telegram on the telegram processor makes the vehicle, sets its status (read by other parts
		/// through the plug-in's statics and the host's status processor) and raises the change event.</summary>
		[Fact]
		public void StatusTelegramUpdatesTheRegistryAndRaisesTheEvent() {
			using (var host = TestHost.Create(true)) {
				IVehicleStatusEventProcessor processor = host.GetEventProcessor<IVehicleStatusEventProcessor>("status_processor");
				List<VehicleStatusEventArgs> changes = new List<VehicleStatusEventArgs>();
				processor.StatusChangedEvent += (s, e) => changes.Add(e);

				Send(host, Status("FL-1", DateTime.Now.Ticks));

				IVehicleWithStatus vehicle = VehicleStatusManagerPlugin.GetVehicles().Single(v => v.Address == "FL-1");
				Assert.Equal(Three, vehicle.Status1.Status);
				Assert.Same(vehicle, processor.GetVehicle("FL-1"));
				Assert.Contains(changes, e => e.Item == vehicle && e.Status.Status == Three);
				Assert.Equal(StorageState.Running, VehicleStatusManagerPlugin.StorageState);
			}
		}

		/// <summary>A repeat of the same status changes nothing; a cancelled pre-event keeps the status.</summary>
		[Fact]
		public void RepeatedOrCancelledStatusChangesNothing() {
			using (var host = TestHost.Create(true)) {
				IVehicleStatusEventProcessor processor = host.GetEventProcessor<IVehicleStatusEventProcessor>("status_processor");
				Send(host, Status("FL-2", DateTime.Now.Ticks));
				int changes = 0;
				processor.StatusChangedEvent += (s, e) => changes++;
				Send(host, Status("FL-2", DateTime.Now.Ticks));
				Assert.Equal(0, changes);

				processor.PreStatusChangedEvent += (s, e) => e.Cancel = true;
				Send(host, new StatusTelegram(DateTime.Now.Ticks, "FL-2", StatusTelegram.DIRECTION.FROM_VEHICLE, 0u, 0, StatusTelegram.StatusFromString("4"), null));
				Assert.Equal(Three, processor.GetVehicle("FL-2").Status1.Status);
				Assert.Equal(0, changes);
			}
		}

		/// <summary>A status on the ignore list (settings) still raises the change event, but the vehicle keeps its status.</summary>
		[Fact]
		public void IgnoredStatusKeepsTheStoredStatus() {
			using (var first = TestHost.Create(true)) {
				first.Plugins.OfType<VehicleStatusManagerPlugin>().Single().ConfigurationStorage.Write("ignoreStatusesFromVehicle", new int[] { StatusTelegram.StatusFromString("5") });
			}
			using (var host = TestHost.Create(true, true)) {
				IVehicleStatusEventProcessor processor = host.GetEventProcessor<IVehicleStatusEventProcessor>("status_processor");
				Send(host, Status("FL-4", DateTime.Now.Ticks));
				int changes = 0;
				processor.StatusChangedEvent += (s, e) => changes++;
				Send(host, new StatusTelegram(DateTime.Now.Ticks, "FL-4", StatusTelegram.DIRECTION.FROM_VEHICLE, 0u, 0, StatusTelegram.StatusFromString("5"), null));
				Assert.Equal(1, changes);
				Assert.Equal(Three, processor.GetVehicle("FL-4").Status1.Status);
				Assert.Equal(new ushort[] { StatusTelegram.StatusFromString("5") }, VehicleStatusManagerPlugin.IgnoreFromVehicleStates);
			}
		}

		/// <summary>Stale-status reset, through the config page's Reset button (the same pass the worker makes each minute
		/// when the reset is on): a status older than the interval goes back to the default status, auto-generated.</summary>
		[Fact]
		public void StaleStatusIsResetToTheDefault() {
			using (var host = TestHost.Create(true)) {
				Send(host, Status("FL-3", DateTime.Now.AddHours(-2).Ticks));
				IVehicleWithStatus vehicle = VehicleStatusManagerPlugin.GetVehicle("FL-3");
				Assert.Equal(Three, vehicle.Status1.Status);

				// the page keeps its Reset button hidden: its click is raised directly
				UserControl page = host.ConfigPages.Single(p => p.Item3.GetType().Name == "TelegramPreferencesControl").Item3;
				((BosMon.Gui.IPreferencesUserControl)page).LoadSettings();
				Button reset = Ui.Get<Button>(page, "resetButton");
				typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(reset, new object[] { EventArgs.Empty });

				Assert.Equal(0, vehicle.Status1.Status);
				Assert.True(vehicle.Status1.IsFlagSet(StatusTelegram.FLAG_IS_AUTO_GENERATED));
			}
		}

		/// <summary>Status table source: the plug-in's input provider on the host's source list makes a source, its dialog
		/// (SourceFilterDialog) names it, it runs, and it is there again after a restart until it is deleted. (The plug-in leaves
		/// its sources among the process's monitored sources when it stops; they are disposed here for the other tests.)</summary>
		[Fact]
		public void StatusTableSourceIsMadeNamedAndKept() {
			ITelegramSource source;
			using (var first = TestHost.Create(true)) {
				ITelegramEventProcessor telegrams = first.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
				ITelegramInputProvider provider = telegrams.Provider.Single(p => p.GetType().Name == "TelegramSourceProvider" && p.GetType().Assembly.GetName().Name == "VehicleStatusManager");
				source = provider.CreateSettings();
				Timer timer = new Timer { Interval = 50 };
				timer.Tick += (s, e) => {
					Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
					if (dialog != null) {
						timer.Stop();
						Ui.Get<TextBox>(dialog, "descriptionTextBox").Text = "Table 1";
						Ui.Get<Button>(dialog, "okButton").PerformClick();
					}
				};
				timer.Start();
				Assert.Equal(DialogResult.OK, provider.EditSettings(source));
				Assert.IsAssignableFrom<IStatusTelegramSource>(source);
				Assert.Equal(SourceState.Running, source.SourceState);
			}
			source.GetType().GetMethod("Dispose").Invoke(source, null);
			using (var host = TestHost.Create(true, true)) {
				ITelegramEventProcessor telegrams = host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
				source = telegrams.Sources.Single(s => s.SourceDescription.StartsWith("Table 1"));
				Assert.Equal(SourceState.Running, source.SourceState);
				source.Provider.DeleteSettings(source);
				Assert.DoesNotContain(source, telegrams.Sources);
			}
		}

		/// <summary>The status table dialog edits a copy of the source's filter list: a filter added and cancelled is gone, one added
		/// and confirmed with OK is the source's.</summary>
		[Fact]
		public void StatusTableDialogKeepsAFilterEditOnOkAndDropsItOnCancel() {
			using (var host = TestHost.Create(true)) {
				ITelegramEventProcessor telegrams = host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
				ITelegramInputProvider provider = telegrams.Provider.Single(p => p.GetType().Name == "TelegramSourceProvider" && p.GetType().Assembly.GetName().Name == "VehicleStatusManager");
				ITelegramSource source = provider.CreateSettings();
				Func<string, string, DialogResult> edit = (address, button) => Tests.P036_PelneNor.Ui.Show<Form, DialogResult>(() => provider.EditSettings(source), dialog => {
					object editor = Ui.Get<object>(dialog, "filterListControl");
					Tests.P036_PelneNor.Ui.Show<TelegramFilter.Gui.EditFilterItemDlg, bool>(() => { Tests.P036_PelneNor.Ui.Click(editor, "m_add"); return true; }, d => {
						Tests.P036_PelneNor.Ui.Get<TextBox>(d, "m_address").Text = address;
						d.AcceptButton.PerformClick();
					});
					Ui.Get<TextBox>(dialog, "descriptionTextBox").Text = "Table 2";
					Ui.Get<Button>(dialog, button).PerformClick();
				}, f => f.Modal);
				object configuration = source.GetType().GetField("configuration").GetValue(source);
				var filters = (TelegramFilter.Filter.FilterList)configuration.GetType().GetMethod("GetFilter").Invoke(configuration, null);
				Assert.Equal(DialogResult.Cancel, edit("^1", "cancelButton"));
				Assert.Empty(filters);
				Assert.Equal(DialogResult.OK, edit("^2", "okButton"));
				Assert.Equal(new[] { "^2" }, filters.ConvertAll(x => x.Address).ToArray());
				source.Provider.DeleteSettings(source);
			}
		}

		private sealed class NoDatabase : BosMon.DBManagement.IBosMonDBConfiguration {
			public int Id => 1;
			public string Name => "none";
			public string Description => "";
			public BosMon.DBManagement.IBosMonDBDriver Driver => null;
			public BosMon.DBManagement.IBosMonDbConnection GetConnection() { throw new InvalidOperationException(); }
			public bool Edit() { return false; }
			public event BosMon.Collections.ItemModifiedEventHandler<BosMon.DBManagement.IBosMonDBConfiguration> ItemModifiedEvent { add { } remove { } }
		}

		/// <summary>The database store (its worker not started: the table's SQL is hidden) queues a status change for writing
		/// unless the status is on the ignore list of its own direction (settings), as the vehicle does.</summary>
		[Fact]
		public void TheDatabaseStoreLeavesOutStatusesOnTheIgnoreListOfTheirDirection() {
			ushort five = StatusTelegram.StatusFromString("5"), six = StatusTelegram.StatusFromString("6");
			using (var first = TestHost.Create(true)) {
				var settings = first.Plugins.OfType<VehicleStatusManagerPlugin>().Single().ConfigurationStorage;
				settings.Write("ignoreStatusesFromVehicle", new int[] { five });
				settings.Write("ignoreStatusesToVehicle", new int[] { six });
			}
			using (var host = TestHost.Create(true, true)) {
				Assembly plugin = typeof(VehicleStatusManagerPlugin).Assembly;
				object service = plugin.GetType("VehicleStatusService").GetMethod("GetInstance").Invoke(null, null);
				object store = Activator.CreateInstance(plugin.GetType("TelegramStorage2"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, new object[] { service, new NoDatabase() }, null);
				MethodInfo changed = store.GetType().GetMethod("OnStatusChanged", BindingFlags.Instance | BindingFlags.NonPublic);
				object queue = Ui.Get<object>(store, "storeInDataQueue");
				IVehicleWithStatus vehicle = VehicleStatusManagerPlugin.GetVehicle("FL-5");
				Func<StatusTelegram.DIRECTION, ushort, bool> queued = (direction, status) => {
					changed.Invoke(store, new object[] { null, new VehicleStatusEventArgs(vehicle, new StatusTelegram(DateTime.Now.Ticks, "FL-5", direction, 0u, 0, status, null)) });
					return (bool)queue.GetType().GetMethod("Dequeue").Invoke(queue, new object[1]);
				};
				Assert.False(queued(StatusTelegram.DIRECTION.FROM_VEHICLE, five));
				Assert.True(queued(StatusTelegram.DIRECTION.FROM_VEHICLE, six));
				Assert.False(queued(StatusTelegram.DIRECTION.TO_VEHICLE, six));
				Assert.True(queued(StatusTelegram.DIRECTION.TO_VEHICLE, five));
			}
		}

		/// <summary>The database store's worker, stopped while connected, closes its connection: the source shows unavailable.</summary>
		[Fact]
		public void TheDatabaseStoreClosesItsConnectionWhenItsWorkerStops() {
			using (var host = TestHost.Create(true)) {
				Assert.True(((BosMon.DBManagement.IBosMonSQLiteDbDriver)host.GetDBDriver("SQLite")).CreateDatabase("status", "status.db"));
				var db = host.GetDatabases().Single(d => d.Name == "status");
				Assembly plugin = typeof(VehicleStatusManagerPlugin).Assembly;
				object service = plugin.GetType("VehicleStatusService").GetMethod("GetInstance").Invoke(null, null);
				object store = Activator.CreateInstance(plugin.GetType("TelegramStorage2"), new object[] { service, db });
				using (var conn = db.GetConnection()) { // the table under the name that the store's hidden text gives here
					conn.Open();
					BosMon.DBManagement.DBManager.VerifyTableStructure(conn, "S582220362", Tests.P036_PelneNor.Ui.Get<string[]>(store, "requiredColumns"), BosMon.DBManagement.DBManager.VerifyTableMode.CreateNonExistant);
				}
				var source = Ui.Get<MonitoredSource>(store, "monitoredSource");
				store.GetType().GetMethod("Subscribe").Invoke(store, null);
				source.SourceStart();
				for (int i = 0; i < 100 && source.SourceState != SourceState.Available; i++) System.Threading.Thread.Sleep(50);
				Assert.Equal(SourceState.Available, source.SourceState);
				store.GetType().GetMethod("Unsubscribe").Invoke(store, null);
				Assert.Equal(SourceState.Unavailable, source.SourceState);
			}
		}

		/// <summary>A stored interval that is none of the interval box's items leaves the box empty: leaving it is no error.</summary>
		[Fact]
		public void LeavingTheIntervalBoxWithAStoredIntervalThatIsNoItemIsNoError() {
			using (var first = TestHost.Create(true)) {
				first.Plugins.OfType<VehicleStatusManagerPlugin>().Single().ConfigurationStorage.Write("resetIntervalMs", 7200000);
			}
			using (var host = TestHost.Create(true, true)) {
				UserControl page = host.ConfigPages.Single(p => p.Item3.GetType().Name == "TelegramPreferencesControl").Item3;
				((BosMon.Gui.IPreferencesUserControl)page).LoadSettings();
				typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Ui.Get<ComboBox>(page, "intervalComboBox"), new object[] { EventArgs.Empty });
			}
		}

		[Fact(Skip = "blocked: the status table's SQL (insert/update S582220390, S582220144, S582220525, S582219799, select S582221599) and its table and column names (S582220362, S582220546 ...) are hidden texts")]
		public void StoredStatusesReload() {
		}

		[Fact(Skip = "blocked: the status table source's status telegrams and the forwarding of status changes as FMS telegrams read the vehicle and status descriptions that 032 attaches (extension DescriptionWithStatusExtension); 032 cannot start here (hidden direction addresses)")]
		public void StatusTableTelegramsAndForwarding() {
		}
	}
}
