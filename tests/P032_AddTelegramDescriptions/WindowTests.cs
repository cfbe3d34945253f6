using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using AddTelegramDescriptions;
using AddTelegramDescriptions.Gui;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using Xunit;
using Tests.P036_PelneNor;

namespace Tests.P032_AddTelegramDescriptions {
	/// <summary>The descriptions window, opened from the host's Tools menu under Xvfb.</summary>
	public class WindowTests {
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		static object Call(object o, string name, params object[] args) {
			try {
				return o.GetType().GetMethod(name, Private).Invoke(o, args);
			} catch (TargetInvocationException ex) {
				throw ex.InnerException;
			}
		}

		/// <summary>Runs the action once on the first shown form that matches (a UI timer, so it also runs inside a modal loop).</summary>
		internal static void WhenShown(Func<Form, bool> match, Action<Form> action) {
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) => {
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
				if (form == null)
					return;
				timer.Dispose();
				action(form);
			};
			timer.Start();
		}

		/// <summary>Opens the window with the Tools-menu item and runs the test on it; the window is closed after.</summary>
		static void WithWindow(StandInHost.HostApplication host, Action<DescriptionsForm> test) {
			ToolStripMenuItem item = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
				.Single(i => i.Text == "S401568892"); // the item's hidden caption
			Exception error = null;
			WhenShown(f => f is DescriptionsForm, f => {
				try {
					test((DescriptionsForm)f);
				} catch (Exception ex) {
					error = ex;
				} finally {
					f.Close();
				}
			});
			item.PerformClick();
			if (error != null)
				throw new Exception("in the window", error);
		}

		/// <summary>Fills the open edit dialog (address, location, short, long) and presses OK.</summary>
		static void AnswerEditDialog(string address, string shortText) {
			WhenShown(f => f is EditDescriptionGenericDlg<ZveiDescription>, dlg => {
				TextBox[] boxes = Boxes(dlg).ToArray();
				if (address != null)
					boxes[0].Text = address;
				boxes[2].Text = shortText;
				dlg.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
			});
		}

		static System.Collections.Generic.IEnumerable<TextBox> Boxes(Control c) {
			foreach (Control child in c.Controls) {
				if (child is TextBox box)
					yield return box;
				foreach (TextBox inner in Boxes(child))
					yield return inner;
			}
		}

		static ListView ShowZveiTab(DescriptionsForm form) {
			Ui.Get<ListView>(form, "LstContainerObjects").Items[9].Selected = true;
			return Ui.Get<ListView>(form, "ZveiListView");
		}

		static string[] Shorts(ListView list) { return list.Items.Cast<ListViewItem>().Select(i => ((IDescription)i.Tag).ShortDescription).ToArray(); }

		/// <summary>On the ZVEI tab a description is added and edited through the edit dialog, found by the search, and deleted.</summary>
		[Fact(Skip = Blocked.HiddenTexts)]
		public void ZveiTabAddsEditsSearchesAndDeletes() {
			using (var host = TestHost.Create(true)) {
				WithWindow(host, form => {
					ListView list = ShowZveiTab(form);
					AnswerEditDialog("24680", "Wache");
					Call(form, "BTN_ADD_Click", null, EventArgs.Empty);
					Assert.Equal(new[] { "Wache" }, Shorts(list));

					list.Items[0].Selected = true;
					AnswerEditDialog(null, "Wache Nord");
					Call(form, "BTN_EDIT_Click", null, EventArgs.Empty);
					Assert.Equal(new[] { "Wache Nord" }, Shorts(list));

					TextBox search = Ui.Get<TextBox>(form, "SearchBox");
					search.Text = "Süd";
					Assert.Empty(list.Items);
					search.Text = "Nord";
					Assert.Single(list.Items);

					list.Items[0].Selected = true;
					WhenShown(f => !(f is DescriptionsForm) && f.Modal, box => box.DialogResult = DialogResult.Yes);
					Call(form, "BTN_DELETE_Click", null, EventArgs.Empty);
					search.Text = "";
					Assert.Empty(list.Items);
				});
			}
		}

		/// <summary>A ZVEI CSV imported into the window describes the next telegram, and its export equals the file.</summary>
		[Fact(Skip = Blocked.HiddenTexts)]
		public void ZveiCsvImportDescribesTelegramsAndExportsTheSameLines() {
			string input = Path.Combine(TestHost.AppData, "zvei-in.csv"), output = Path.Combine(TestHost.AppData, "zvei-out.csv");
			Directory.CreateDirectory(TestHost.AppData);
			string[] lines = { "\"13579\",\"Nord\",\"RTW\",\"Rettungswagen\"", "\"97531\",\"Süd\",\"HLF\",\"\"\"\"" };
			File.WriteAllLines(input, lines, Encoding.UTF8);
			using (var host = TestHost.Create(true)) {
				WithWindow(host, form => {
					ListView list = ShowZveiTab(form);
					var file = DescriptionCollection<IDescriptionWithLocation>.FromLocatedDescriptions(null);
					file.ReadFile(input);
					Call(form, "HandleZveiImport", file.GetRecords().Cast<LocatedRecord>());
					Assert.Equal(new[] { "HLF", "RTW" }, Shorts(list).OrderBy(s => s));

					var store = Ui.Get<AddTelegramDescriptionsController>(form, "mParent").GetZveiProvider();
					DescriptionCollection<IDescriptionWithLocation>.FromLocatedDescriptions(store.ToArray()).WriteFile(output, Encoding.UTF8);
				});
				Assert.Equal(lines.OrderBy(l => l), File.ReadAllLines(output, Encoding.UTF8).OrderBy(l => l));

				var telegram = new ZveiTelegram(0, "13579", 0, 0, null);
				host.GetEventProcessor<ITelegramEventProcessor>(null).NewEvent(host, new TelegramEventArgs(telegram));
				Assert.Equal("RTW", ((IDescription)telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex]).ShortDescription);
			}
		}

		/// <summary>Rule: a CSV line with an invalid address is reported after the import and not taken; the good lines are.</summary>
		[Fact(Skip = Blocked.HiddenTexts)]
		public void BadCsvLineIsReportedNotTaken() {
			string input = Path.Combine(TestHost.AppData, "zvei-bad.csv");
			Directory.CreateDirectory(TestHost.AppData);
			File.WriteAllLines(input, new[] { "\"11223\",\"\",\"A\",\"\"", "\"12x\",\"\",\"B\",\"\"" }, Encoding.UTF8);
			using (var host = TestHost.Create(true)) {
				WithWindow(host, form => {
					ListView list = ShowZveiTab(form);
					var file = DescriptionCollection<IDescriptionWithLocation>.FromLocatedDescriptions(null);
					file.ReadFile(input);
					Assert.Throws<BosMon.Exceptions.BosMonArgumentException>(() => Call(form, "HandleZveiImport", file.GetRecords().Cast<LocatedRecord>()));
					Assert.Contains("A", Shorts(list));
					Assert.DoesNotContain("B", Shorts(list));
				});
			}
		}
	}
}
