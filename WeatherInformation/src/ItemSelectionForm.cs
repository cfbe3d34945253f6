/*
 * Dialog listing areas as a checked list with OK and Cancel buttons. The caller fills it through
 * AddItem, shows it, then reads the checked names back.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Formulář výběru oblasti věští počasí.
/// </summary>
internal sealed class ItemSelectionForm : Form {
  private Button buttonOk;

  private Button buttonCancel;

  private CheckedListBox checkedListBoxSelectArea;

  #region Konstruktor, inicializace a uvolnění

  /// <summary>
  /// Vytvoří instanci.
  /// </summary>
  public ItemSelectionForm() {
    InitializeComponent();
  }
  #endregion

  #region Veřejné metody
  public void AddItem(string area,bool @checked) {
    this.checkedListBoxSelectArea.Items.Add(area,@checked);
  }

  public string[] GetCheckedItems() {
    List<string> temp=new List<string>();
    foreach (string area in this.checkedListBoxSelectArea.CheckedItems) {
      temp.Add(area);
    }
    return temp.ToArray();
  }

  /// <summary>
  /// Only counts are compared: the result is true when at least one listed area is unchecked, e.g.
  /// 5 items with 4 checked.
  /// </summary>
  public bool IsSelectionChanged() => this.checkedListBoxSelectArea.Items.Count!=this.checkedListBoxSelectArea.CheckedItems.Count;
  #endregion

  private void InitializeComponent() {
    this.buttonOk = new Button();
    this.checkedListBoxSelectArea = new CheckedListBox();
    this.buttonCancel = new Button();
    this.SuspendLayout();
    // 
    // buttonOk
    // 
    this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.buttonOk.DialogResult = DialogResult.OK;
    this.buttonOk.Location = new Point(94, 180);
    this.buttonOk.Name = "buttonOk";
    this.buttonOk.Size = new Size(75, 23);
    this.buttonOk.TabIndex = 0;
    this.buttonOk.Text = "OK";
    this.buttonOk.UseVisualStyleBackColor = true;
    // 
    // checkedListBoxSelectArea
    // 
    this.checkedListBoxSelectArea.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    this.checkedListBoxSelectArea.CheckOnClick = true;
    this.checkedListBoxSelectArea.FormattingEnabled = true;
    this.checkedListBoxSelectArea.Location = new Point(12, 12);
    this.checkedListBoxSelectArea.Name = "checkedListBoxSelectArea";
    this.checkedListBoxSelectArea.Size = new Size(157, 154);
    this.checkedListBoxSelectArea.TabIndex = 2;
    // 
    // buttonCancel
    // 
    this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.buttonCancel.DialogResult = DialogResult.Cancel;
    this.buttonCancel.Location = new Point(13, 180);
    this.buttonCancel.Name = "buttonCancel";
    this.buttonCancel.Size = new Size(75, 23);
    this.buttonCancel.TabIndex = 3;
    this.buttonCancel.Text = "Cancel";
    this.buttonCancel.UseVisualStyleBackColor = true;
    // 
    // ItemSelectionForm
    // 
    this.ClientSize = new Size(181, 215);
    this.Controls.Add(this.buttonCancel);
    this.Controls.Add(this.checkedListBoxSelectArea);
    this.Controls.Add(this.buttonOk);
    this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
    this.Name = "ItemSelectionForm";
    this.ShowInTaskbar = false;
    this.ResumeLayout(false);
  }
}
