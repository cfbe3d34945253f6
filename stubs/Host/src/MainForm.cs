// Stand-in for the host program (the original is missing): the MDI main window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using BosMon.Console;
using BosMon.Data.Serialization;

namespace StandInHost {
	/// <summary>
	/// Main menu, status strip, MDI area and a console (output box, command line below it).
	/// A command line reads "group name arg1 arg2 ...".
	/// </summary>
	public class MainForm : Form {
		private readonly HostApplication m_host;
		public readonly MenuStrip MenuBar = new MenuStrip();
		public readonly StatusStrip Status = new StatusStrip();
		/// <summary>Stands between the status items of type 1 and the others and pushes those to the strip's right end (Mono's
		/// strip ignores <see cref="ToolStripItemAlignment.Right"/>).</summary>
		public readonly ToolStripStatusLabel StatusSpring = new ToolStripStatusLabel { Spring = true };
		public readonly TextBox ConsoleOutput = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
		public readonly TextBox ConsoleInput = new TextBox { Dock = DockStyle.Bottom };
		/// <summary>The lines of the core log (<see cref="HostLog"/>).</summary>
		public readonly TextBox LogOutput = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Bottom, Height = 120 };
		private readonly ToolStripMenuItem m_windowMenu = new ToolStripMenuItem("Window");
		/// <summary>The file menu's text: the MDI windows' own file menus (010's) merge into the menu of this text.</summary>
		public const string FileMenu = "Datei";
		/// <summary>The active MDI window's own top items whose items stand in the Window menu (<see cref="MergeWindowMenu"/>), with those items.</summary>
		private readonly List<Tuple<ToolStripMenuItem, ToolStripItem[]>> m_windowItems = new List<Tuple<ToolStripMenuItem, ToolStripItem[]>>();

		public MainForm(HostApplication host) {
			m_host = host;
			Text = "Host";
			IsMdiContainer = true;
			// each MDI window's items join the Window menu as it is activated (Mono raises MdiChildActivate on some activations
			// only: not from the window list, not when the active window closes); after the click that did it (a Window menu
			// item that closes its window is still handling its click)
			Controls.OfType<MdiClient>().Single().ControlAdded += (s, e) => {
				Action merge = () => {
					if (IsHandleCreated) {
						BeginInvoke(new Action(() => MergeWindowMenu(ActiveMdiChild)));
					}
				};
				((Form)e.Control).Activated += (s2, e2) => merge();
				((Form)e.Control).FormClosed += (s2, e2) => merge();
			};
			Size = new Size(1024, 768);
			ToolStripMenuItem file = new ToolStripMenuItem(FileMenu);
			file.DropDownItems.Add("Preferences...", null, (s, e) => ShowPreferences());
			file.DropDownItems.Add("Databases...", null, (s, e) => m_host.ShowEditDatabasesDialog());
			file.DropDownItems.Add("Sources...", null, (s, e) => ShowSources());
			file.DropDownItems.Add("Exit", null, (s, e) => Close());
			MenuBar.Items.Add(file);
			MenuBar.Items.Add(m_windowMenu);
			MenuBar.MdiWindowListItem = m_windowMenu;
			MainMenuStrip = MenuBar;

			Panel console = new Panel { Dock = DockStyle.Bottom, Height = 160 };
			console.Controls.Add(ConsoleOutput);
			console.Controls.Add(ConsoleInput);
			ConsoleInput.KeyDown += (s, e) => {
				if (e.KeyCode == Keys.Enter) {
					e.SuppressKeyPress = true;
					string line = ConsoleInput.Text;
					ConsoleInput.Clear();
					RunCommand(line);
				}
			};
			Status.Items.Add(StatusSpring);
			Controls.Add(LogOutput);
			Controls.Add(console);
			Controls.Add(Status);
			Controls.Add(MenuBar);
		}

		/// <summary>Runs a typed command through the console manager and shows its result.</summary>
		public async Task RunCommand(string line) {
			string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 2) {
				return;
			}
			WriteLine("> " + line);
			try {
				ConsoleResult result = await m_host.GetConsoleHandler().ExecuteMethodAsync(parts[0], parts[1], parts.Skip(2).ToArray(), CancellationToken.None);
				WriteLine(ResultText(result));
			} catch (Exception ex) {
				WriteLine(ex.Message);
			}
		}

		public static string ResultText(ConsoleResult result) {
			if (result == null) {
				return string.Empty;
			}
			return new BosMonJsonSerializationWriter().Serialize(result);
		}

		/// <summary>Appends a line to the console output (from any thread).</summary>
		public void WriteLine(string text) { Append(ConsoleOutput, text); }

		/// <summary>Appends a line to the log box (from any thread).</summary>
		public void WriteLog(string text) { Append(LogOutput, text); }

		private void Append(TextBox box, string text) {
			if (IsDisposed) {
				return;
			}
			if (InvokeRequired) {
				BeginInvoke(new Action<TextBox, string>(Append), box, text);
				return;
			}
			box.AppendText(text + Environment.NewLine);
		}

		/// <summary>The telegram source list (<see cref="SourcesDialog"/>).</summary>
		public void ShowSources() {
			using (Form dlg = new SourcesDialog(m_host)) {
				dlg.ShowDialog(this);
			}
		}

		/// <summary>Adds the item to the top-level menu of that name (made when missing).</summary>
		public void AddMenuItem(string menuName, ToolStripMenuItem item) {
			ToolStripMenuItem top = MenuBar.Items.OfType<ToolStripMenuItem>().FirstOrDefault(m => m.Text == menuName);
			if (top == null) {
				top = new ToolStripMenuItem(menuName);
				MenuBar.Items.Insert(MenuBar.Items.IndexOf(m_windowMenu), top);
			}
			top.DropDownItems.Add(item);
		}

		public void RemoveMenuItem(ToolStripItem item) {
			ToolStripItem owner = item.OwnerItem;
			if (item.Owner != null) {
				item.Owner.Items.Remove(item);
			}
			ToolStripMenuItem top = owner as ToolStripMenuItem;
			if (top != null && top.Owner == MenuBar && !top.HasDropDownItems && top != m_windowMenu && top.Text != FileMenu) {
				MenuBar.Items.Remove(top);
			}
		}

		/// <summary>One dialog: the registered config pages in a tree (by path), the selected page beside it; each page loads its
		/// settings as it opens, OK saves the pages.</summary>
		public void ShowPreferences() {
			using (Form dlg = new Form { Text = "Preferences", Size = new Size(900, 600), StartPosition = FormStartPosition.CenterParent }) {
				TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 250, HideSelection = false };
				Panel page = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
				foreach (Tuple<string, string, UserControl> p in m_host.ConfigPages) {
					TreeNodeCollection nodes = tree.Nodes;
					foreach (string part in (p.Item1 ?? string.Empty).Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries)) {
						TreeNode n = nodes.Cast<TreeNode>().FirstOrDefault(x => x.Text == part && x.Tag == null) ?? nodes.Add(part);
						nodes = n.Nodes;
					}
					nodes.Add(new TreeNode(p.Item2) { Tag = p.Item3 });
					(p.Item3 as BosMon.Gui.IPreferencesUserControl)?.LoadSettings();
				}
				tree.AfterSelect += (s, e) => {
					page.Controls.Clear();
					UserControl c = e.Node.Tag as UserControl;
					if (c != null) {
						c.Dock = DockStyle.Fill;
						page.Controls.Add(c);
					}
				};
				Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
				// the pages save in turn; one that answers invalid keeps the dialog open on it
				ok.Click += (s, e) => {
					TreeNode invalid = Nodes(tree.Nodes).FirstOrDefault(n => n.Tag is BosMon.Gui.IPreferencesUserControl && !((BosMon.Gui.IPreferencesUserControl)n.Tag).SaveSettings());
					tree.SelectedNode = invalid ?? tree.SelectedNode;
					dlg.DialogResult = invalid == null ? DialogResult.OK : DialogResult.None;
				};
				dlg.Controls.Add(page);
				dlg.Controls.Add(tree);
				dlg.Controls.Add(ok);
				dlg.AcceptButton = ok;
				tree.ExpandAll();
				dlg.ShowDialog(this);
				page.Controls.Clear();
			}
		}

		private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) {
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
		}

		/// <summary>
		/// Does the part of the MDI menu merge that Mono lacks: Mono merges a window's <see cref="MergeAction.MatchOnly"/> top
		/// item only into the main-menu item of its text; WinForms falls back to the main-menu item at its MergeIndex. The
		/// windows' own such items (MergeIndex 3) are Window menus, so their items stand in the Window menu while the window
		/// is active, and go back to it when another window becomes active or it closes.
		/// </summary>
		private void MergeWindowMenu(Form child) {
			// Mono's item collections don't take an added item out of its former one
			foreach (Tuple<ToolStripMenuItem, ToolStripItem[]> moved in m_windowItems) {
				foreach (ToolStripItem item in moved.Item2) {
					m_windowMenu.DropDownItems.Remove(item);
					moved.Item1.DropDownItems.Add(item);
				}
			}
			m_windowItems.Clear();
			MenuStrip menu = child?.Controls.OfType<MenuStrip>().FirstOrDefault();
			int at = 0;
			foreach (ToolStripMenuItem top in menu?.Items.OfType<ToolStripMenuItem>().ToArray() ?? new ToolStripMenuItem[0]) {
				if (top.MergeAction == MergeAction.MatchOnly && !MenuBar.Items.Cast<ToolStripItem>().Any(m => m.Text == top.Text)) {
					ToolStripItem[] items = top.DropDownItems.Cast<ToolStripItem>().ToArray();
					m_windowItems.Add(Tuple.Create(top, items));
					foreach (ToolStripItem item in items) {
						top.DropDownItems.Remove(item);
						m_windowMenu.DropDownItems.Insert(at++, item);
					}
				}
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e) {
			base.OnFormClosing(e);
			if (!e.Cancel) {
				m_host.Stop();
			}
		}
	}
}
