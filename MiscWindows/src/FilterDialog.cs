/*
 * Shows a checklist of names with OK and Cancel buttons. Callers add items with their checked
 * state, show the dialog, then read the checked names back.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// The form to select allowed classes.
/// </summary>
sealed class FilterDialog : Form {
  private Button btnOk;
  private Button btnCancel;
  private CheckedListBox clbClasses;

  public FilterDialog() {
    InitializeComponent();
  }

  public void AddItem(string name, bool isChecked) {
    clbClasses.Items.Add(name, isChecked);
  }

  public string[] GetCheckedItems() {
    var items = new List<string>();
    foreach (string name in clbClasses.CheckedItems) {
      items.Add(name);
    }

    return items.ToArray();
  }

  /// <summary>
  /// Returns true when at least one item is unchecked, judged by counts alone rather than against
  /// the initial check states.
  /// </summary>
  public bool HasChanges() {
    return clbClasses.Items.Count != clbClasses.CheckedItems.Count;
  }

  private void InitializeComponent() {
    this.btnOk = new System.Windows.Forms.Button();
    this.clbClasses = new System.Windows.Forms.CheckedListBox();
    this.btnCancel = new System.Windows.Forms.Button();
    this.SuspendLayout();
    // 
    // btnOk
    // 
    this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
    this.btnOk.Location = new System.Drawing.Point(94, 180);
    this.btnOk.Name = "btnOk";
    this.btnOk.Size = new System.Drawing.Size(75, 23);
    this.btnOk.TabIndex = 0;
    this.btnOk.Text = "OK";
    this.btnOk.UseVisualStyleBackColor = true;
    // 
    // clbClasses
    // 
    this.clbClasses.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
          | System.Windows.Forms.AnchorStyles.Left) 
          | System.Windows.Forms.AnchorStyles.Right)));
    this.clbClasses.CheckOnClick = true;
    this.clbClasses.FormattingEnabled = true;
    this.clbClasses.Location = new System.Drawing.Point(12, 12);
    this.clbClasses.Name = "clbClasses";
    this.clbClasses.Size = new System.Drawing.Size(157, 154);
    this.clbClasses.TabIndex = 2;
    // 
    // btnCancel
    // 
    this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this.btnCancel.Location = new System.Drawing.Point(13, 180);
    this.btnCancel.Name = "btnCancel";
    this.btnCancel.Size = new System.Drawing.Size(75, 23);
    this.btnCancel.TabIndex = 3;
    this.btnCancel.Text = "Abbrechen";
    this.btnCancel.UseVisualStyleBackColor = true;
    // 
    // AllowedClassesSelect
    // 
    this.ClientSize = new System.Drawing.Size(181, 215);
    this.Controls.Add(this.btnCancel);
    this.Controls.Add(this.clbClasses);
    this.Controls.Add(this.btnOk);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
    this.Name = "AllowedClassesSelect";
    this.ShowInTaskbar = false;
    this.ResumeLayout(false);
  }
}
