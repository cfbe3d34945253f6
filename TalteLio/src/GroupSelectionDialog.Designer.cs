using System.ComponentModel;
using System.Windows.Forms;

using BosMon.Gui;

/// <summary>
/// Formularz służący do wyboru grupy zapisanej na serwerze.
/// </summary>
internal sealed partial class GroupSelectionDialog : Form
{
    /// <summary>
    /// Wymagana zmienna projektanta.
    /// </summary>
    private IContainer? components = null;

    /// <summary>
    /// Kontrolka służąca do potwierdzenia wyboru grupy.
    /// </summary>
    private System.Windows.Forms.Button button_ok;

    /// <summary>
    /// Kontrolka służąca do anulowania wyboru grupy.
    /// </summary>
    private System.Windows.Forms.Button button_cancel;

    /// <summary>
    /// Etykieta dla kontrolki służącej do wyboru grupy zapisanej na serwerze.
    /// </summary>
    private System.Windows.Forms.Label label_guid;

    /// <summary>
    /// Kontrolka służąca do wyboru grupy zapisanej na serwerze.
    /// </summary>
    private System.Windows.Forms.ComboBox combobox_existingGroup;

    /// <summary>
    /// Kontrolka pozioma służąca do wyróżnienia niektórych sekcji formularza (np. część z wyborem guid'u)
    /// </summary>
    private HorizRule horizRule;

    /// <summary>
    /// Zwalnia wszelkie używane zasoby.
    /// </summary>
    /// <param name="disposing">prawda, jeżeli zarządzane zasoby powinny zostać zlikwidowane; Fałsz, w przeciwnym wypadku.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Inicjuje zawartość kontrolek formularza.
    /// </summary>
    private void InitializeComponent()
    {
        this.button_ok = new System.Windows.Forms.Button();
        this.button_cancel = new System.Windows.Forms.Button();
        this.label_guid = new System.Windows.Forms.Label();
        this.combobox_existingGroup = new System.Windows.Forms.ComboBox();
        this.horizRule = new BosMon.Gui.HorizRule();
        this.SuspendLayout();
        // 
        // button_ok
        // 
        this.button_ok.Location = new System.Drawing.Point(100, 83);
        this.button_ok.Name = "button_ok";
        this.button_ok.Size = new System.Drawing.Size(75, 23);
        this.button_ok.TabIndex = 4;
        this.button_ok.Text = global::TalteLio.Cfg.Resources.FormName03;
        this.button_ok.UseVisualStyleBackColor = true;
        this.button_ok.Click += new System.EventHandler(this.OnOkButtonClick);
        // 
        // button_cancel
        // 
        this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.button_cancel.Location = new System.Drawing.Point(181, 83);
        this.button_cancel.Name = "button_cancel";
        this.button_cancel.Size = new System.Drawing.Size(75, 23);
        this.button_cancel.TabIndex = 5;
        this.button_cancel.Text = global::TalteLio.Cfg.Resources.FormName04;
        this.button_cancel.UseVisualStyleBackColor = true;
        this.button_cancel.Click += new System.EventHandler(this.OnCancelButtonClick);
        // 
        // label_guid
        // 
        this.label_guid.AutoSize = true;
        this.label_guid.Location = new System.Drawing.Point(12, 22);
        this.label_guid.Name = "label_guid";
        this.label_guid.Size = new System.Drawing.Size(38, 13);
        this.label_guid.TabIndex = 0;
        this.label_guid.Text = global::TalteLio.Cfg.Resources.FormName01;
        // 
        // combobox_existingGroup
        // 
        this.combobox_existingGroup.FormattingEnabled = true;
        this.combobox_existingGroup.Location = new System.Drawing.Point(56, 19);
        this.combobox_existingGroup.Name = "combobox_existingGroup";
        this.combobox_existingGroup.Size = new System.Drawing.Size(196, 21);
        this.combobox_existingGroup.TabIndex = 6;
        this.combobox_existingGroup.DropDown += new System.EventHandler(this.OnComboBoxClicked);
        this.combobox_existingGroup.SelectedIndexChanged += new System.EventHandler(this.OnExistingGroupComboboxSelectionChange);
        this.combobox_existingGroup.TextChanged += new System.EventHandler(this.OnExistingGroupComboboxTextChange);
        // 
        // horizRule
        // 
        this.horizRule.Location = new System.Drawing.Point(3, 72);
        this.horizRule.Name = "horizRule";
        this.horizRule.Size = new System.Drawing.Size(232, 2);
        this.horizRule.TabIndex = 7;
        // 
        // GroupSelectionDialog
        // 
        this.AcceptButton = this.button_ok;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.button_cancel;
        this.ClientSize = new System.Drawing.Size(264, 118);
        this.Controls.Add(this.horizRule);
        this.Controls.Add(this.combobox_existingGroup);
        this.Controls.Add(this.label_guid);
        this.Controls.Add(this.button_cancel);
        this.Controls.Add(this.button_ok);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ConfigureGroupForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = global::TalteLio.Cfg.Resources.FormName02;
        this.Load += new System.EventHandler((sender, e) => 
        {
        });
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
