using System;
using System.Windows.Forms;
using BosMon.Exceptions;

internal sealed partial class ProfileSelectionForm: Form
{
    
    /// <summary>
    /// Builds up the graphic windows
    /// </summary>
    private void InitializeComponent()
    {
        btnValid = new System.Windows.Forms.Button();
        btnCancel = new System.Windows.Forms.Button();
        lblNoHwDefined = new System.Windows.Forms.Label();
        lblInfo = new System.Windows.Forms.Label();
        lblHw = new System.Windows.Forms.Label();
        cbLines = new System.Windows.Forms.ComboBox();
        sectOptions = new BosMon.Gui.BosMonSectionCheckBox();
        sectOptions.ContentsPanel.SuspendLayout();
        sectOptions.SuspendLayout();
        this.SuspendLayout();
        // 
        // btnValid
        // 
        this.btnValid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnValid.Location = new System.Drawing.Point(257, 191);
        this.btnValid.Name = "btnValid";
        this.btnValid.Size = new System.Drawing.Size(75, 23);
        this.btnValid.TabIndex = 0;
        this.btnValid.Text = "Valider";
        this.btnValid.UseVisualStyleBackColor = true;
        this.btnValid.Click += new System.EventHandler(btnValid_Click);
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(338, 191);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 1;
        this.btnCancel.Text = "Annuler";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(btnCancel_Click);
        // 
        // lblInfo
        // 
        this.lblInfo.AutoEllipsis = true;
        this.lblInfo.Location = new System.Drawing.Point(17, 9);
        this.lblInfo.Name = "lblInfo";
        this.lblInfo.Size = new System.Drawing.Size(398, 38);
        this.lblInfo.TabIndex = 3;
        this.lblInfo.Text = "Before interpreting the data with the processing functions, you must configure the recorder for it to operate in " +
"the digital peaks mode.";
        // 
        // lblNoHwDefined
        // 
        this.lblNoHwDefined.AutoSize = true;
        this.lblNoHwDefined.ForeColor = System.Drawing.Color.Red;
        this.lblNoHwDefined.Location = new System.Drawing.Point(13, 103);
        this.lblNoHwDefined.Name = "lblNoHwDefined";
        this.lblNoHwDefined.Size = new System.Drawing.Size(300, 15);
        this.lblNoHwDefined.TabIndex = 2;
        this.lblNoHwDefined.Text = "No recorder are defined in the Hardware Configuration tool";
        this.lblNoHwDefined.Visible = false;
        // 
        // lblHw
        // 
        this.lblHw.AutoSize = true;
        this.lblHw.Location = new System.Drawing.Point(14, 47);
        this.lblHw.Name = "lblHw";
        this.lblHw.Size = new System.Drawing.Size(114, 15);
        this.lblHw.TabIndex = 1;
        this.lblHw.Text = "Recorder :";
        // 
        // cbLines
        // 
        this.cbLines.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbLines.FormattingEnabled = true;
        this.cbLines.Location = new System.Drawing.Point(17, 63);
        this.cbLines.Name = "cbLines";
        this.cbLines.Size = new System.Drawing.Size(203, 21);
        this.cbLines.TabIndex = 0;
        this.cbLines.SelectedIndexChanged += new System.EventHandler(cbLines_SelectedIndexChanged);
        // 
        // sectOptions
        // 
        this.sectOptions.BackColor = System.Drawing.SystemColors.Window;
        this.sectOptions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.sectOptions.Checked = false;
        // 
        // sectOptions.ContentsPanel
        // 
        this.sectOptions.ContentsPanel.Controls.Add(this.lblInfo);
        this.sectOptions.ContentsPanel.Controls.Add(this.lblNoHwDefined);
        this.sectOptions.ContentsPanel.Controls.Add(this.cbLines);
        this.sectOptions.ContentsPanel.Controls.Add(this.lblHw);
        this.sectOptions.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sectOptions.ContentsPanel.Enabled = true;
        this.sectOptions.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sectOptions.ContentsPanel.Name = "sectOptions.ContentsPanel";
        this.sectOptions.ContentsPanel.Size = new System.Drawing.Size(408, 150);
        this.sectOptions.ContentsPanel.TabIndex = 3;
        this.sectOptions.ContentsPanel.Visible = true;
        this.sectOptions.Location = new System.Drawing.Point(3, 3);
        this.sectOptions.Name = "sectOptions";
        this.sectOptions.Size = new System.Drawing.Size(410, 180);
        this.sectOptions.TabIndex = 4;
        this.sectOptions.Title = "Options";
        this.sectOptions.CheckedChanged += new System.EventHandler(sectOptions_CheckedChanged);
        // 
        // ProfileSelectionForm
        // 
        this.AcceptButton = this.btnValid;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(417, 218);
        this.Controls.Add(this.sectOptions);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.btnValid);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "MaximumPeekWindow";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Mesure de crêtes";
        this.Load += new EventHandler(ProfileSelectionForm_Load);
        sectOptions.ContentsPanel.ResumeLayout(false);
        sectOptions.ContentsPanel.PerformLayout();
        sectOptions.ResumeLayout(false);
        this.ResumeLayout(false);

    }
}
