/*
 * Dialog that lists a column model's columns as checkbox rows, where the user shows or hides each
 * column and sets its width. LoadColumns copies each column's text, visibility and width into a
 * row. The selection handler tracks the shown row and stores the typed width in its cell's Tag. OK
 * writes the checked state and the Tag width back to the columns by index.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;

internal sealed partial class ColumnEditorDialog : Form
{
	private IContainer components;

	private ColumnModel columns;

	private Label selectTagLabel;

	private Table table;

	private Button moveUpButton;

	private Button moveDownButton;

	private Button moveRightButton;

	private Button moveLeftButton;

	private Label columnWidthLabel;

	private TextBox columnWidthTextBox;

	private CheckBox expandHeaderCheckBox;

	private GroupBox separatorGroupBox;

	private Button okButton;

	private Button cancelButton;

	public ColumnEditorDialog()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Must be called before the dialog is shown; row i stands for column i, and OnOkClick relies
	/// on that order.
	/// </summary>
	public void LoadColumns(ColumnModel columnList)
	{
		columns = columnList;
		CellStyle cellPadding = new CellStyle
		{
			Padding = new CellPadding(6, 0, 0, 0)
		};
		table.BeginUpdate();
		for (int i = 0; i < columnList.Columns.Count; i++)
		{
			Row row = new Row();
			Cell cell = new Cell(columnList.Columns[i].Text, columnList.Columns[i].Visible)
			{
				Tag = columnList.Columns[i].Width,
				Style = cellPadding
			};
			row.Cells.Add(cell);
			table.TableModel.Rows.Add(row);
		}
		table.SelectionChanged += new SelectionEventHandler(OnSelectionChanged);
		table.CellPropertyChanged += new CellEventHandler(OnCellDataChanged);
		// When the rows need a vertical scrollbar, the single column is narrowed by the
		// scrollbar's width so it stays within the table's client area.
		if (table.VScroll)
		{
			table.ColumnModel.Columns[0].Width -= SystemInformation.VerticalScrollBarWidth;
		}
		if (table.TableModel.Rows.Count > 0)
		{
			table.TableModel.Selections.SelectCell(0, 0);
			// Exactly one of the two move buttons is enabled, depending on whether the first column
			// is shown.
			moveRightButton.Enabled = !columns.Columns[0].Visible;
			moveLeftButton.Enabled = columns.Columns[0].Visible;
			columnWidthTextBox.Text = columns.Columns[0].Width.ToString();
		}
		table.EndUpdate();
	}

	/// <summary>
	/// Also called directly from OnSelectionChanged, so the enabled button matches both a toggled
	/// checkbox and a newly selected row.
	/// </summary>
	private void OnCellDataChanged(object sender, CellEventArgs e)
	{
		moveRightButton.Enabled = !e.Cell.Checked;
		moveLeftButton.Enabled = e.Cell.Checked;
	}

	// The handlers that the designer code wires are in no file; written from their buttons: ">" shows the selected
	// column, "<" hides it, a new selection shows its column's state and width (the width typed for the one before is
	// kept in its cell), OK ("Close") hands the shown state and the widths to the columns.
	private Cell shownCell;

	private void OnShowClick(object sender, EventArgs e) => shownCell.Checked = true;

	private void OnHideClick(object sender, EventArgs e) => shownCell.Checked = false;

	private void OnSelectionChanged(object sender, SelectionEventArgs e)
	{
		// Saves the text box width into the previously shown cell before shownCell moves on; an
		// empty selection still saves it and then changes nothing else.
		KeepWidth();
		if (e.NewSelectedRows.Length == 0)
		{
			return;
		}
		shownCell = e.NewSelectedRows[0].Cells[0];
		OnCellDataChanged(sender, new CellEventArgs(shownCell, 0, shownCell.Row.Index, CellEventType.Unknown, null));
		columnWidthTextBox.Text = shownCell.Tag.ToString();
	}

	private void KeepWidth()
	{
		// Text that does not parse, such as an empty box, leaves the cell's stored width
		// unchanged.
		if (shownCell != null && int.TryParse(columnWidthTextBox.Text, out int width))
		{
			shownCell.Tag = width;
		}
	}

	private void OnOkClick(object sender, EventArgs e)
	{
		KeepWidth();
		// Assumes the rows are still in column order; each Tag holds an int, set in LoadColumns or
		// KeepWidth.
		for (int i = 0; i < table.TableModel.Rows.Count; i++)
		{
			Cell cell = table.TableModel.Rows[i].Cells[0];
			columns.Columns[i].Visible = cell.Checked;
			columns.Columns[i].Width = (int)cell.Tag;
		}
		DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// Only digits, backspace and delete get through, and any key pressed with Ctrl or Alt passes
	/// so shortcuts still work; with MaxLength 4, typed widths stay at most 9999.
	/// </summary>
	private void OnColumnWidthKeyPress(object sender, KeyPressEventArgs e)
	{
		// The two key characters and the beep's class are in no file: backspace and delete, the system beep.
		if (!char.IsDigit(e.KeyChar) && e.KeyChar != '\b' && e.KeyChar != '\u007f' && (Control.ModifierKeys & (Keys.Control | Keys.Alt)) == 0)
		{
			e.Handled = true;
			System.Media.SystemSounds.Beep.Play();
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		selectTagLabel = new Label();
		table = new Table();
		moveUpButton = new Button();
		moveDownButton = new Button();
		moveRightButton = new Button();
		moveLeftButton = new Button();
		columnWidthLabel = new Label();
		columnWidthTextBox = new TextBox();
		expandHeaderCheckBox = new CheckBox();
		separatorGroupBox = new GroupBox();
		okButton = new Button();
		cancelButton = new Button();
		SuspendLayout();
		selectTagLabel.Location = new Point(8, 12);
		selectTagLabel.Name = "LabelSelectTag";
		selectTagLabel.Size = new Size(324, 28);
		selectTagLabel.TabIndex = 0;
		selectTagLabel.Text = Strings.LabelSelectTag;
		table.HeaderStyle = ColumnHeaderStyle.None;
		table.Location = new Point(12, 52);
		table.Name = "tableTelegramHeaders";
		table.Size = new Size(231, 240);
		table.TabIndex = 1;
		table.ColumnModel = new ColumnModel();
		table.ColumnModel.Columns.Add(new CheckBoxColumn(Strings.TagName, 227));
		table.TableModel = new TableModel();
		table.TableModel.RowHeight += 3;
		moveUpButton.FlatStyle = FlatStyle.System;
		moveUpButton.Location = new Point(253, 52);
		moveUpButton.Name = "buttonMoveUp";
		moveUpButton.TabIndex = 2;
		moveUpButton.Text = Strings.MoveUp;
		moveUpButton.Visible = false;
		moveDownButton.FlatStyle = FlatStyle.System;
		moveDownButton.Location = new Point(253, 81);
		moveDownButton.Name = "buttonMoveDown";
		moveDownButton.TabIndex = 3;
		moveDownButton.Text = Strings.MoveDown;
		moveDownButton.Visible = false;
		moveRightButton.FlatStyle = FlatStyle.System;
		moveRightButton.Location = new Point(253, 52);
		moveRightButton.Name = "buttonMoveRight";
		moveRightButton.TabIndex = 4;
		moveRightButton.Text = ">";
		moveRightButton.Click += new EventHandler(OnShowClick);
		moveLeftButton.FlatStyle = FlatStyle.System;
		moveLeftButton.Location = new Point(253, 81);
		moveLeftButton.Name = "buttonMoveLeft";
		moveLeftButton.TabIndex = 5;
		moveLeftButton.Text = "<";
		moveLeftButton.Click += new EventHandler(OnHideClick);
		columnWidthLabel.Location = new Point(12, 300);
		columnWidthLabel.Name = "LabelColumnWidth";
		columnWidthLabel.Size = new Size(192, 21);
		columnWidthLabel.TabIndex = 6;
		columnWidthLabel.Text = Strings.LabelColumnWidth;
		columnWidthLabel.TextAlign = ContentAlignment.MiddleLeft;
		columnWidthTextBox.Location = new Point(207, 300);
		columnWidthTextBox.MaxLength = 4;
		columnWidthTextBox.Name = "ColumnWidth";
		columnWidthTextBox.Size = new Size(36, 21);
		columnWidthTextBox.TabIndex = 7;
		columnWidthTextBox.Text = "100";
		columnWidthTextBox.TextAlign = HorizontalAlignment.Right;
		columnWidthTextBox.KeyPress += new KeyPressEventHandler(OnColumnWidthKeyPress);
		expandHeaderCheckBox.Location = new Point(12, 330);
		expandHeaderCheckBox.Name = "CheckboxExpandHeader";
		expandHeaderCheckBox.Size = new Size(228, 16);
		expandHeaderCheckBox.TabIndex = 8;
		expandHeaderCheckBox.Text = Strings.LabelCheckboxExpandHeader;
		expandHeaderCheckBox.Visible = false;
		separatorGroupBox.Location = new Point(8, 352);
		separatorGroupBox.Name = "GroupBox";
		separatorGroupBox.Size = new Size(322, 8);
		separatorGroupBox.TabIndex = 9;
		separatorGroupBox.TabStop = false;
		okButton.FlatStyle = FlatStyle.System;
		okButton.Location = new Point(168, 372);
		okButton.Name = "ButtonOK";
		okButton.TabIndex = 10;
		okButton.Text = Strings.Close;
		okButton.Click += new EventHandler(OnOkClick);
		cancelButton.DialogResult = DialogResult.Cancel;
		cancelButton.FlatStyle = FlatStyle.System;
		cancelButton.Location = new Point(253, 372);
		cancelButton.Name = "ButtonCancel";
		cancelButton.TabIndex = 11;
		cancelButton.Text = Strings.Cancel;
		AcceptButton = okButton;
		AutoScaleBaseSize = new Size(5, 14);
		CancelButton = cancelButton;
		ClientSize = new Size(339, 408);
		Controls.Add(cancelButton);
		Controls.Add(okButton);
		Controls.Add(separatorGroupBox);
		Controls.Add(expandHeaderCheckBox);
		Controls.Add(columnWidthTextBox);
		Controls.Add(columnWidthLabel);
		Controls.Add(moveLeftButton);
		Controls.Add(moveRightButton);
		Controls.Add(moveDownButton);
		Controls.Add(moveUpButton);
		Controls.Add(table);
		Controls.Add(selectTagLabel);
		Font = new Font("Microsoft Sans Serif", 8.25f);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "TelegramHeaderForm";
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
		Text = Strings.Properties;
		ResumeLayout(false);
	}
}
