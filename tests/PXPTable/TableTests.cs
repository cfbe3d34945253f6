using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Models;
using XPTable.Sorting;
using Xunit;
using Ui = Tests.P036_PelneNor.Ui;
using User = Tests.Host.User;

namespace Tests.PXPTable {
	public class TableTests {
		/// <summary>The status table as 031's preferences page builds it: kind, description, colour; edited by a single click.</summary>
		private static Table StatusTable(Form form) {
			var table = new Table {
				GridColor = Color.Black, EditStartAction = EditStartAction.SingleClick, FullRowSelect = true, GridLines = GridLines.Both,
				HideSelection = false, HeaderStyle = ColumnHeaderStyle.Nonclickable, NoItemsText = string.Empty, Size = new Size(606, 188),
				ColumnModel = new ColumnModel(), TableModel = new TableModel(), BorderColor = Color.Black,
			};
			table.ColumnModel.Columns.AddRange(new Column[] {
				new TextColumn { Text = "Status", Width = 150, IsTextTrimmed = false },
				new TextColumn { Text = "Beschreibung", Width = 300, IsTextTrimmed = false },
				new ColorColumn { Text = "Farbe", Width = 100, Sortable = false },
			});
			var statusEditor = new ComboBoxCellEditor();
			statusEditor.Items.AddRange(new object[] { "Unbekannt", "Verfügbar", "Zeit wird nachgereicht", "Nicht verfügbar", "Ignorieren" });
			table.ColumnModel.Columns[0].Editor = statusEditor;
			table.ColumnModel.Columns[2].Editor = new ColorCellEditor();
			foreach (var (kind, text, color) in new[] { ("Verfügbar", "Komme", Color.Green), ("Nicht verfügbar", "Absage", Color.Red), ("Unbekannt", "", Color.Gray) })
				table.TableModel.Rows.Add(new Row(new Cell(kind), new Cell(text), new Cell(color)));
			form.Controls.Add(table);
			form.Show();
			return table;
		}

		/// <summary>A left click at (x, y) in the table, as the control gets it: down, up, click.</summary>
		private static void Click(Table table, int x, int y) {
			var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
			foreach (string name in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
				typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(table, new object[] { e });
			Application.DoEvents();
		}

		private static void ClickCell(Table table, int row, int column) {
			Rectangle r = table.CellRect(row, column);
			Click(table, r.X + r.Width / 2, r.Y + r.Height / 2);
		}

		private static string[] Column(Table table, int column) => table.TableModel.Rows.Cast<Row>().Select(r => r.Cells[column].Text).ToArray();

		[Fact]
		public void TableShowsItsRowsThroughTheColumnsRenderers() {
			using (var form = new Form()) {
				var table = StatusTable(form);
				using (var bitmap = new Bitmap(table.Width, table.Height))
				using (var g = Graphics.FromImage(bitmap)) {
					g.Clear(table.BackColor);
					typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic)
						.Invoke(table, new object[] { new PaintEventArgs(g, table.ClientRectangle) });
					bool Inked(Rectangle r) => Enumerable.Range(r.Left + 2, r.Width - 6).Any(x => Enumerable.Range(r.Top + 2, r.Height - 4)
						.Any(y => bitmap.GetPixel(x, y).GetBrightness() < 0.5f));
					Assert.True(Inked(table.CellRect(0, 1)));        // "Komme"
					Assert.False(Inked(table.CellRect(2, 1)));       // empty description
					Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(table.CellRect(1, 2).X + 10, table.CellRect(1, 2).Y + 6).ToArgb());
				}
			}
		}

		[Fact]
		public void HeaderClickSortsByTheColumnAndAgainTheOtherWayButNotWhereNonclickable() {
			using (var form = new Form()) {
				var table = StatusTable(form);
				int headerY = table.HeaderHeight / 2;
				Click(table, 10, headerY);
				Assert.Equal(new[] { "Verfügbar", "Nicht verfügbar", "Unbekannt" }, Column(table, 0));
				table.HeaderStyle = ColumnHeaderStyle.Clickable;
				ClickCell(table, 1, 0);                          // the selection follows its row
				Click(table, 10, headerY);
				Assert.Equal(new[] { "Nicht verfügbar", "Unbekannt", "Verfügbar" }, Column(table, 0));
				Assert.Equal("Absage", table.SelectedRows.Single().Cells[1].Text);
				Click(table, 10, headerY);
				Assert.Equal(new[] { "Verfügbar", "Unbekannt", "Nicht verfügbar" }, Column(table, 0));
				Click(table, 460, headerY);                      // the colour column is not sortable
				Assert.Equal(new[] { "Verfügbar", "Unbekannt", "Nicht verfügbar" }, Column(table, 0));
			}
		}

		[Fact]
		public void SingleClickEditsTheCellsThroughTheirColumnsEditorsAndCancelKeepsTheOldValue() {
			using (var form = new Form()) {
				var table = StatusTable(form);
				CellEditEventArgs edited = null;
				table.AfterEdit += (s, e) => edited = e;
				ClickCell(table, 1, 1);
				var box = table.Controls.OfType<TextBox>().Single(t => t.Visible);
				Assert.Equal("Absage", box.Text);
				box.Text = "Komme später";
				table.StopEditing();
				Assert.Equal("Komme später", table.TableModel.Rows[1].Cells[1].Text);
				Assert.Equal(1, edited.Row);
				Assert.False(box.Visible);

				ClickCell(table, 0, 1);
				box.Text = "verworfen";
				table.CancelEditing();
				Assert.Equal("Komme", table.TableModel.Rows[0].Cells[1].Text);

				ClickCell(table, 1, 0);                              // the status kind: a choice of the editor's items
				var choice = table.Controls.OfType<ComboBox>().Single(c => c.Visible);
				Assert.Equal("Nicht verfügbar", choice.SelectedItem);
				choice.SelectedItem = "Zeit wird nachgereicht";
				table.StopEditing();
				Assert.Equal("Zeit wird nachgereicht", table.TableModel.Rows[1].Cells[0].Text);

				ClickCell(table, 1, 2);                              // the colour: the cell's Data
				choice = table.Controls.OfType<ComboBox>().Single(c => c.Visible);
				Assert.Equal(Color.Red, choice.SelectedItem);
				choice.SelectedItem = choice.Items.Cast<Color>().First(c => c.Name == "Blue");
				table.StopEditing();
				Assert.Equal(Color.Blue.ToArgb(), ((Color)table.TableModel.Rows[1].Cells[2].Data).ToArgb());

				table.TableModel.Rows[0].Cells[1].Enabled = false;   // as 031 disables the cells of unknown statuses
				ClickCell(table, 0, 1);
				Assert.False(table.IsEditing);
			}
		}

		[Fact]
		public void EverySortTypeOrdersTheRowsByTheColumnsComparer() {
			using (var form = new Form()) {
				var table = StatusTable(form);
				var colours = new[] { Color.Blue, Color.Red, Color.Yellow, Color.Green, Color.Orange, Color.Violet, Color.Cyan };
				table.TableModel.Rows.Clear();
				foreach (Color c in colours)
					table.TableModel.Rows.Add(new Row(new Cell(c.Name), new Cell(""), new Cell(c)));
				string[] byHue = colours.OrderBy(c => c.GetHue()).Select(c => c.Name).ToArray();
				foreach (SortType type in new[] { SortType.InsertionSort, SortType.MergeSort, SortType.HeapSort, SortType.ShellSort }) {
					table.SortType = type;
					table.Sort(2, SortOrder.Ascending);
					Assert.Equal(byHue, Column(table, 0));
					table.Sort(2, SortOrder.Descending);
					Assert.Equal(byHue.Reverse(), Column(table, 0));
				}
				table.TableModel.Rows.Clear();
				table.TableModel.Rows.Add(new Row(new Cell("x"), new Cell(""), new Cell(Color.Red)));
				table.SortType = SortType.HeapSort;
				table.Sort(2, SortOrder.Ascending);                 // one row: nothing to sort
				Assert.Equal(new[] { "x" }, Column(table, 0));
			}
		}

		[Fact]
		public void HeaderMenuFromTheEleventhColumnOpensTheColumnChooserThatHidesAndSizesAColumn() {
			using (var form = new Form()) {
				var table = new Table { ColumnModel = new ColumnModel(), TableModel = new TableModel(), Size = new Size(300, 100) };
				for (int i = 0; i < 11; i++) table.ColumnModel.Columns.Add(new TextColumn { Text = "Spalte " + i, Width = 80 });
				form.Controls.Add(table);
				form.Show();
				HeaderContextMenu menu = table.HeaderContextMenu; // as a right click on the header opens it
				typeof(HeaderContextMenu).GetField("columnModel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, table.ColumnModel);
				typeof(HeaderContextMenu).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { System.EventArgs.Empty });
				MenuItem chooser = menu.MenuItems.Cast<MenuItem>().Last();
				Assert.Equal(12, menu.MenuItems.Count); // ten columns, the separator, "Select Columns..."
				Tests.P036_PelneNor.Ui.Show<Form, bool>(() => { chooser.PerformClick(); return true; }, dlg => {
					Tests.P036_PelneNor.Ui.Click(dlg, "moveLeftButton");   // hides the selected first column
					Assert.True(Tests.P036_PelneNor.Ui.Get<Button>(dlg, "moveRightButton").Enabled);
					Tests.P036_PelneNor.Ui.Get<TextBox>(dlg, "columnWidthTextBox").Text = "50";
					Tests.P036_PelneNor.Ui.Click(dlg, "okButton");
				}, f => f.GetType().Name == "ColumnEditorDialog");
				Assert.Equal((false, 50), (table.ColumnModel.Columns[0].Visible, table.ColumnModel.Columns[0].Width));
				Assert.True(table.ColumnModel.Columns[1].Visible);
			}
		}

		[Fact]
		public void RowInsertedBetweenRowsGetsItsParentAndPositionAndCountsWhenExpanded() {
			var model = new TableModel();
			model.Rows.AddRange(new[] { new Row(), new Row() });
			Row row = new Row(), sub = new Row();
			row.SubRows.AddRange(new[] { new Row(), new Row() });
			row.SubRows.Insert(1, sub);
			model.Rows.Insert(1, row);
			row.IsCollapsed = false;                             // its three sub-rows show
			Assert.Equal((row, 2, 3), (sub.Parent, sub.ChildIndex, model.Rows.GetNestedCount()));
		}

		[Fact]
		public void CheckBoxCellTogglesOnAClickOnItsBoxOnly() {
			using (var form = new Form()) {
				// the status list of 031's profile dialog: one check-box column
				var table = new Table { ColumnModel = new ColumnModel(), TableModel = new TableModel(), Size = new Size(300, 100) };
				table.ColumnModel.Columns.Add(new CheckBoxColumn("Status", 200));
				table.TableModel.Rows.Add(new Row(new Cell("Komme", false)));
				table.TableModel.Rows.Add(new Row(new Cell("Absage", true)));
				form.Controls.Add(table);
				form.Show();
				Rectangle r = table.CellRect(0, 0);
				Click(table, r.X + 8, r.Y + r.Height / 2);
				Assert.True(table.TableModel.Rows[0].Cells[0].Checked);
				Click(table, r.X + 100, r.Y + r.Height / 2);      // on the text
				Assert.True(table.TableModel.Rows[0].Cells[0].Checked);
				Click(table, r.X + 8, r.Y + r.Height / 2);
				Assert.False(table.TableModel.Rows[0].Cells[0].Checked);
				Assert.True(table.TableModel.Rows[1].Cells[0].Checked);
				table.CellClick += (s, e) => e.SetHandled(true);   // as 013's warnings list swallows its clicks
				Click(table, r.X + 8, r.Y + r.Height / 2);
				Assert.False(table.TableModel.Rows[0].Cells[0].Checked);
			}
		}

		[Fact]
		public void KindClickedInTheCellsListIsKeptAndReturnEndsTheEditWithThePreferencesOpen() {
			using (var host = TestHost.Create(true)) {
				var page = host.ConfigPages.Select(p => p.Item3).OfType<ResponseStatusPreferences>().Single();
				Table table = Ui.Get<Table>(page, "tableStatus");
				Task steps = null;
				// the steps await the user's events, so that the dialog's own message loop handles them (keys to its buttons)
				Ui.Show<Form, bool>(() => { host.MainForm.ShowPreferences(); return true; }, d => steps = Steps(d), f => f.Text == "Preferences");
				while (!steps.IsCompleted) Application.DoEvents();
				steps.GetAwaiter().GetResult();

				async Task Steps(Form d) {
					try {
						TreeView tree = d.Controls.OfType<TreeView>().Single();
						Rectangle node = tree.Nodes.Cast<TreeNode>().Single(n => n.Tag == page).Bounds;   // "Beantwortungsmanager"
						await User.Click(tree, new Point(node.X + 5, node.Y + node.Height / 2));
						Rectangle cell = table.CellRect(4, 0);                                              // "Ignorieren"
						Point kind = new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2);
						await User.Click(table, kind);
						ComboBox box = ((ComboBoxCellEditor)table.EditingCellEditor).ComboBox;
						await User.Click(box, new Point(box.Width - 6, box.Height / 2));                   // its arrow drops the list
						Assert.True(box.DroppedDown);
						await User.Click(box, new Point(box.Width / 2, box.Height + box.ItemHeight * 5 / 2));   // the list's third item
						Assert.Equal(("Zeit wird nachgereicht", false), (table.TableModel.Rows[4].Cells[0].Text, table.IsEditing));

						await User.Click(table, kind);
						await User.Key(User.Up);
						await User.Key(User.Return);
						Assert.Equal(("Verfügbar", false), (table.TableModel.Rows[4].Cells[0].Text, table.IsEditing));
						Assert.Equal(DialogResult.None, d.DialogResult);
						await User.Click(table, kind);
						await User.Key(User.Down);
						await User.Key(User.Escape);
						Assert.Equal(("Verfügbar", false), (table.TableModel.Rows[4].Cells[0].Text, table.IsEditing));
						Assert.True(d.Visible);
					} finally {
						d.Close();
					}
				}
			}
		}
	}
}
