extern alias WI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data.Variables;
using StandInWeatherFeed;
using TelegramsEvents.EventSources;
using TelegramsEvents.Prefs;
using Tests.P028_TelegramsEvents;
using WI::WeatherInformation;
using XPTable.Models;
using Xunit;
using Controller = WI::WeatherMonitorController;
using Record = WI::WeatherWarningRecord;
using Selection = WI::WarningSelection;
using Tests.P036_PelneNor;

namespace Tests.P013_WeatherInformation {
	public class WeatherTests {
		private const string Cell = "101001000";

		/// <summary>The feed's element names as the parser reads them (hidden texts: "S" + id).</summary>
		private static WarningsFeedServer Feed() => new WarningsFeedServer("S549077064", "S549077083", "S549078752");

		private static KeyValuePair<string, string> F(string name, string value) => new KeyValuePair<string, string>(name, value);

		/// <summary>A warning made in code, as the popup's test entry makes it, handed to the poller.</summary>
		private static Record Warn(string cell, WeatherWarningSeverity severity) {
			var record = new Record(cell, DateTime.UtcNow.AddMinutes(-10), DateTime.UtcNow.AddHours(1), severity, WeatherWarningGroup.Wind);
			Controller.GetInstance().GetWorker().AddCell(record);
			return record;
		}

		/// <summary>Points the started poller at the stand-in feed (the feed's address is a hidden text) and observes a cell.
		/// </summary>
		private static void Poll(StandInHost.HostApplication host, WarningsFeedServer feed) {
			var poller = Controller.GetInstance().GetWorker();
			poller.SetBaseUrl(feed.Url);
			poller.SetPollInterval(50);
			poller.SetRefreshInterval(0);
			Controller.GetInstance().GetWarningStore().AddObservedIds(new[] { Cell });
		}

		/// <summary>Runs a modal dialog's opener; once a form of type T shows, hands it to the step (which closes it).</summary>
		private static DialogResult Modal<T>(Func<DialogResult> open, Action<T> step) where T : Form {
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) => {
				T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
				if (form != null) { timer.Stop(); step(form); }
			};
			timer.Start();
			try { return open(); } finally { timer.Dispose(); }
		}

		private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

		[Fact]
		public void PollsTheFeedWithTheSerialAndLicenceHeadersAndKeepsItsWarnings() {
			using (var feed = Feed())
			using (var host = TestHost.Create(true)) {
				feed.Add(F("S549078708", Cell), F("S549078465", "Sturm"));
				feed.Add(F("S549078708", Cell), F("S549078465", "Regen"));
				Poll(host, feed);
				Assert.True(Alarms.Until(() => Controller.GetInstance().GetWarningStore().GetWarnings()?.Length == 2));
				Assert.Equal(2, Controller.GetInstance().GetWorker().GetCells().Length);
				var headers = feed.Requests.Last();
				Assert.Equal("", headers["S549077015"]);
				Assert.Equal("False", headers["S549077093"]);
				feed.Clear();
				Controller.GetInstance().GetWorker().Wakeup();
				Assert.True(Alarms.Until(() => Controller.GetInstance().GetWarningStore().GetWarnings() == null));
			}
		}

		[Fact]
		public void AMalformedFeedKeepsTheWarningsAndPollingGoesOn() {
			using (var feed = Feed())
			using (var host = TestHost.Create(true)) {
				feed.Add(F("S549078708", Cell));
				Poll(host, feed);
				Assert.True(Alarms.Until(() => Controller.GetInstance().GetWarningStore().GetWarnings()?.Length == 1));
				feed.Override = "<S549077064><S549077083>";
				int requests = feed.Requests.Length;
				Controller.GetInstance().GetWorker().Wakeup();
				Assert.True(Alarms.Until(() => feed.Requests.Length > requests));
				System.Threading.Thread.Sleep(300);
				Assert.Single(Controller.GetInstance().GetWarningStore().GetWarnings());
				feed.Override = null;
				feed.Add(F("S549078708", Cell));
				Controller.GetInstance().GetWorker().Wakeup();
				Assert.True(Alarms.Until(() => Controller.GetInstance().GetWarningStore().GetWarnings()?.Length == 2));
			}
		}

		[Fact(Skip = "the feed's field names are hidden texts (StringTable 549078465, 549078708, 549078563, ...): the parser tells them by length and first letter, which their stand-ins never match, so a feed warning has no cell, severity or texts, and the window shows only warnings of a known severity")]
		public void TheStandInFeedsWarningAppearsInTheWindow() { }

		[Fact]
		public void TheMenuOpensTheWindowShowingTheWarningsOfItsCellsInTheirSeverityColours() {
			using (var host = TestHost.Create(true)) {
				host.MainForm.Show();
				var plugins = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "Plugins");
				plugins.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "S549079111").PerformClick();
				var window = host.MainForm.MdiChildren.OfType<WI::WeatherWindow>().Single();
				Modal<WI::AlertSettingsForm>(() => { window.ConfigureWarnings(); return DialogResult.OK; }, form => {
					var areas = Ui.Get<ListView>(form, "areaListView");
					foreach (ListViewItem item in areas.Items)
						item.Checked = item.Text == "Küste Nord" || item.Text == "Flussland";
					Ui.Get<Button>(form, "saveButton").PerformClick();
				});
				Assert.Equal(new[] { Cell, "102001000" }, Controller.GetInstance().GetWarningStore().GetObservedIds());
				Table table = All(window).OfType<Table>().Single();
				Warn(Cell, WeatherWarningSeverity.Severe);
				Warn("102001000", WeatherWarningSeverity.Minor);
				Warn("102001000", WeatherWarningSeverity.None); // below the window's least severity
				Warn("103001000", WeatherWarningSeverity.Extreme); // a cell the window does not show
				Assert.True(Alarms.Until(() => table.TableModel.Rows.Count == 2));
				Assert.Equal(new[] { Color.Red, Color.Yellow }, table.TableModel.Rows.Cast<Row>().Select(r => r.Cells[0].BackColor));
				Assert.Equal("S549078956", ((string[])table.TableModel.Rows[0].Cells[0].Data)[1]);
				window.Close();
				Assert.Null(Controller.GetInstance().GetWarningStore().GetObservedIds());
			}
		}

		[Fact]
		public void WithoutAHostTheLoadedWarningsListTakesANewLeastSeverity() {
			var host = BosMon.BosMonClasses.Host;
			BosMon.BosMonClasses.Host = null;
			try {
				using (var form = new Form()) {
					var control = new WI::WeatherInformation.Gui.WeatherWarningsControl();
					form.Controls.Add(control);
					form.Show();
					control.MinSeverity = WeatherWarningSeverity.Severe;
					Assert.Empty(All(control).OfType<Table>().Single().TableModel.Rows);
				}
			} finally { BosMon.BosMonClasses.Host = host; }
		}

		[Fact]
		public void TheStatusItemShowsOnceACellIsObservedAndOpensThePopup() {
			using (var host = TestHost.Create(true)) {
				int before = host.MainForm.Status.Items.Count;
				Controller.GetInstance().GetWarningStore().AddObservedIds(new[] { Cell });
				Assert.True(Alarms.Until(() => host.MainForm.Status.Items.Count == before + 1));
				var item = host.MainForm.Status.Items.OfType<ToolStripStatusLabel>().Last();
				Assert.Contains("Küste Nord", item.ToolTipText);
				// clicked where the strip shows it once laid out (at its right end the item moves with the strip), as a user's mouse clicks it
				Application.DoEvents();
				Tests.Host.User.Click(host.MainForm.Status, new Point(item.Bounds.X + item.Bounds.Width / 2, item.Bounds.Y + item.Bounds.Height / 2));
				Assert.True(Alarms.Until(() => Application.OpenForms.OfType<WI::WeatherWarningsWindow>().Any()));
				Warn(Cell, WeatherWarningSeverity.Moderate);
				Form popup = Application.OpenForms.OfType<WI::WeatherWarningsWindow>().Single();
				Assert.True(host.MainForm.Bounds.Contains(popup.Bounds), popup.Bounds + " outside " + host.MainForm.Bounds);
				Table table = All(popup).OfType<Table>().Single();
				Assert.True(Alarms.Until(() => table.TableModel.Rows.Count == 1));
				Assert.Equal(Color.Orange, table.TableModel.Rows[0].Cells[0].BackColor);
				item.PerformClick();
				Assert.Empty(Application.OpenForms.OfType<WI::WeatherWarningsWindow>());
			}
		}

		[Fact]
		public void ANewWarningForAChosenRegionFiresTheAlarmWithTheWarningsVariables() {
			using (var host = CountingProvider.Start(out var provider)) {
				IEventSourceProvider weather = Alarms.Controller.GetEventSourceProviders().Single(p => p is WI::WeatherInformation.WeatherWarningEventSource);
				AlarmSettings alarm = Alarms.Create(provider, "Weather", 0);
				var selection = (Selection)weather.CreateEventSource(alarm);
				selection.SetSourceIds(new[] { Cell });
				selection.SetSeverity(WeatherWarningSeverity.Moderate);
				alarm.GetEventSources().Add(selection);
				Warn("102001000", WeatherWarningSeverity.Extreme); // another region
				Warn(Cell, WeatherWarningSeverity.Minor); // below the least severity
				var record = Warn(Cell, WeatherWarningSeverity.Severe);
				Assert.True(Alarms.Until(() => provider.Count == 1));
				System.Threading.Thread.Sleep(300);
				Assert.Equal(1, provider.Count);
				var variables = provider.Runs[0].GetAdditionalData<RootContainerVariablesCollection>();
				Assert.Equal(record.Headline + " " + record.GetSeverity(), variables.ReplaceVariables("%S549078444.HEADLINE% %S549078444.SEVERITY%"));
				// the times keep their minutes (e.g. 3:45 PM, not 3 PM)
				Assert.True(variables.TryGetValue("S549078444", "ONSET_TIME", out string onset));
				Assert.True(variables.TryGetValue("S549078444", "EXPIRES_TIME", out string expires));
				Assert.Equal(record.UtcOnset.ToLocalTime().ToString("h:mm tt") + " " + record.UtcExpires.ToLocalTime().ToString("h:mm tt"), onset + " " + expires);
				Assert.Equal("Meteo: Küste Nord", selection.Name);
			}
		}

		[Fact]
		public void TheEventSourcesFormChoosesTheRegionsAndTheLeastSeverityAndObservesThem() {
			using (var host = CountingProvider.Start(out var provider)) {
				IEventSourceProvider weather = Alarms.Controller.GetEventSourceProviders().Single(p => p is WI::WeatherInformation.WeatherWarningEventSource);
				AlarmSettings alarm = Alarms.Create(provider, "Weather", 0);
				var selection = (Selection)weather.CreateEventSource(alarm);
				var result = Modal<WI::WeatherInformation.Gui.EditWeatherRegionsWarningFrm>(() => selection.EditEventSource(), form => {
					var list = Ui.Get<ListView>(form, "m_observedListView");
					Assert.Equal(new[] { "Nord", "Mitte", "Süd" }, list.Groups.Cast<ListViewGroup>().Select(g => g.Header));
					Assert.Equal(6, list.Items.Count);
					list.Items.Cast<ListViewItem>().Single(i => i.Text == "Hafenstadt").Checked = true;
					Ui.Get<ComboBox>(form, "m_minSeverity").SelectedIndex = 2;
					Ui.Get<Button>(form, "m_ok").PerformClick();
				});
				Assert.Equal(DialogResult.OK, result);
				Assert.Equal(new[] { "101002000" }, selection.GetSourceIds());
				Assert.Equal(WeatherWarningSeverity.Severe, selection.GetSeverity());
				Assert.Equal(new[] { "101002000" }, Controller.GetInstance().GetWarningStore().GetObservedIds());
			}
		}

		[Fact]
		public void AnEventSourceReadFromItsSettingsKeepsEachOfItsRegions() {
			using (var host = CountingProvider.Start(out var provider)) {
				IEventSourceProvider weather = Alarms.Controller.GetEventSourceProviders().Single(p => p is WI::WeatherInformation.WeatherWarningEventSource);
				AlarmSettings alarm = Alarms.Create(provider, "Weather", 0);
				var selection = (Selection)weather.CreateEventSource(alarm);
				alarm.GetEventSources().Add(selection);
				selection.SetSourceIds(new[] { Cell, "102001000" });
				// read from its settings section, as the program's start reads it
				var read = (Selection)weather.CreateEventSource(alarm, selection.Storage);
				Assert.Equal(new[] { Cell, "102001000" }, read.GetSourceIds());
				Assert.Equal("Meteo: Küste Nord, Flussland", read.Name);
			}
		}

		[Fact]
		public void AnOpenWindowOpensAgainAtTheNextStartAndAClosedOneDoesNot() {
			using (var host = TestHost.Create(true)) {
				host.MainForm.Show();
				var plugins = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "Plugins");
				ToolStripItem open = plugins.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "S549079111");
				open.PerformClick();
				open.PerformClick();
				host.MainForm.MdiChildren.OfType<WI::WeatherWindow>().First().Close();
			}
			using (var host = TestHost.Create(true, true)) {
				Assert.Single(host.MainForm.MdiChildren.OfType<WI::WeatherWindow>());
			}
		}
	}
}
