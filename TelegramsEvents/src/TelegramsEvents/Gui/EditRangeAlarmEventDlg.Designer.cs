namespace TelegramsEvents.Gui
{
    partial class EditRangeAlarmEventDlg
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.channelsPanel = new System.Windows.Forms.Panel();
            this.channelsCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.limitChannelsRBtn = new System.Windows.Forms.RadioButton();
            this.allChanellsRBtn = new System.Windows.Forms.RadioButton();
            this.executeWhenRaisedCheckBox = new System.Windows.Forms.CheckBox();
            this.executeWhenWithdrawnCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.settingsGroupBox = new BosMon.Gui.BosMonSectionBox();
            this.channelsPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.settingsGroupBox.ContentsPanel.SuspendLayout();
            this.settingsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(138, 292);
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
            this.cancelBtn.Location = new System.Drawing.Point(219, 292);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "Abbrechen";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // channelsPanel
            // 
            this.channelsPanel.Controls.Add(this.channelsCheckedListBox);
            this.channelsPanel.Enabled = false;
            this.channelsPanel.Location = new System.Drawing.Point(3, 66);
            this.channelsPanel.Name = "channelsPanel";
            this.channelsPanel.Size = new System.Drawing.Size(273, 106);
            this.channelsPanel.TabIndex = 3;
            // 
            // channelsCheckedListBox
            // 
            this.channelsCheckedListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelsCheckedListBox.FormattingEnabled = true;
            this.channelsCheckedListBox.Location = new System.Drawing.Point(0, 0);
            this.channelsCheckedListBox.Name = "channelsCheckedListBox";
            this.channelsCheckedListBox.Size = new System.Drawing.Size(273, 106);
            this.channelsCheckedListBox.TabIndex = 0;
            this.channelsCheckedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.channelsCheckedListBox_ItemCheck);
            // 
            // limitChannelsRBtn
            // 
            this.limitChannelsRBtn.AutoSize = true;
            this.limitChannelsRBtn.Location = new System.Drawing.Point(3, 43);
            this.limitChannelsRBtn.Name = "limitChannelsRBtn";
            this.limitChannelsRBtn.Size = new System.Drawing.Size(122, 19);
            this.limitChannelsRBtn.TabIndex = 4;
            this.limitChannelsRBtn.TabStop = true;
            this.limitChannelsRBtn.Text = "Folgende Kanäle";
            this.limitChannelsRBtn.UseVisualStyleBackColor = true;
            this.limitChannelsRBtn.CheckedChanged += new System.EventHandler(this.limitChannelsRBtn_CheckedChanged);
            // 
            // allChanellsRBtn
            // 
            this.allChanellsRBtn.AutoSize = true;
            this.allChanellsRBtn.Location = new System.Drawing.Point(3, 19);
            this.allChanellsRBtn.Name = "allChanellsRBtn";
            this.allChanellsRBtn.Size = new System.Drawing.Size(90, 19);
            this.allChanellsRBtn.TabIndex = 5;
            this.allChanellsRBtn.TabStop = true;
            this.allChanellsRBtn.Text = "Alle Kanäle";
            this.allChanellsRBtn.UseVisualStyleBackColor = true;
            this.allChanellsRBtn.CheckedChanged += new System.EventHandler(this.allChanellsRBtn_CheckedChanged);
            // 
            // executeWhenRaisedCheckBox
            // 
            this.executeWhenRaisedCheckBox.AutoSize = true;
            this.executeWhenRaisedCheckBox.Location = new System.Drawing.Point(3, 15);
            this.executeWhenRaisedCheckBox.Name = "executeWhenRaisedCheckBox";
            this.executeWhenRaisedCheckBox.Size = new System.Drawing.Size(266, 19);
            this.executeWhenRaisedCheckBox.TabIndex = 6;
            this.executeWhenRaisedCheckBox.Text = "Ereignis wenn Reichweitenalarm ausgelöst";
            this.executeWhenRaisedCheckBox.UseVisualStyleBackColor = true;
            this.executeWhenRaisedCheckBox.CheckedChanged += new System.EventHandler(this.executeWhenRaisedCheckBox_CheckedChanged);
            // 
            // executeWhenWithdrawnCheckBox
            // 
            this.executeWhenWithdrawnCheckBox.AutoSize = true;
            this.executeWhenWithdrawnCheckBox.Location = new System.Drawing.Point(3, 38);
            this.executeWhenWithdrawnCheckBox.Name = "executeWhenWithdrawnCheckBox";
            this.executeWhenWithdrawnCheckBox.Size = new System.Drawing.Size(258, 19);
            this.executeWhenWithdrawnCheckBox.TabIndex = 7;
            this.executeWhenWithdrawnCheckBox.Text = "Ereignis wenn Reichweitenalarm beendet";
            this.executeWhenWithdrawnCheckBox.UseVisualStyleBackColor = true;
            this.executeWhenWithdrawnCheckBox.CheckedChanged += new System.EventHandler(this.executeWhenWithdrawnCheckBox_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.executeWhenRaisedCheckBox);
            this.groupBox1.Controls.Add(this.executeWhenWithdrawnCheckBox);
            this.groupBox1.Location = new System.Drawing.Point(3, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(281, 61);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Auslösen";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.allChanellsRBtn);
            this.groupBox2.Controls.Add(this.channelsPanel);
            this.groupBox2.Controls.Add(this.limitChannelsRBtn);
            this.groupBox2.Location = new System.Drawing.Point(3, 74);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(281, 178);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Kanäle überwachen";
            // 
            // settingsGroupBox
            // 
            this.settingsGroupBox.BackColor = System.Drawing.SystemColors.Window;
            this.settingsGroupBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // 
            // settingsGroupBox.ContentsPanel
            // 
            this.settingsGroupBox.ContentsPanel.Controls.Add(this.groupBox1);
            this.settingsGroupBox.ContentsPanel.Controls.Add(this.groupBox2);
            this.settingsGroupBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsGroupBox.ContentsPanel.Enabled = true;
            this.settingsGroupBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.settingsGroupBox.ContentsPanel.Name = "ContentPanel";
            this.settingsGroupBox.ContentsPanel.Size = new System.Drawing.Size(289, 253);
            this.settingsGroupBox.ContentsPanel.TabIndex = 3;
            this.settingsGroupBox.ContentsPanel.Visible = true;
            this.settingsGroupBox.Location = new System.Drawing.Point(3, 3);
            this.settingsGroupBox.Name = "settingsGroupBox";
            this.settingsGroupBox.Size = new System.Drawing.Size(291, 283);
            this.settingsGroupBox.TabIndex = 10;
            this.settingsGroupBox.Title = "Einstellungen";
            // 
            // EditRangeAlarmEventDlg
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(298, 322);
            this.Controls.Add(this.settingsGroupBox);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRangeAlarmEventDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Reichweitenalarm";
            this.Load += new System.EventHandler(this.EditRangeAlarmEventDlg_Load);
            this.channelsPanel.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.settingsGroupBox.ContentsPanel.ResumeLayout(false);
            this.settingsGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Panel channelsPanel;
        private System.Windows.Forms.RadioButton limitChannelsRBtn;
        private System.Windows.Forms.RadioButton allChanellsRBtn;
        private System.Windows.Forms.CheckedListBox channelsCheckedListBox;
        private System.Windows.Forms.CheckBox executeWhenRaisedCheckBox;
        private System.Windows.Forms.CheckBox executeWhenWithdrawnCheckBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private BosMon.Gui.BosMonSectionBox settingsGroupBox;

    }
}
