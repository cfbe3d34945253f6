using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P028_TelegramsEvents {
	public class EditorTests {
		/// <summary>Runs each step on the form on top, in turn, while <paramref name="open"/> shows its modal dialogs; a step returns false to wait.</summary>
		internal static void Steps(System.Action open, params Func<Form, bool>[] steps) {
			int step = 0;
			DateTime end = DateTime.Now.AddSeconds(20);
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) => {
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
				if (top == null) return;
				if (DateTime.Now > end) top.Close();
				else if (step < steps.Length && steps[step](top)) step++;
			};
			timer.Start();
			try { open(); } finally { timer.Dispose(); }
			Assert.Equal(steps.Length, step);
		}

		internal static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

		internal static bool Press(Form f, string text) {
			Button b = All(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == text);
			b?.PerformClick();
			return b != null;
		}

		[Fact]
		public void AlarmAddedInTheEditorIsThereAfterRestart() {
			using (var host = CountingProvider.Start(out var provider)) {
				Steps(() => Item(host).PerformClick(), f => {
					Ui.Get<ToolStripButton>(f, "tsbAddAlarm").PerformClick();
					Ui.Get<TextBox>(f, "tbDescription").Text = "Editor alarm";
					Ui.Get<TextBox>(f, "tbWaitingTime").Text = "5";
					return Click(f, "tsbClose");
				});
			}
			using (var host = CountingProvider.Start(out var provider, keepSettings: true)) {
				AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().GetSections().Single();
				Assert.Equal("Editor alarm", alarm.Description);
				Assert.Equal(5000, alarm.GetRetryCount());
				Assert.True(alarm.Enabled);
			}
		}

		[Fact]
		public void EditsOfTheShownAlarmAreKeptWhenTheListIsSearched() {
			using (var host = CountingProvider.Start(out var provider)) {
				Steps(() => Item(host).PerformClick(), f => {
					Ui.Get<ToolStripButton>(f, "tsbAddAlarm").PerformClick();
					Ui.Get<TextBox>(f, "tbDescription").Text = "Searched alarm";
					Ui.Get<TextBox>(f, "tbWaitingTime").Text = "5";
					Ui.Get<TextBox>(f, "lvItemText").Text = "Searched";
					return Click(f, "tsbClose");
				});
				Assert.Equal(5000, Alarms.Controller.GetAlarmSettingsStore().GetSections().Single().GetRetryCount());
			}
		}

		[Fact]
		public void ActionsAfterOneOfAnUnknownProviderAreThereAfterTwoRestarts() {
			using (var host = CountingProvider.Start(out _)) {
				AlarmSettings alarm = ActionTests.Alarm<TimeoutActionSettings>(12, a => a.SetTimeoutSeconds(1));
				foreach (int source in new[] { 2, 3 }) {
					var action = (TimeoutActionSettings)Alarms.Controller.FindActionProvider(12).CreateAction(alarm);
					action.SetTimeoutSeconds(source);
					alarm.GetActions().Add(action);
				}
				// the second action's provider is not there at the next starts (its plug-in left out)
				alarm.GetActions().ElementAt(1).Storage.Write(TelegramsEvents.Actions.ActionProviders.ProviderIdKey, 990099);
			}
			using (var host = CountingProvider.Start(out _, keepSettings: true)) { }
			using (var host = CountingProvider.Start(out _, keepSettings: true))
				Assert.Equal(new[] { 1, 3 }, Alarms.Controller.GetAlarmSettingsStore().GetSections().Single().GetActions()
					.Cast<TimeoutActionSettings>().Select(a => a.GetTimeoutSeconds()));
		}

		[Fact]
		public void ActionsAreAddedFromTheAttachedProvidersAndTheTestAlarmRunsThem() {
			using (var host = CountingProvider.Start(out var provider)) {
				Steps(() => Item(host).PerformClick(),
					f => NewAlarmAddingAnAction(f, "Tested"),
					f => {
						if (!(f is ActionPickerDialog)) return false;
						ListBox list = All(f).OfType<ListBox>().Single();
						list.SelectedItem = provider;
						return Press(f, "OK");
					},
					f => {
						if (f.GetType().Name != "AlarmsEditorForm") return false;
						Assert.Equal(1, Ui.Get<ListView>(f, "lvEvents").Items.Count);
						return Click(f, "tsbTestAlarm");
					},
					f => f.Text == "S-1844670622" && Press(f, "Yes"),
					f => f.GetType().Name == "AlarmsEditorForm" && Click(f, "tsbClose"));
				Assert.True(Alarms.Until(() => provider.Count == 1));
				Assert.Equal("Tested", provider.Runs[0].AlarmSettings.Description);
				Assert.NotNull(provider.Runs[0].GetAdditionalData<BosMon.Data.Telegrams.ITelegram>());
				Assert.IsType<CountingAction>(Alarms.Controller.GetAlarmSettingsStore().GetSections().Single().GetActions().Single());
			}
		}

		[Fact]
		public void ExportedAlarmsImportIntoAnotherSetup() {
			string file = System.IO.Path.Combine(System.IO.Directory.CreateDirectory(TestHost.AppData).FullName, "alarms-" + Guid.NewGuid().ToString("N") + ".ini");
			using (var host = CountingProvider.Start(out var provider)) {
				AlarmSettings alarm = Alarms.Create(provider, "Exported", 7000);
				alarm.GetExcludedTimeFilter().Add(new TimeFilter.Filter.TimeFilterItem { EnableHour = true, Hour = Tuple.Create(6, 6) });
				Steps(() => Item(host).PerformClick(),
					f => Click(f, "tsbSelectedToFile"),
					f => f is ItemSelectionDialog && CheckAll(f),
					f => FileDialog(f, file),
					f => f.Text == "Uložení dokončeno." && Press(f, "OK"),
					f => f.GetType().Name == "AlarmsEditorForm" && Click(f, "tsbClose"));
			}
			using (var host = CountingProvider.Start(out var provider)) {
				Steps(() => Item(host).PerformClick(),
					f => Click(f, "tsbSelectedFromFile"),
					f => FileDialog(f, file),
					f => f is ItemSelectionDialog && Press(f, "OK"),
					f => f.GetType().Name == "AlarmsEditorForm" && Click(f, "tsbClose"));
				AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().GetSections().Single();
				Assert.Equal("Exported", alarm.Description);
				Assert.Equal(7000, alarm.GetRetryCount());
				Assert.Equal(6, alarm.GetExcludedTimeFilter().Cast<TimeFilter.Filter.TimeFilterItem>().Single().Hour.Item1);
			}
			using (var host = CountingProvider.Start(out var provider, keepSettings: true))
				Assert.Single(Alarms.Controller.GetAlarmSettingsStore().GetSections().Single().GetExcludedTimeFilter());
		}

		internal static ToolStripItem Item(StandInHost.HostApplication host) => host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>()
			.SelectMany(m => m.DropDownItems.OfType<ToolStripItem>()).Single(i => i.Text == "Список телеграмм");

		/// <summary>Clicks a tool-strip button of the editor once its modal loop runs again.</summary>
		internal static bool Click(Form f, string button) {
			f.BeginInvoke((System.Action)(() => Ui.Get<ToolStripButton>(f, button).PerformClick()));
			return true;
		}

		private static bool CheckAll(Form f) {
			CheckedListBox list = All(f).OfType<CheckedListBox>().Single();
			for (int i = 0; i < list.Items.Count; i++)
				list.SetItemChecked(i, true);
			return Press(f, "OK");
		}

		/// <summary>Types the path into Mono's file dialog and presses its Open/Save button.</summary>
		private static bool FileDialog(Form f, string path) {
			ComboBox name = All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox));
			Button ok = All(f).OfType<Button>().FirstOrDefault(b => b.Text.Contains("Open") || b.Text.Contains("Save"));
			if (name == null || ok == null)
				return false;
			name.Text = path;
			ok.PerformClick();
			return true;
		}

		[Fact]
		public void AlarmActionsAndEventSourcesSavedByTheEditorAreThereAfterRestart() {
			using (var host = CountingProvider.Start(out var provider)) {
				Steps(() => Item(host).PerformClick(),
					f => NewAlarmAddingAnAction(f, "Fire North"),
					f => f is ActionPickerDialog && Pick(f, 12),
					f => {
						if (f.GetType().Name != "RestartChannelSettingsDialog") return false;
						var enabled = Ui.Get<BosMon.Gui.BosMonSectionCheckBox>(f, "m_sectionTimeStamps");
						enabled.Checked = !enabled.Checked; // the dialog answers OK only after a change
						enabled.Checked = !enabled.Checked;
						return Press(f, "OK");
					},
					f => f.GetType().Name == "AlarmsEditorForm" && Open(f, "btnAddAction"),
					f => f is ActionPickerDialog && Pick(f, 3),
					f => f.GetType().Name == "EditPlaySoundActionDlg" && Press(f, "OK"),
					f => f.GetType().Name == "AlarmsEditorForm" && Open(f, "btnAddAction"),
					f => f is ActionPickerDialog && Pick(f, 6),
					f => f.GetType().Name == "AlarmSettingsDialog" && Press(f, "OK"),
					f => f.GetType().Name == "AlarmsEditorForm" && Open(f, "btnAddAction"),
					f => f is ActionPickerDialog && Pick(f, 10),
					f => f.GetType().Name == "EditScreenActionDlg" && Press(f, "OK"),
					f => {
						if (f.GetType().Name != "AlarmsEditorForm") return false;
						Ui.Get<TabControl>(f, "businessLogicTabControl").SelectedTab = Ui.Get<TabPage>(f, "events");
						return Open(f, "btnAddEventSource");
					},
					f => {
						if (f.GetType().Name != "EventSourcePickerForm") return false;
						Ui.Get<ListView>(f, "m_ListView").Items.Cast<ListViewItem>().Single(i => i.Tag is RangeAlarmEventSourceProvider).Selected = true;
						return Press(f, "OK");
					},
					f => f.GetType().Name == "EditRangeAlarmEventDlg" && Press(f, "OK"),
					f => f.GetType().Name == "AlarmsEditorForm" && Click(f, "tsbClose"));
			}
			using (var host = CountingProvider.Start(out var provider, keepSettings: true)) {
				AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().GetSections().Single();
				Assert.Equal(new[] { 10, 12, 6, 3 }, alarm.GetActions().Select(a => a.ActionProvider.ActionId)); // the editor's order: its list sorts by name
				Assert.IsType<TelegramsEvents.Prefs.RangeAlarmEventSourceSettings>(alarm.GetEventSources().Single());
			}
		}

		/// <summary>The editor's New, a description, and "add action" (the action picker opens).</summary>
		internal static bool NewAlarmAddingAnAction(Form f, string description) {
			Ui.Get<ToolStripButton>(f, "tsbAddAlarm").PerformClick();
			Ui.Get<TextBox>(f, "tbDescription").Text = description;
			return Open(f, "btnAddAction");
		}

		/// <summary>Clicks a button of the editor that opens a dialog, once its modal loop runs again.</summary>
		internal static bool Open(Form f, string button) {
			f.BeginInvoke((System.Action)(() => Ui.Get<Button>(f, button).PerformClick()));
			return true;
		}

		internal static bool Pick(Form f, int actionId) {
			All(f).OfType<ListBox>().Single().SelectedItem = Alarms.Controller.FindActionProvider(actionId);
			return Press(f, "OK");
		}
	}
}
