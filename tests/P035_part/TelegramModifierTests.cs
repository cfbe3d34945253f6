using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using TelegramFilter.Filter;
using TelegramFilter.Gui;
using Xunit;

namespace Tests.P035_part {
	public class TelegramModifierTests {
		/// <summary>Opens the Tools menu's modifier editor and runs each step on the dialog that is on top, in turn; a step returns false to wait.</summary>
		internal static void WithEditor(StandInHost.HostApplication host, params Func<Form, bool>[] steps) {
			ToolStripMenuItem tools = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "ToolsMenu");
			ToolStripItem item = tools.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "S-1281527018");
			int step = 0;
			List<string> unexpected = new List<string>();
			DateTime end = DateTime.Now.AddSeconds(30);
			Timer timer = new Timer { Interval = 50 };
			bool busy = false;
			timer.Tick += (s, e) => {
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f != host.MainForm);
				if (busy) {
					// a step opened a dialog it did not expect (an error box): note it, close it
					if (top != null) {
						unexpected.Add(top.Text + ": " + string.Join(" ", All(top).Select(c => c.Text)));
						top.Close();
					}
				} else if (DateTime.Now > end) {
					top?.Close();
				} else if (top != null && step < steps.Length) {
					busy = true;
					try {
						if (steps[step](top))
							step++;
					} finally {
						busy = false;
					}
				}
			};
			timer.Start();
			System.Threading.ThreadExceptionEventHandler onError = (s, e) => unexpected.Add(e.Exception.ToString());
			Application.ThreadException += onError;
			try {
				item.PerformClick();
			} finally {
				timer.Stop();
				Application.ThreadException -= onError;
			}
			Assert.Empty(unexpected);
			Assert.Equal(steps.Length, step);
		}

		internal static T Find<T>(Form form, string name) where T : Control {
			return (T)form.Controls.Find(name, true).Single();
		}

		internal static void Click(Form form, string button) {
			Find<ToolStrip>(form, "toolStrip1").Items[button].PerformClick();
		}

		private static ListBox List(Form form) {
			return Find<ListBox>(form, "lModifiers");
		}

		private static bool IsEditor(Form f) {
			return f.GetType().Name == "FilterEditorForm";
		}

		/// <summary>Removes every modifier the shared settings hold from earlier tests.</summary>
		private static Func<Form, bool> RemoveAll() {
			return f => {
				if (!IsEditor(f))
					return false;
				while (List(f).Items.Count > 0) {
					List(f).SelectedIndex = 0;
					Click(f, "bRemove");
				}
				return true;
			};
		}

		/// <summary>Adds a modifier and fills its controls as the user would.</summary>
		internal static void Add(Form f, bool fromFile, string from, string to, string file, bool regex, bool matchCase, bool stopOnFirst = true) {
			Click(f, "bAdd");
			Find<RadioButton>(f, "rRewrite").Checked = !fromFile;
			Find<RadioButton>(f, "rExecute").Checked = fromFile;
			Find<TextBox>(f, "tName").Text = from;
			Find<TextBox>(f, "tStdIn").Text = to;
			Find<TextBox>(f, "tExecutable").Text = file;
			Find<CheckBox>(f, "cbUseRegex").Checked = regex;
			Find<CheckBox>(f, "cbLongDateTime").Checked = matchCase;
			Find<CheckBox>(f, "cbDisableModifications").Checked = stopOnFirst;
		}

		private static string Csv(string text) {
			string csv = Path.Combine(Directory.CreateDirectory(TestHost.AppData).FullName, "rules-" + Guid.NewGuid().ToString("N") + ".csv");
			File.WriteAllText(csv, text, Encoding.UTF8);
			return csv;
		}

		private static string[] Listed(Form f) {
			return List(f).Items.Cast<object>().Select(o => o.ToString()).ToArray();
		}

		private static string Send(StandInHost.HostApplication host, ITelegram telegram) {
			host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor").NewEvent(host, new TelegramEventArgs(telegram));
			return telegram is PocsagTelegram p ? p.Message : ((FmsTelegram)telegram).Message;
		}

		private static PocsagTelegram Pocsag(string ric, string text) {
			return new PocsagTelegram(DateTime.Now.Ticks, ric, text, "a", 0, 1, null);
		}

		[Fact(Skip = "blocked: 032's controller cannot start (its FMS direction addresses are hidden texts), so filter lists throw on every telegram")]
		public void PassingPocsagAndFmsTextTelegramsArriveRewritten() {
			string csv = Path.Combine(TestHost.AppData, "rules-" + Guid.NewGuid().ToString("N") + ".csv");
			Directory.CreateDirectory(TestHost.AppData);
			File.WriteAllText(csv, "Fire,FIRE\n\"b(\\d+)\",\"building $1\"\nodd,record,three\n", Encoding.UTF8);
			using (var host = TestHost.Create(true)) {
				WithEditor(host, RemoveAll(), f => {
					// 1: regex rules from the CSV file, case sensitive, only for POCSAG RICs starting 77
					Add(f, true, "", "", csv, true, true);
					Find<EditFilterListControl>(f, "eflModifierFilter").FilterList.Add(new PocsagFilterItem(true, "^77", null, null, null));
					// 2: one plain pair, any case, every telegram
					Add(f, false, "A.B", "X", "", false, false);
					Click(f, "bClose");
					return true;
				});
				// the first rule that changes the text ends the rules of a modifier
				Assert.Equal("FIRE at b12", Send(host, Pocsag("7712345", "Fire at b12")));
				Assert.Equal("fire at building 12", Send(host, Pocsag("7712345", "fire at b12")));
				// the filter list keeps other RICs from modifier 1; modifier 2's plain pair matches a.b literally, any case
				Assert.Equal("Fire at b12", Send(host, Pocsag("1234567", "Fire at b12")));
				Assert.Equal("X and axb", Send(host, Pocsag("1234567", "a.b and axb")));
				Assert.Equal("X b12", Send(host, new FmsTelegram(DateTime.Now.Ticks, "12345678", 3, 0, 2, 1, "a.B b12")));
				// FMS without the text flag stays as it is
				Assert.Equal("a.b", Send(host, new FmsTelegram(DateTime.Now.Ticks, "12345678", 3, 0, 0, 1, "a.b")));
			}
		}

		[Fact]
		public void WithoutFilterListPocsagAndFmsTextTelegramsArriveRewrittenByCsvRules() {
			string regex = Csv("Fire,FIRE\n\"b(\\d+)\",\"building $1\"\nodd,record,three\n");
			string plain = Csv("a.b,X\nand,&\n");
			using (var host = TestHost.Create(true)) {
				WithEditor(host, f => {
					// 1: regex rules, case sensitive, stop at the first rule that changes the text
					Add(f, true, "", "", regex, true, true);
					// 2: plain rules, any case, every rule
					Add(f, true, "", "", plain, false, false, stopOnFirst: false);
					Click(f, "bClose");
					return true;
				});
				Assert.Equal("FIRE at b12", Send(host, Pocsag("1234567", "Fire at b12")));
				Assert.Equal("fire at building 12", Send(host, Pocsag("1234567", "fire at b12")));
				Assert.Equal("X & axb", Send(host, Pocsag("1234567", "A.b and axb")));
				// a record of three fields is no rule
				Assert.Equal("odd", Send(host, Pocsag("1234567", "odd")));
				Assert.Equal("X building 7", Send(host, new FmsTelegram(DateTime.Now.Ticks, "12345678", 3, 0, 2, 1, "a.B b7")));
				// FMS without the text flag stays as it is
				Assert.Equal("a.b", Send(host, new FmsTelegram(DateTime.Now.Ticks, "12345678", 3, 0, 0, 1, "a.b")));
			}
		}

		[Fact]
		public void AtStartABadRegexOrMissingRulesFileIsReportedAndTheRulesBeforeItStay() {
			string first = Csv("one,1\ntwo,2\n"), second = Csv("three,3\n");
			using (var host = TestHost.Create(true)) {
				WithEditor(host, f => {
					Add(f, true, "", "", first, true, false, stopOnFirst: false);
					Add(f, true, "", "", second, true, false);
					Click(f, "bClose");
					return true;
				});
				Assert.Equal("1 2 3", Send(host, Pocsag("1234567", "one two three")));
			}
			File.WriteAllText(first, "one,1\n\"(\",x\ntwo,2\n");
			File.Delete(second);
			using (var host = TestHost.Create(true, keepSettings: true)) {
				Assert.Equal("1 two three", Send(host, Pocsag("1234567", "one two three")));
				Assert.Contains("Syntax error regex: 2", host.MainForm.ConsoleOutput.Text);
				Assert.Contains(second + " not found", host.MainForm.ConsoleOutput.Text);
			}
		}

		[Fact]
		public void EditedModifiersAreKeptAcrossRestartsAndExportedSetReimportsEqual() {
			string xml = Path.Combine(TestHost.AppData, "export-" + Guid.NewGuid().ToString("N") + ".xml");
			string[] expected = { "two -> 2", "one -> uno", "three -> 3" };
			using (var host = TestHost.Create(true)) {
				WithEditor(host, RemoveAll(), f => {
					Add(f, false, "one", "1", "", false, false);
					Add(f, false, "two", "2", "", false, false);
					Add(f, false, "gone", "x", "", false, false);
					Click(f, "bRemove");
					Add(f, false, "three", "3", "", false, false);
					List(f).SelectedIndex = 1;
					Click(f, "bMoveUp");
					List(f).SelectedIndex = 1;
					Find<TextBox>(f, "tStdIn").Text = "uno";
					Click(f, "bClose");
					return true;
				});
				Assert.Equal("uno", Send(host, Pocsag("1234567", "one")));
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				List<string[]> seen = new List<string[]>();
				WithEditor(host,
					f => { seen.Add(Listed(f)); List(f).SelectedIndex = 0; ExportFrom(f); return true; },
					f => CheckAll(f),
					f => FileDialog(f, xml),
					f => f.GetType().Name.Contains("MessageBox") && Close(f),
					f => { if (!IsEditor(f)) return false; RemoveAll()(f); ImportFrom(f); return true; },
					f => FileDialog(f, xml),
					f => CheckAll(f),
					f => { if (!IsEditor(f)) return false; seen.Add(Listed(f)); Click(f, "bClose"); return true; });
				Assert.Equal(expected, seen[0]);
				Assert.Equal(expected, seen[1]);
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				string[] listed = null;
				WithEditor(host, f => { listed = Listed(f); Click(f, "bClose"); return true; });
				Assert.Equal(expected, listed);
				Assert.Equal("2 uno 3", Send(host, Pocsag("1234567", "two one three")));
			}
		}

		/// <summary>A plain-text pattern with a regex special character is a literal, not a syntax error.</summary>
		[Fact]
		public void APlainTextPatternWithAnUnmatchedParenthesisIsReplacedLiterally() {
			using (var host = TestHost.Create(true)) {
				WithEditor(host, RemoveAll(), f => {
					Add(f, false, "(b", "x", "", false, false);
					// the user tries the rule in the preview box, which takes the edits in
					f.BeginInvoke((Action)(() => Find<TextBox>(f, "txtStdInInput").Text = "a(B"));
					return true;
				}, f => {
					if (!IsEditor(f))
						return Close(f) && false;
					Click(f, "bClose");
					return true;
				});
				Assert.Equal("ax", Send(host, Pocsag("1234567", "a(B")));
			}
		}

		/// <summary>A modifier stored as disabled stays disabled after a restart.</summary>
		[Fact]
		public void ADisabledModifierStaysDisabledAfterARestart() {
			using (var host = TestHost.Create(true)) {
				WithEditor(host, RemoveAll(), f => {
					Add(f, false, "one", "1", "", false, false);
					object modifier = List(f).SelectedItem;
					modifier.GetType().GetMethod("SetEnabled").Invoke(modifier, new object[] { false });
					Click(f, "bClose");
					return true;
				});
				Assert.Equal("one", Send(host, Pocsag("1234567", "one")));
			}
			using (var host = TestHost.Create(true, keepSettings: true))
				Assert.Equal("one", Send(host, Pocsag("1234567", "one")));
		}

		private static bool Close(Form f) {
			f.Close();
			return true;
		}

		/// <summary>What the Import/Export button's menu items run (the menu itself is a pop-up the test cannot reach).</summary>
		private static void ExportFrom(Form f) {
			f.BeginInvoke((Action)(() => { try { f.GetType().GetMethod("Export", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(f, null); } catch (Exception ex) { System.Console.WriteLine(ex); } }));
		}

		private static void ImportFrom(Form f) {
			f.BeginInvoke((Action)(() => { try { f.GetType().GetMethod("Import", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(f, null); } catch (Exception ex) { System.Console.WriteLine(ex); } }));
		}

		private static bool CheckAll(Form f) {
			if (f.GetType().Name != "CheckedItemsDialog")
				return false;
			CheckedListBox list = f.Controls.OfType<CheckedListBox>().Single();
			for (int i = 0; i < list.Items.Count; i++)
				list.SetItemChecked(i, true);
			f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
			return true;
		}

		/// <summary>Types the path into the file dialog and presses its Open/Save button.</summary>
		private static bool FileDialog(Form f, string path) {
			ComboBox name = All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox));
			Button ok = All(f).OfType<Button>().FirstOrDefault(b => b.Text.Contains("Open") || b.Text.Contains("Save"));
			if (name == null || ok == null)
				return false;
			name.Text = path;
			ok.PerformClick();
			return true;
		}

		private static IEnumerable<Control> All(Control c) {
			return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
		}
	}
}
