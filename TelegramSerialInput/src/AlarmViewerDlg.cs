/*
 * Shows the pairs of a ConfigurationDictionary in a two-column grid and writes the edited rows
 * back into it. The Load handler fills the grid from the model. OK reads every complete row,
 * replaces the model's content and closes the dialog. Cancel closes without touching the model.
 * CellBeginEdit saves the cell's text in _value so that CellEndEdit can put it back when a value
 * fails validation.
 */
#region -= using statements =-
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Gui;
#endregion -= using statements =-

/// <summary>
/// Dialog for editing key/value pairs.
/// </summary>
internal sealed class AlarmViewerDlg : Form
{
  #region Members
  /// <summary>
  /// Column indices into each grid row: column 0 holds the key and column 1 holds the value.
  /// </summary>
  private readonly int _rowkey = 0;
  private readonly int _rowvalue = 1;
  private ConfigurationDictionary modelobj;
  /// <summary>
  /// Text the cell held when editing began, restored by dataGridViewCellEndEdit when validation
  /// fails.
  /// </summary>
  private string _value;
  private IContainer components;
  private Button okButton;
  private Button cancelButton;
  private XPTable.Models.ColumnModel columnList;
  private XPTable.Models.TableModel editorHost;
  private XPTable.Models.TextColumn keyColumn;
  private XPTable.Models.TextColumn valueColumn;
  private DataGridView dataGridView;
  private DataGridViewTextBoxColumn keyTextColumn;
  private DataGridViewTextBoxColumn valueTextColumn;
  #endregion
  // Methods

  /// <summary>
  /// Class constructror
  /// </summary>
  public AlarmViewerDlg(ConfigurationDictionary model)
  {
    this.InitializeComponent();
    // getdatafromform later clears this object and refills it.
    this.modelobj = model;
  }

  /// <summary>
  /// set Info
  /// </summary>
  private void loaddatatoform()
  {
    // Clearing first lets a repeated load show the model once instead of appending duplicate rows.
    this.dataGridView.Rows.Clear();
    foreach (KeyValuePair<string, string> pair in this.modelobj)
    {
      DataGridViewRow row = new DataGridViewRow();
      DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
      cell.Value = pair.Key;
      row.Cells.Add(cell);
      cell = new DataGridViewTextBoxCell();
      cell.Value = pair.Value;
      row.Cells.Add(cell);
      this.dataGridView.Rows.Add(row);
    }
  }

  /// <summary>
  /// Übernahme der Info
  /// </summary>
  private void getdatafromform()
  {
    List<KeyValuePair<string, string>> collection = new List<KeyValuePair<string, string>>(this.dataGridView.Rows.Count);
    foreach (DataGridViewRow row in this.dataGridView.Rows)
    {
      // Rows with an unset cell, such as the grid's empty new-row line, are skipped and not saved.
      if ((null == (row.Cells[this._rowkey]).Value) || (null == (row.Cells[this._rowvalue]).Value))
      {
        continue;
      }
      string value = (row.Cells[this._rowvalue]).Value.ToString();
      string str2 = (row.Cells[this._rowkey]).Value.ToString();
      collection.Add(new KeyValuePair<string, string>(str2, value));
    }
    // The model is cleared only after every row has been read, so an exception while reading the
    // rows leaves it unchanged.
    this.modelobj.Clear();
    this.modelobj.AddRange(collection.ToArray());
  }

  /// <summary>
  /// Parst den Wert und lässt ihn prüfen.
  /// </summary>
  private int stringparsing(string input)
  {
    // int.Parse throws on non-numeric or out-of-range text, and the exception goes to the caller
    // before ValidateValue runs.
    int num = int.Parse(input);
    int mess = num;
    TraceLogger.ValidateValue(mess);
    return num;
  }

  /// <summary>
  /// Prüfung auf 7-stelligen Wert mit optionalem Buchstaben a-d
  /// </summary>
  private bool checkingserialwert(string input)
  {
    int result;
    // A seven-character input is accepted if it equals the table string or parses below 9999999,
    // for example "1234567" gives 1234567.
    if (input.Length == 7)
    {
      if (input == StringTable.Get(-1339910202))
        return true;
      if (int.TryParse(input, out result) && result < 9999999)
      {
          return true;
      }
    }
    else if (input.Length == 8)
    {
      if (input == StringTable.Get(-1339910192))
        return true;

      // The eighth character must be a letter from a to d in either case. For "1234567b",
      // "1234567" parses and 'b' passes, so the method returns true.
      char ch = input[7];
      input = input.Substring(0, 7);
      if (int.TryParse(input, out result) && (((result < 9999999)
          && (((ch >= 'a') && (ch <= 'd')) || ((ch >= 'A') && (ch <= 'D'))))))
      {
          return true;
      }
    }
    return false;
  }

  private void CardParameterLoad(object sender, EventArgs e)
  {
    try
    {
      this.loaddatatoform();
    }
    catch (Exception exception)
    {
      BosMonErrorBox.Show(exception);
    }
  }

  private void losechangesClick(object sender, EventArgs e)
  {
    try
    {
      this.Close();
    }
    catch (Exception exception)
    {
      BosMonErrorBox.Show(exception);
    }
  }

  private void savechangesClick(object sender, EventArgs e)
  {
    try
    {
      // Errors from reading the grid are shown in an error box, and the dialog then stays open.
      this.getdatafromform();
      this.Close();
    }
    catch (Exception exception)
    {
      BosMonErrorBox.Show(exception);
    }
  }

  private void dataGridViewColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
  {
    try
    {
      this.dataGridView.AutoResizeRows();
    }
    catch (Exception exception)
    {
      BosMonErrorBox.Show(exception);
    }
  }

  private void dataGridViewCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
  {
    try
    {
      object value = this.dataGridView[e.ColumnIndex, e.RowIndex].Value;
      if (value != null)
        this._value = value.ToString();
      else
        this._value = string.Empty;
    }
    catch (Exception exception)
    {
      BosMonErrorBox.Show(exception);
    }
  }

  private void dataGridViewCellEndEdit(object sender, DataGridViewCellEventArgs e)
  {
    DataGridViewCell cell = this.dataGridView[e.ColumnIndex, e.RowIndex];
    string text = cell.Value == null ? string.Empty : cell.Value.ToString();
    // Only the value column is checked. On failure the old text is restored and the same cell
    // reopens for editing.
    if (e.ColumnIndex == this._rowvalue)
    {
      if (!ConfigurationDictionary.IsValidKey(text, true))
      {
        BosMonMessageBox.Show(StringTable.Get(-1339910239));
        cell.Value = this._value;
        this.dataGridView.CurrentCell = cell;
        this.dataGridView.BeginEdit(true);
      }
    }
    // Any cell still null after an edit gets a default text, so the row is not skipped when
    // saving.
    if (this.dataGridView[this._rowkey, e.RowIndex].Value == null)
    {
      this.dataGridView[this._rowkey, e.RowIndex].Value = StringTable.Get(-1339910318);
    }
    if (this.dataGridView[this._rowvalue, e.RowIndex].Value == null)
    {
      this.dataGridView[this._rowvalue, e.RowIndex].Value = StringTable.Get(-1339910359);
    }
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && (this.components != null))
    {
      this.components.Dispose();
    }
    base.Dispose(disposing);
  }

  #region initial Form
  private void InitializeComponent()
  {
    this.okButton = new Button();
    this.cancelButton = new Button();
    this.columnList = new XPTable.Models.ColumnModel();
    this.keyColumn = new XPTable.Models.TextColumn();
    this.valueColumn = new XPTable.Models.TextColumn();
    this.editorHost = new XPTable.Models.TableModel();
    this.dataGridView = new DataGridView();
    this.keyTextColumn = new DataGridViewTextBoxColumn();
    this.valueTextColumn = new DataGridViewTextBoxColumn();
    ((ISupportInitialize)this.dataGridView).BeginInit();
    this.SuspendLayout();
    //
    // okButton
    //
    this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.okButton.Location = new Point(134, 247);
    this.okButton.Name = StringTable.Get(-1339912153);
    this.okButton.Size = new Size(75, 23);
    this.okButton.TabIndex = 0;
    this.okButton.Text = StringTable.Get(-1339912141);
    this.okButton.UseVisualStyleBackColor = true;
    this.okButton.Click += new EventHandler(this.savechangesClick);
    //
    // cancelButton
    //
    this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.cancelButton.DialogResult = DialogResult.Cancel;
    this.cancelButton.Location = new Point(215, 247);
    this.cancelButton.Name = StringTable.Get(-1339912121);
    this.cancelButton.Size = new Size(75, 23);
    this.cancelButton.TabIndex = 1;
    this.cancelButton.Text = StringTable.Get(-1339912105);
    this.cancelButton.UseVisualStyleBackColor = true;
    this.cancelButton.Click += new EventHandler(this.losechangesClick);
    //
    // columnList
    //
    this.columnList.Columns.AddRange(new XPTable.Models.Column[] { this.keyColumn, this.valueColumn });
    //
    // keyColumn
    //
    this.keyColumn.Editable = false;
    this.keyColumn.Text = StringTable.Get(-1339910341);
    this.keyColumn.Width = 100;
    //
    // valueColumn
    //
    this.valueColumn.Editable = false;
    this.valueColumn.Text = StringTable.Get(-1339910385);
    //
    // dataGridView
    //
    this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
    this.dataGridView.BackgroundColor = SystemColors.Window;
    this.dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
    this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    this.dataGridView.Columns.AddRange(new DataGridViewColumn[] { this.keyTextColumn, this.valueTextColumn });
    this.dataGridView.Location = new Point(3, 0);
    this.dataGridView.MultiSelect = false;
    this.dataGridView.Name = StringTable.Get(-1339910395);
    this.dataGridView.RowHeadersVisible = false;
    this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
    this.dataGridView.Size = new Size(287, 241);
    this.dataGridView.TabIndex = 3;
    this.dataGridView.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dataGridViewCellBeginEdit);
    this.dataGridView.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridViewCellEndEdit);
    this.dataGridView.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.dataGridViewColumnWidthChanged);
    //
    // keyTextColumn
    //
    this.keyTextColumn.HeaderText = StringTable.Get(-1339910341);
    this.keyTextColumn.Name = StringTable.Get(-1339910423);
    //
    // valueTextColumn
    //
    this.valueTextColumn.HeaderText = StringTable.Get(-1339910385);
    this.valueTextColumn.Name = StringTable.Get(-1339910405);
    //
    // AlarmViewerDlg
    //
    this.AcceptButton = this.okButton;
    this.AutoScaleDimensions = new SizeF(6f, 13f);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.CancelButton = this.cancelButton;
    this.ClientSize = new Size(292, 272);
    this.Controls.Add(this.dataGridView);
    this.Controls.Add(this.cancelButton);
    this.Controls.Add(this.okButton);
    this.FormBorderStyle = FormBorderStyle.FixedDialog;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = StringTable.Get(-1339910411);
    this.ShowIcon = false;
    this.ShowInTaskbar = false;
    this.StartPosition = FormStartPosition.CenterParent;
    this.Text = StringTable.Get(-1339910444);
    this.Load += new EventHandler(this.CardParameterLoad);
    ((ISupportInitialize)this.dataGridView).EndInit();
    this.ResumeLayout(false);
  }
  #endregion
}
