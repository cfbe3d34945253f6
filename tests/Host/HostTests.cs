extern alias TSI;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon.Console;
using BosMon.Data;
using Tests.P028_TelegramsEvents;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.Host {
	public class HostTests {
		[Fact]
		public void SettingsSavedByOneHostAreReadByTheNext() {
			using (var host = TestHost.Create(false)) {
				host.Settings.GetSection("HostTests").Write("Answer", 42);
			}
			using (var host = TestHost.Create(false, keepSettings: true)) {
				Assert.Equal(42, host.Settings.GetSection("HostTests").ReadInteger("Answer"));
			}
		}

		[Fact]
		public async Task TypedConsoleCommandShowsItsResult() {
			using (var host = TestHost.Create(false)) {
				host.GetConsoleHandler().AddMethod("test", "echo", "echoes", (args, ct) => Task.FromResult<ConsoleResult>(new ConsoleResultAsString(true, string.Join("+", args))));
				await host.MainForm.RunCommand("test echo a b");
				Application.DoEvents();
				Assert.Contains("a+b", host.MainForm.ConsoleOutput.Text);
				await host.MainForm.RunCommand("test missing");
				Application.DoEvents();
				Assert.DoesNotContain("a+b", host.MainForm.ConsoleOutput.Lines[host.MainForm.ConsoleOutput.Lines.Length - 2]);
			}
		}

		[Fact]
		public void AMistakeThrownInADialogsClickIsReportedAndTheDialogAndTheMainWindowStay() {
			using (var host = TestHost.Create(true)) {
				Ui.Show<StandInHost.SourcesDialog, bool>(() => { host.MainForm.ShowSources(); return true; }, list => {
					list.Providers.Items.Cast<ListViewItem>().Single(i => i.Tag is TSI::ReceiverInputProvider).Selected = true;
					Ui.Show<TSI::OptionsForm, bool>(() => { ((Button)list.Controls.Find("Add", true).Single()).PerformClick(); return true; }, dlg => {
						Ui.Get<ComboBox>(dlg, "comboBoxPort").Text = "";
						bool reported = false;
						// OK with the port box empty: the click handler throws (S-1339911272); the error box is closed
						Ui.Show<Form, bool>(() => { User.Click(Ui.Get<Button>(dlg, "buttonOk")); return Alarms.Until(() => reported); },
							box => { reported = true; box.Close(); }, f => f.Text == "Fehler");
						Assert.True(dlg.Visible);
						Assert.True(host.MainForm.Visible);
						Assert.Contains(host.MainForm.LogOutput.Lines, l => l.Contains("[Error] Host ThreadException") && l.Contains("S-1339911272"));
						dlg.Close();
					});
					list.Close();
				});
				Assert.True(host.MainForm.Visible);
			}
		}

		[Fact]
		public void MonitoredSourceStartsAndStopsThroughTheManager() {
			using (var host = TestHost.Create(false)) {
				var source = new MonitoredSource(4711, "source", "group");
				source.OnStartRequested += (s, e) => source.SourceState = SourceState.Running;
				source.OnStopRequested += (s, e) => source.SourceState = SourceState.Stopped;
				IMonitoredSourceCollection sources = MonitoredSourcesManager.GetInstance().Sources;
				sources.Add(source);
				Assert.True(sources.TryGetValue(4711, out IMonitoredSource found));
				found.SourceStart();
				Assert.Equal(MonitoredSourcesState.Running, sources.GetItemsState());
				found.SourceStop();
				Assert.Equal(SourceState.Stopped, found.SourceState);
				sources.Remove(source);
			}
		}
	}
}
