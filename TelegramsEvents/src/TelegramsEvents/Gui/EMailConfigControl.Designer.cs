namespace TelegramsEvents.Gui {
    partial class EMailConfigControl {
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

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.testBtn = new System.Windows.Forms.Button();
            this.mailDefaultPortLabel = new System.Windows.Forms.Label();
            this.encryptionCombo = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.passwordTBox = new System.Windows.Forms.TextBox();
            this.usernameTBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.mailFromTBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.mailPortTBox = new System.Windows.Forms.TextBox();
            this.mailServerTBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.bosMonGroupBox1 = new BosMon.Gui.BosMonSectionBox();
            this.authCheckGroupBox = new BosMon.Gui.BosMonSectionCheckBox();
            this.bosMonGroupBox1.ContentsPanel.SuspendLayout();
            this.bosMonGroupBox1.SuspendLayout();
            this.authCheckGroupBox.ContentsPanel.SuspendLayout();
            this.authCheckGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // testBtn
            // 
            this.testBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.testBtn.Location = new System.Drawing.Point(532, 265);
            this.testBtn.Name = "testBtn";
            this.testBtn.Size = new System.Drawing.Size(75, 23);
            this.testBtn.TabIndex = 16;
            this.testBtn.Text = "Testen...";
            this.testBtn.UseVisualStyleBackColor = true;
            this.testBtn.Click += new System.EventHandler(this.testBtn_Click);
            // 
            // mailDefaultPortLabel
            // 
            this.mailDefaultPortLabel.AutoSize = true;
            this.mailDefaultPortLabel.Location = new System.Drawing.Point(172, 67);
            this.mailDefaultPortLabel.Name = "mailDefaultPortLabel";
            this.mailDefaultPortLabel.Size = new System.Drawing.Size(77, 15);
            this.mailDefaultPortLabel.TabIndex = 7;
            this.mailDefaultPortLabel.Text = "Standard: 25";
            // 
            // encryptionCombo
            // 
            this.encryptionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.encryptionCombo.FormattingEnabled = true;
            this.encryptionCombo.Items.AddRange(new object[] {
            "Automatisch",
            "Keine",
            "STARTTLS",
            "SSL/TLS"});
            this.encryptionCombo.Location = new System.Drawing.Point(118, 90);
            this.encryptionCombo.Name = "encryptionCombo";
            this.encryptionCombo.Size = new System.Drawing.Size(259, 21);
            this.encryptionCombo.TabIndex = 9;
            this.encryptionCombo.SelectedIndexChanged += new System.EventHandler(this.encryptionCombo_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(11, 93);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(100, 15);
            this.label6.TabIndex = 8;
            this.label6.Text = "Verschlüsselung:";
            // 
            // passwordTBox
            // 
            this.passwordTBox.Location = new System.Drawing.Point(118, 41);
            this.passwordTBox.Name = "passwordTBox";
            this.passwordTBox.PasswordChar = '*';
            this.passwordTBox.Size = new System.Drawing.Size(259, 20);
            this.passwordTBox.TabIndex = 15;
            this.passwordTBox.TextChanged += new System.EventHandler(this.passwordTBox_TextChanged);
            // 
            // usernameTBox
            // 
            this.usernameTBox.Location = new System.Drawing.Point(118, 10);
            this.usernameTBox.Name = "usernameTBox";
            this.usernameTBox.Size = new System.Drawing.Size(259, 20);
            this.usernameTBox.TabIndex = 13;
            this.usernameTBox.TextChanged += new System.EventHandler(this.usernameTBox_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(45, 44);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 15);
            this.label5.TabIndex = 14;
            this.label5.Text = "Passwort:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(20, 13);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(91, 15);
            this.label4.TabIndex = 12;
            this.label4.Text = "Benutzername:";
            // 
            // mailFromTBox
            // 
            this.mailFromTBox.Location = new System.Drawing.Point(118, 8);
            this.mailFromTBox.Name = "mailFromTBox";
            this.mailFromTBox.Size = new System.Drawing.Size(259, 20);
            this.mailFromTBox.TabIndex = 2;
            this.mailFromTBox.TextChanged += new System.EventHandler(this.mailFromTBox_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 11);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 15);
            this.label3.TabIndex = 1;
            this.label3.Text = "E-Mail Absender:";
            // 
            // mailPortTBox
            // 
            this.mailPortTBox.Location = new System.Drawing.Point(118, 64);
            this.mailPortTBox.Name = "mailPortTBox";
            this.mailPortTBox.Size = new System.Drawing.Size(48, 20);
            this.mailPortTBox.TabIndex = 6;
            this.mailPortTBox.TextChanged += new System.EventHandler(this.mailPortTBox_TextChanged);
            // 
            // mailServerTBox
            // 
            this.mailServerTBox.Location = new System.Drawing.Point(118, 37);
            this.mailServerTBox.Name = "mailServerTBox";
            this.mailServerTBox.Size = new System.Drawing.Size(259, 20);
            this.mailServerTBox.TabIndex = 4;
            this.mailServerTBox.TextChanged += new System.EventHandler(this.mailServerTBox_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(69, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 15);
            this.label2.TabIndex = 5;
            this.label2.Text = "Port:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(57, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 15);
            this.label1.TabIndex = 3;
            this.label1.Text = "Server:";
            // 
            // bosMonGroupBox1
            // 
            this.bosMonGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // bosMonGroupBox1.ContentsPanel
            // 
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.label3);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.mailFromTBox);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.mailDefaultPortLabel);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.mailPortTBox);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.mailServerTBox);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.encryptionCombo);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.label2);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.label1);
            this.bosMonGroupBox1.ContentsPanel.Controls.Add(this.label6);
            this.bosMonGroupBox1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bosMonGroupBox1.ContentsPanel.Enabled = true;
            this.bosMonGroupBox1.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.bosMonGroupBox1.ContentsPanel.Name = "ContentPanel";
            this.bosMonGroupBox1.ContentsPanel.Size = new System.Drawing.Size(604, 120);
            this.bosMonGroupBox1.ContentsPanel.TabIndex = 3;
            this.bosMonGroupBox1.ContentsPanel.Visible = true;
            this.bosMonGroupBox1.Location = new System.Drawing.Point(3, 3);
            this.bosMonGroupBox1.Name = "bosMonGroupBox1";
            this.bosMonGroupBox1.Size = new System.Drawing.Size(604, 148);
            this.bosMonGroupBox1.TabIndex = 17;
            this.bosMonGroupBox1.Title = "Servereinstellungen";
            // 
            // authCheckGroupBox
            // 
            this.authCheckGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.authCheckGroupBox.Checked = false;
            // 
            // authCheckGroupBox.ContentsPanel
            // 
            this.authCheckGroupBox.ContentsPanel.Controls.Add(this.passwordTBox);
            this.authCheckGroupBox.ContentsPanel.Controls.Add(this.label4);
            this.authCheckGroupBox.ContentsPanel.Controls.Add(this.usernameTBox);
            this.authCheckGroupBox.ContentsPanel.Controls.Add(this.label5);
            this.authCheckGroupBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.authCheckGroupBox.ContentsPanel.Enabled = true;
            this.authCheckGroupBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.authCheckGroupBox.ContentsPanel.Name = "ContentPanel";
            this.authCheckGroupBox.ContentsPanel.Size = new System.Drawing.Size(604, 74);
            this.authCheckGroupBox.ContentsPanel.TabIndex = 3;
            this.authCheckGroupBox.ContentsPanel.Visible = true;
            this.authCheckGroupBox.Location = new System.Drawing.Point(3, 157);
            this.authCheckGroupBox.Name = "authCheckGroupBox";
            this.authCheckGroupBox.Size = new System.Drawing.Size(604, 102);
            this.authCheckGroupBox.TabIndex = 18;
            this.authCheckGroupBox.Title = "Authentifizierung erforderlich";
            this.authCheckGroupBox.CheckedChanged += new System.EventHandler(this.authCheckGroupBox_CheckedChanged);
            // 
            // EMailConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.authCheckGroupBox);
            this.Controls.Add(this.bosMonGroupBox1);
            this.Controls.Add(this.testBtn);
            this.Name = "EMailConfigControl";
            this.Size = new System.Drawing.Size(610, 455);
            this.bosMonGroupBox1.ContentsPanel.ResumeLayout(false);
            this.bosMonGroupBox1.ContentsPanel.PerformLayout();
            this.bosMonGroupBox1.ResumeLayout(false);
            this.authCheckGroupBox.ContentsPanel.ResumeLayout(false);
            this.authCheckGroupBox.ContentsPanel.PerformLayout();
            this.authCheckGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
