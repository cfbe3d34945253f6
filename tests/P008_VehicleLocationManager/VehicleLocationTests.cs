extern alias VL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Location;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.DBManagement;
using BosMon.Gui;
using BosMon.Xml;
using Xunit;
using LocationTelegramSource = VL::LocationTelegramSource;
using NamedValue = VL::NamedValue;
using PositionProcessor = VL::PositionProcessor;
using QueuedPositionSource = VL::QueuedPositionSource;
using SourceSettingsControl = VL::SourceSettingsControl;

namespace Tests.P008_VehicleLocationManager {
	public class VehicleLocationTests {
		private const string Blocked032 = "blocked: the base coordinates come from 032's vehicle descriptions, and 032 cannot start here (its FMS direction addresses are hidden texts)";
		private const string BlockedColumns = "blocked: the positions table's column types (QueuedPositionSource.Fields) are hidden texts; their stand-ins are no SQL type, so the table cannot be created";
		private const string BlockedNames = "blocked from the start: no part registers the extensions 008 reads as \"SdsLocation\" and \"VehicleExtensionDescription\" (018 and 032 name theirs by hidden texts; 032 cannot start)";

		private static ITelegramEventProcessor Telegrams(StandInHost.HostApplication host) {
			return host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
		}

		private static IPositionEventProcessor Positions(StandInHost.HostApplication host) {
			// 033's live markers ask by this name; the processor's own name is a hidden text
			return host.GetEventProcessor<IPositionEventProcessor>("position_processor");
		}

		private static void Locate(StandInHost.HostApplication host, string address, double lat, double lon, int sourceId = 1) {
			Telegrams(host).NewEvent(host, new TelegramEventArgs(new LocationTelegram(host.GetUniqueTimestamp(), address, 0, sourceId, new GeoCoordinates(lat, lon))));
		}

		[Fact]
		public void LocationTelegramsKeepTheLatestPositionPerAddressAndAMoveRaisesTheEvent() {
			using (var host = TestHost.Create(true)) {
				IPositionEventProcessor positions = Positions(host);
				List<PositionModifiedEventArgs> events = new List<PositionModifiedEventArgs>();
				positions.PositionModifiedEvent += (s, e) => events.Add(e);
				Locate(host, "1001", 50, 8);
				Locate(host, "1002", 51, 9);
				Locate(host, "1001", 50.5, 8.5);

				Assert.True(positions.TryGetPosition("1001", out Position p));
				Assert.Equal(new GeoCoordinates(50.5, 8.5), p.Coordinates);
				Assert.True(positions.TryGetPosition("1002", out p));
				Assert.Equal(new GeoCoordinates(51, 9), p.Coordinates);
				// a new vehicle is stored silently; only its move is an event
				Assert.Equal("1001", events.Single().Position.Address);
				Assert.False(positions.TryGetPosition("1003", out p));
			}
		}

		[Fact]
		public void LayersHaveUniqueIdsAndHoldAPositionOnce() {
			using (var host = TestHost.Create(true)) {
				PositionProcessor positions = (PositionProcessor)Positions(host);
				PositionLayer layer = positions.AddLayer(1, "cars");
				Assert.Throws<BosMon.Exceptions.BosMonArgumentException>(() => positions.AddLayer(1, "again"));
				Locate(host, "1001", 50, 8);
				Position p = positions.GetPosition("1001");
				positions.AddPosition(1, p);
				positions.AddPosition(1, p);
				Assert.True(layer.Contains(p));
				Assert.Equal(new[] { "cars" }, positions.GetLayerNames());
				positions.RemoveLayer(1);
				Assert.False(positions.TryGetLayer(1, out layer));
				Assert.Throws<BosMon.Exceptions.BosMonNotFoundException>(() => positions.GetPosition("1002"));
			}
		}

		private sealed class ExtensionSlot : ITelegramExtensionProvider {
			public ExtensionSlot(string name) { Name = name; }
			public string Name { get; }
			public string Description => Name;
			public Image GetImage() => null;
			public UserControl GetControl(ITelegramExtension extension) => null;
			public ITelegramExtension FromXml(string xml) => null;
			public ITelegramExtension FromXml(FastXMLNode node) => null;
			public ITelegramExtension FromJson(string json) => null;
			public ITelegramExtension FromJson(BosMon.Utils.JsonObject jsonObject) => null;
		}

		/// <summary>Calls <paramref name="modal"/> and, once its dialog shows, runs <paramref name="onDialog"/> on it.</summary>
		private static T WithDialog<T>(Func<T> modal, Action<Form> onDialog) {
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) => {
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
				if (top != null) {
					timer.Stop();
					onDialog(top);
				}
			};
			timer.Start();
			try {
				return modal();
			} finally {
				timer.Stop();
			}
		}

		private static T Find<T>(Control parent, string name) where T : Control {
			return (T)parent.Controls.Find(name, true).First();
		}

		/// <summary>A location source added on the host's source list and named in its dialog.</summary>
		private static ITelegramInputProvider AddSource(StandInHost.HostApplication host, out ITelegramSource source) {
			ITelegramInputProvider provider = Telegrams(host).Provider.Single(p => p.Name == "VLMAN");
			ITelegramSource created = source = provider.CreateSettings();
			DialogResult result = WithDialog(() => provider.EditSettings(created), f => {
				Find<TextBox>(f, "_tbSourceName").Text = "gps";
				Find<Button>(f, "_btnOk").PerformClick();
			});
			Assert.Equal(DialogResult.OK, result);
			return provider;
		}

		[Fact(Skip = BlockedNames)]
		public void AnSdsLocationTelegramMovesTheVehicleFromTheStart() {
			using (var host = TestHost.Create(true)) {
				AddSource(host, out _);
				// 032 describes ISSI 00002001 as a radio of vehicle V1
				Telegrams(host).NewEvent(host, new TelegramEventArgs(new SdsLocationTelegram(host.GetUniqueTimestamp(), "00002001", "00009999", 0, 5, new GeoCoordinates(50, 8), null)));
				Assert.True(Positions(host).TryGetPosition("V1", out _));
			}
		}

		[Fact]
		public void ASourceEditedInItsDialogTurnsSdsLocationsIntoVehicleLocationsAndItsInputFilterDropsThem() {
			using (var host = TestHost.Create(true)) {
				// the test registers the two extensions under the names 008 reads (see BlockedNames)
				ITelegramExtensionManager extensions = TelegramExtensionManager.GetInstance();
				foreach (string name in new[] { "SdsLocation", "VehicleExtensionDescription" }) {
					if (extensions.GetIndex(name) < 0) {
						extensions.Add(new ExtensionSlot(name));
					}
				}
				ITelegramInputProvider provider = AddSource(host, out ITelegramSource source);
				Assert.Contains(source, Telegrams(host).Sources);

				VehicleDescription vehicle = new VehicleDescription("V1", "", "", "", "", "", "", "", default(VehicleDescription.OCCUPANCY), GeoCoordinates.Empty, new int[0], new IDescriptionWithParent[0]);
				Action<double> sds = lat => {
					SdsLocationTelegram t = new SdsLocationTelegram(host.GetUniqueTimestamp(), "00002001", "00009999", 0, 5, new GeoCoordinates(lat, 8), null);
					t.Extensions["VehicleExtensionDescription"] = new TetraIssiDescription("00002001") { Parent = vehicle };
					Telegrams(host).NewEvent(host, new TelegramEventArgs(t));
				};
				sds(50);
				Assert.True(Positions(host).TryGetPosition("V1", out Position p));
				Assert.Equal(50, p.Coordinates.Latitude);

				// input filter on, no source chosen: nothing passes
				WithDialog(() => provider.EditSettings(source), f => {
					Find<BosMonSectionCheckBox>(f, "bosMonSectionCheckBox2").Checked = true;
					Find<Button>(f, "_btnOk").PerformClick();
				});
				sds(51);
				Assert.Equal(50, p.Coordinates.Latitude);
				Assert.DoesNotContain("LocationTelegramSource", host.MainForm.ConsoleOutput.Text);
			}
		}

		/// <summary>In the source's dialog, adds a filter item by the filter editor's add button, then presses OK or Cancel.</summary>
		private static DialogResult EditFilter(ITelegramInputProvider provider, ITelegramSource source, string address, string button) {
			return WithDialog(() => provider.EditSettings(source), f => {
				object editor = Find<TelegramFilter.Gui.EditFilterListControl2>(f, "_efc");
				Tests.P036_PelneNor.Ui.Show<TelegramFilter.Gui.EditFilterItemDlg, bool>(() => { Tests.P036_PelneNor.Ui.Click(editor, "m_add"); return true; }, d => {
					Tests.P036_PelneNor.Ui.Get<TextBox>(d, "m_address").Text = address;
					d.AcceptButton.PerformClick();
				});
				Find<Button>(f, button).PerformClick();
			});
		}

		[Fact]
		public void TheSourceDialogKeepsAFilterEditOnOkAndDropsItOnCancel() {
			using (var host = TestHost.Create(true)) {
				ITelegramInputProvider provider = AddSource(host, out ITelegramSource source);
				TelegramFilter.Filter.FilterList filters = ((LocationTelegramSource)source).configuration.GetFilterList();
				Assert.Equal(DialogResult.Cancel, EditFilter(provider, source, "^1", "_btnCancel"));
				Assert.Empty(filters);
				Assert.Equal(DialogResult.OK, EditFilter(provider, source, "^2", "_btnOk"));
				Assert.Equal(new[] { "^2" }, filters.ConvertAll(x => x.Address).ToArray());
			}
		}

		private static SourceSettingsControl Page(StandInHost.HostApplication host) {
			SourceSettingsControl page = host.ConfigPages.Select(c => c.Item3).OfType<SourceSettingsControl>().Single();
			page.LoadSettings();
			return page;
		}

		[Fact]
		public void TheConfigPageKeepsDatabaseSourcesAndResetIntervalAcrossARestartAndPositionsStayInMemory() {
			var host = TestHost.Create(true);
			int sourceId;
			try {
				var driver = (IBosMonSQLiteDbDriver)host.GetDBDriver("SQLite");
				Assert.True(driver.CreateDatabase("vlm", "vlm.db"));
				AddSource(host, out ITelegramSource source);
				sourceId = source.Id;
				SourceSettingsControl page = Page(host);
				Find<ComboBox>(page, "cb_dbServer").SelectedItem = host.GetDatabases().Single(d => d.Name == "vlm");
				CheckedListBox sources = Find<CheckedListBox>(page, "clb_vehicles");
				sources.SetItemChecked(sources.Items.Cast<NamedValue>().ToList().FindIndex(v => v.Tag == source), true);
				Find<BosMonSectionCheckBox>(page, "cb_enabled").Checked = true;
				Find<ComboBox>(page, "cb_interval").SelectedItem = "30 minuter";
				Assert.True(page.SaveSettings());
				// only the chosen source moves vehicles; the database's table cannot be made (see BlockedColumns), positions stay in memory
				Locate(host, "1001", 50, 8, 1);
				Locate(host, "1002", 50, 8, sourceId);
				Assert.False(Positions(host).TryGetPosition("1001", out _));
				Assert.True(Positions(host).TryGetPosition("1002", out _));
			} finally {
				host.Dispose();
			}
			using (host = TestHost.Create(true, true)) {
				SourceSettingsControl page = Page(host);
				Assert.Equal("vlm", ((IBosMonDBConfiguration)Find<ComboBox>(page, "cb_dbServer").SelectedItem).Name);
				Assert.Equal(sourceId, ((ITelegramSource)Find<CheckedListBox>(page, "clb_vehicles").CheckedItems.Cast<NamedValue>().Single().Tag).Id);
				Assert.True(Find<BosMonSectionCheckBox>(page, "cb_enabled").Checked);
				Assert.Equal("30 minuter", Find<ComboBox>(page, "cb_interval").Text);
			}
		}

		/// <summary>Every hours item (plural and the singular "En (1) timma") reads back as saved, and so does an unchecked reset.</summary>
		[Fact]
		public void TheConfigPageSavesEveryHourIntervalAndAnUncheckedReset() {
			using (var host = TestHost.Create(true)) {
				Assert.True(((IBosMonSQLiteDbDriver)host.GetDBDriver("SQLite")).CreateDatabase("vlm4", "vlm4.db"));
				SourceSettingsControl page = Page(host);
				Find<ComboBox>(page, "cb_dbServer").SelectedItem = host.GetDatabases().Single(d => d.Name == "vlm4");
				Find<BosMonSectionCheckBox>(page, "cb_enabled").Checked = true;
				ComboBox interval = Find<ComboBox>(page, "cb_interval");
				foreach (string text in new[] { "12 timmar", "2 timmar", "En (1) timma" }) {
					interval.SelectedItem = text;
					Assert.True(page.SaveSettings());
					page.LoadSettings();
					Assert.Equal(text, interval.Text);
				}
				Find<BosMonSectionCheckBox>(page, "cb_enabled").Checked = false;
				Assert.True(page.SaveSettings());
				page.LoadSettings();
				Assert.False(Find<BosMonSectionCheckBox>(page, "cb_enabled").Checked);
			}
		}

		[Fact(Skip = BlockedColumns)]
		public void PositionsAreStoredInTheDatabaseAndReloadedAtTheNextStart() {
			using (var host = TestHost.Create(true)) {
				Assert.True(((IBosMonSQLiteDbDriver)host.GetDBDriver("SQLite")).CreateDatabase("vlm2", "vlm2.db"));
				SourceSettingsControl page = Page(host);
				Find<ComboBox>(page, "cb_dbServer").SelectedItem = host.GetDatabases().Single(d => d.Name == "vlm2");
				Assert.True(page.SaveSettings());
				Locate(host, "1001", 50, 8);
				Locate(host, "1001", 50.5, 8.5);
			}
			using (var host = TestHost.Create(true, true)) {
				Assert.True(Positions(host).TryGetPosition("1001", out Position p));
				Assert.Equal(new GeoCoordinates(50.5, 8.5), p.Coordinates);
			}
		}

		[Fact(Skip = Blocked032)]
		public void AStalePositionIsResetToTheVehiclesBaseCoordinates() {
			using (var host = TestHost.Create(true)) {
				// the cleaner runs in the database store's worker: a database and resetting chosen on the page
				Assert.True(((IBosMonSQLiteDbDriver)host.GetDBDriver("SQLite")).CreateDatabase("vlm3", "vlm3.db"));
				SourceSettingsControl page = Page(host);
				Find<ComboBox>(page, "cb_dbServer").SelectedItem = host.GetDatabases().Single(d => d.Name == "vlm3");
				Find<BosMonSectionCheckBox>(page, "cb_enabled").Checked = true;
				Find<ComboBox>(page, "cb_interval").SelectedItem = "15 minuter";
				Assert.True(page.SaveSettings());
				// retention and poll interval one second
				BosMon.Prefs.IBosMonConfigurationStorage settings = host.Settings.GetSection("S-264615514");
				settings.Write("preenint", 1);
				settings.Write("telexpirationsecs", 1);
			}
			using (var host = TestHost.Create(true, true)) {
				// 032 describes vehicle V1 with base coordinates (52, 9)
				Locate(host, "V1", 50, 8);
				System.Threading.Thread.Sleep(3500);
				Assert.True(Positions(host).TryGetPosition("V1", out Position p));
				Assert.Equal(new GeoCoordinates(52, 9), p.Coordinates);
				Assert.True(p.IsFlagSet(1));
			}
		}
	}
}
