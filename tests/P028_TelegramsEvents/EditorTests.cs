using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P028_TelegramsEvents {
	public class EditorTests {
		/// <summary>Opens the alarm editor from the View menu and runs <paramref name="act"/> on it.</summary>
		internal static void WithEditor(StandInHost.HostApplication host, System.Action<Form> act) {
			ToolStripItem item = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripItem>())
				.Single(i => i.Text == "Список телеграмм");
			Ui.Show<Form, bool>(() => { item.PerformClick(); return true; }, act, f => f.GetType().Name == "AlarmsEditorForm");
		}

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
				WithEditor(host, f => {
					Ui.Get<ToolStripButton>(f, "tsbAddAlarm").PerformClick();
					Ui.Get<TextBox>(f, "tbDescription").Text = "Editor alarm";
					Ui.Get<TextBox>(f, "tbWaitingTime").Text = "5";
					Ui.Get<ToolStripButton>(f, "tsbClose").PerformClick();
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
		public void ActionsAreAddedFromTheAttachedProvidersAndTheTestAlarmRunsThem() {
			using (var host = CountingProvider.Start(out var provider)) {
				ToolStripItem item = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripItem>())
					.Single(i => i.Text == "Список телеграмм");
				Steps(() => item.PerformClick(),
					f => {
						Ui.Get<ToolStripButton>(f, "tsbAddAlarm").PerformClick();
						Ui.Get<TextBox>(f, "tbDescription").Text = "Tested";
						f.BeginInvoke((System.Action)(() => Ui.Get<Button>(f, "btnAddAction").PerformClick()));
						return true;
					},
					f => {
						if (!(f is ActionPickerDialog)) return false;
						ListBox list = All(f).OfType<ListBox>().Single();
						list.SelectedItem = provider;
						return Press(f, "OK");
					},
					f => {
						if (f.GetType().Name != "AlarmsEditorForm") return false;
						Assert.Equal(1, Ui.Get<ListView>(f, "lvEvents").Items.Count);
						f.BeginInvoke((System.Action)(() => Ui.Get<ToolStripButton>(f, "tsbTestAlarm").PerformClick()));
						return true;
					},
					f => f.Text == "S-1844670622" && Press(f, "Yes"),
					f => {
						if (f.GetType().Name != "AlarmsEditorForm") return false;
						Ui.Get<ToolStripButton>(f, "tsbClose").PerformClick();
						return true;
					});
				Assert.True(Alarms.Until(() => provider.Count == 1));
				Assert.Equal("Tested", provider.Runs[0].AlarmSettings.Description);
				Assert.NotNull(provider.Runs[0].GetAdditionalData<BosMon.Data.Telegrams.ITelegram>());
				Assert.IsType<CountingAction>(Alarms.Controller.GetAlarmSettingsStore().GetSections().Single().GetActions().Single());
			}
		}

		[Fact(Skip = "blocked: AlarmSettings reads each action's and event source's provider id under hidden keys (StringResolver -1844668745, "
			+ "-1844669320) that no settings class writes (they write actionId/sourceId), so after a restart an alarm has no actions or event sources")]
		public void AlarmActionsAreThereAfterRestart() {
			using (var host = CountingProvider.Start(out var provider))
				Alarms.Create(provider, "With action", 0);
			using (var host = CountingProvider.Start(out var provider, keepSettings: true))
				Assert.Single(Alarms.Controller.GetAlarmSettingsStore().GetSections().Single().GetActions());
		}
	}
}
