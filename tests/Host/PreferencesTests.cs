using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HttpServer;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.Host {
	public class PreferencesTests {
		internal static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) {
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
		}

		/// <summary>Opens File > Preferences on 003's web-server page; <paramref name="act"/> works on the dialog, its tree and the page.</summary>
		private static void OnHttpPage(StandInHost.HostApplication host, Action<Form, TreeView, UserControl> act) {
			Ui.Show<Form, bool>(() => { host.MainForm.ShowPreferences(); return true; }, d => {
				TreeView tree = d.Controls.OfType<TreeView>().Single();
				UserControl page = host.ConfigPages.Select(p => p.Item3).Single(p => p.GetType().FullName == "PreferencesPanel" && p.GetType().Assembly.GetName().Name == "HttpServer"); // 003's (010 has one of that name too)
				tree.SelectedNode = Nodes(tree.Nodes).Single(n => n.Tag == page);
				act(d, tree, page);
			}, f => f.Text == "Preferences");
		}

		[Fact]
		public void PageShowsItsSavedValuesAfterARestartAndOkWithoutAChangeKeepsThem() {
			using (var host = TestHost.Create(true)) {
				OnHttpPage(host, (d, tree, page) => {
					Ui.Get<RadioButton>(page, "rbBmConnectManual").Checked = true;
					((Button)d.AcceptButton).PerformClick();
				});
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				bool shown = false;
				OnHttpPage(host, (d, tree, page) => {
					shown = Ui.Get<RadioButton>(page, "rbBmConnectManual").Checked;
					((Button)d.AcceptButton).PerformClick();
				});
				Assert.True(shown);
				ServerConfiguration settings = HttpServerPlugin.GetInstance().Controller.GetSettings();
				Assert.False(settings.GetServerEnabled());
				Assert.Equal(ServerConfiguration.DatabaseMode.Internal, settings.GetLogLevel());
			}
		}

		[Fact]
		public void PageThatAnswersInvalidKeepsTheDialogOpenOnIt() {
			using (var host = TestHost.Create(true)) {
				bool stayed = false;
				OnHttpPage(host, (d, tree, page) => {
					Ui.Get<BosMon.Gui.BosMonSectionCheckBox>(page, "sectionHttp").Checked = true;
					Ui.Get<TextBox>(page, "txtHttpPort").Text = "no port";
					tree.SelectedNode = Nodes(tree.Nodes).First(n => n.Tag != null && n.Tag != page);
					// the page shows its message and answers invalid
					Ui.Show<Form, bool>(() => { ((Button)d.AcceptButton).PerformClick(); return true; }, box => box.Close(), f => f != d && f != host.MainForm);
					stayed = d.Visible && tree.SelectedNode.Tag == page;
					// without the HTTP section the port is not read (a changed port would restart the servers, which fail here)
					Ui.Get<BosMon.Gui.BosMonSectionCheckBox>(page, "sectionHttp").Checked = false;
					((Button)d.AcceptButton).PerformClick();
				});
				Assert.True(stayed);
			}
		}

		[Fact]
		public void PluginThatFailedToInitializeIsNeitherStartedNorStopped() {
			using (var host = TestHost.Create(true)) {
				host.Stop();
				Application.DoEvents();
				string[] lines = host.MainForm.ConsoleOutput.Lines.Where(l => l.Contains("] AddTelegramDescriptions: ")).ToArray();
				// the initialization's error is shown once, and nothing after it
				Assert.Single(lines);
			}
		}
	}
}
