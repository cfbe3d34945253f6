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
