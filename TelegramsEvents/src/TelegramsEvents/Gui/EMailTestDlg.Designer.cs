namespace TelegramsEvents.Gui {
    partial class EMailTestDlg {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.closeBtn = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.recipientsTBox = new System.Windows.Forms.TextBox();
            this.messageTBox = new System.Windows.Forms.TextBox();
            this.sendBtn = new System.Windows.Forms.Button();
            this.sendingLabel = new System.Windows.Forms.Label();
            this.sendingCircle = new TelegramsEvents.Gui.LoadingCircle();
            this.bosMonGroupBox1 = new BosMon.Gui.BosMonSectionBox();
            this.bosMonGroupBox1.ContentsPanel.SuspendLayout();
            this.bosMonGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // closeBtn
            // 
            this.closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeBtn.Location = new System.Drawing.Point(312, 251);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new System.Drawing.Size(75, 23);
            this.closeBtn.TabIndex = 0;
            this.closeBtn.Text = "Schließen";
            this.closeBtn.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "Empfänger:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(62, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "Nachricht:";
            // 
            // recipientsTBox
            // 
            this.recipientsTBox.Location = new System.Drawing.Point(80, 6);
            this.recipientsTBox.Name = "recipientsTBox";
            this.recipientsTBox.Size = new System.Drawing.Size(303, 20);
            this.recipientsTBox.TabIndex = 3;
            // 
            // messageTBox
            // 
            this.messageTBox.Location = new System.Drawing.Point(80, 32);
            this.messageTBox.Multiline = true;
            this.messageTBox.Name = "messageTBox";
            this.messageTBox.Size = new System.Drawing.Size(303, 151);
            this.messageTBox.TabIndex = 4;
            this.messageTBox.Text = "Dies ist eine Testnachricht";
            // 
            // sendBtn
            // 
            this.sendBtn.Location = new System.Drawing.Point(308, 189);
            this.sendBtn.Name = "sendBtn";
            this.sendBtn.Size = new System.Drawing.Size(75, 23);
            this.sendBtn.TabIndex = 5;
            this.sendBtn.Text = "Senden";
            this.sendBtn.UseVisualStyleBackColor = true;
            this.sendBtn.Click += new System.EventHandler(this.sendBtn_Click);
            // 
            // sendingLabel
            // 
            this.sendingLabel.AutoSize = true;
            this.sendingLabel.Location = new System.Drawing.Point(45, 256);
            this.sendingLabel.Name = "sendingLabel";
            this.sendingLabel.Size = new System.Drawing.Size(107, 15);
            this.sendingLabel.TabIndex = 7;
            this.sendingLabel.Text = "Sende Nachricht...";
            this.sendingLabel.Visible = false;
            // 
            // sendingCircle
            // 
            this.sendingCircle.Active = true;
            this.sendingCircle.Color = System.Drawing.Color.Blue;
            this.sendingCircle.InnerCircleRadius = 5;
            this.sendingCircle.Location = new System.Drawing.Point(3, 251);
            this.sendingCircle.Name = "sendingCircle";
            this.sendingCircle.NumberSpoke = 12;
            this.sendingCircle.OuterCircleRadius = 11;
            this.sendingCircle.RotationSpeed = 100;
            this.sendingCircle.Size = new System.Drawing.Size(36, 23);
            this.sendingCircle.SpokeThickness = 2;
            this.sendingCircle.StylePreset = TelegramsEvents.Gui.LoadingCircle.StylePresets.MacOSX;
            this.sendingCircle.TabIndex = 6;
            this.sendingCircle.Text = "loadingCircle1";
            this.sendingCircle.Visible = false;
            // 
            // bosMonGroupBox1
            // 
            this.bosMonGroupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.bosMonGroupBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // 
            // bosMonGroupBox1.ContentsPanel
            // 
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.sendBtn);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.label2);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.label1);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.recipientsTBox);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.messageTBox);
            this.bosMonGroupBox1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bosMonGroupBox1.ContentsPanel.Enabled = true;
            this.bosMonGroupBox1.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.bosMonGroupBox1.ContentsPanel.Name = "ContentPanel";
            this.bosMonGroupBox1.ContentsPanel.Size = new System.Drawing.Size(386, 212);
            this.bosMonGroupBox1.ContentsPanel.TabIndex = 3;
            this.bosMonGroupBox1.ContentsPanel.Visible = true;
            this.bosMonGroupBox1.Location = new System.Drawing.Point(3, 3);
            this.bosMonGroupBox1.Name = "bosMonGroupBox1";
            this.bosMonGroupBox1.Size = new System.Drawing.Size(388, 242);
            this.bosMonGroupBox1.TabIndex = 8;
            this.bosMonGroupBox1.Title = "Nachricht senden";
            // 
            // EMailTestDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeBtn;
            this.ClientSize = new System.Drawing.Size(394, 280);
            this.Controls.Add(this.bosMonGroupBox1);
            this.Controls.Add(this.sendingLabel);
            this.Controls.Add(this.sendingCircle);
            this.Controls.Add(this.closeBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EMailTestDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "E-Mail Einstellungen testen";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EMailTestDlg_FormClosing);
            this.Load += new System.EventHandler(this.EMailTestDlg_Load);
            this.bosMonGroupBox1.ContentsPanel.ResumeLayout(false);
            this.bosMonGroupBox1.ContentsPanel.PerformLayout();
            this.bosMonGroupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button closeBtn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox recipientsTBox;
        private System.Windows.Forms.TextBox messageTBox;
        private System.Windows.Forms.Button sendBtn;
        private LoadingCircle sendingCircle;
        private System.Windows.Forms.Label sendingLabel;
        private BosMon.Gui.BosMonSectionBox bosMonGroupBox1;
    }
}
