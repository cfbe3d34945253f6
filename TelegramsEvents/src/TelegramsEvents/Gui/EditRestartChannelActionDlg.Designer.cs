namespace TelegramsEvents.Gui
{
    partial class EditRestartChannelActionDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.channelsCombo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.settingsGroupBox = new BosMon.Gui.BosMonSectionCheckBox();
            this.settingsGroupBox.ContentsPanel.SuspendLayout();
            this.settingsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(65, 85);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 0;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(146, 85);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "Abbrechen";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // channelsCombo
            // 
            this.channelsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.channelsCombo.FormattingEnabled = true;
            this.channelsCombo.Location = new System.Drawing.Point(57, 10);
            this.channelsCombo.Name = "channelsCombo";
            this.channelsCombo.Size = new System.Drawing.Size(154, 21);
            this.channelsCombo.TabIndex = 4;
            this.channelsCombo.SelectedIndexChanged += new System.EventHandler(this.channelsCombo_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 15);
            this.label1.TabIndex = 5;
            this.label1.Text = "Kanal:";
            // 
            // settingsGroupBox
            // 
            this.settingsGroupBox.BackColor = System.Drawing.SystemColors.Window;
            this.settingsGroupBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.settingsGroupBox.Checked = false;
            // 
            // settingsGroupBox.ContentsPanel
            // 
            this.settingsGroupBox.ContentsPanel.Controls.Add(this.channelsCombo);
            this.settingsGroupBox.ContentsPanel.Controls.Add(this.label1);
            this.settingsGroupBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsGroupBox.ContentsPanel.Enabled = true;
            this.settingsGroupBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.settingsGroupBox.ContentsPanel.Name = "ContentPanel";
            this.settingsGroupBox.ContentsPanel.Size = new System.Drawing.Size(216, 46);
            this.settingsGroupBox.ContentsPanel.TabIndex = 3;
            this.settingsGroupBox.ContentsPanel.Visible = true;
            this.settingsGroupBox.Location = new System.Drawing.Point(3, 3);
            this.settingsGroupBox.Name = "settingsGroupBox";
            this.settingsGroupBox.Size = new System.Drawing.Size(218, 76);
            this.settingsGroupBox.TabIndex = 7;
            this.settingsGroupBox.Title = "Aktion aktiv";
            this.settingsGroupBox.CheckedChanged += new System.EventHandler(this.settingsGroupBox_CheckedChanged);
            // 
            // EditRestartChannelActionDlg
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(224, 112);
            this.Controls.Add(this.settingsGroupBox);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRestartChannelActionDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Einstellungen";
            this.Load += new System.EventHandler(this.EditRestartChannelActionDlg_Load);
            this.settingsGroupBox.ContentsPanel.ResumeLayout(false);
            this.settingsGroupBox.ContentsPanel.PerformLayout();
            this.settingsGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.ComboBox channelsCombo;
        private System.Windows.Forms.Label label1;
        private BosMon.Gui.BosMonSectionCheckBox settingsGroupBox;
    }
}
