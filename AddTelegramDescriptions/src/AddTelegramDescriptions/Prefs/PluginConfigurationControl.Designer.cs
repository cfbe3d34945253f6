namespace AddTelegramDescriptions.Prefs
{
    partial class PluginConfigurationControl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox databasesCombo;
        private System.Windows.Forms.Button databaseSettingsBtn;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox refreshGroupBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox dbRefreshIntervalCombo;
        private System.Windows.Forms.Label label4;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.databaseSettingsBtn = new System.Windows.Forms.Button();
            this.databasesCombo = new System.Windows.Forms.ComboBox();
            this.refreshGroupBox = new System.Windows.Forms.GroupBox();
            this.dbRefreshIntervalCombo = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.refreshGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 78);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Datenbank:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.databaseSettingsBtn);
            this.groupBox1.Controls.Add(this.databasesCombo);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(394, 114);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Datenbank";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(336, 39);
            this.label2.TabIndex = 3;
            this.label2.Text = "Alle Telegrammbeschreibungen werden in einer Datenbank abgelegt.\r\nGeben Sie nachfo" +
    "lgend die Datenbank an, in der die Beschreibungen\r\ngespeichert werden sollen.";
            // 
            // databaseSettingsBtn
            // 
            this.databaseSettingsBtn.Location = new System.Drawing.Point(255, 73);
            this.databaseSettingsBtn.Name = "databaseSettingsBtn";
            this.databaseSettingsBtn.Size = new System.Drawing.Size(90, 23);
            this.databaseSettingsBtn.TabIndex = 2;
            this.databaseSettingsBtn.Text = "Einstellungen...";
            this.databaseSettingsBtn.UseVisualStyleBackColor = true;
            this.databaseSettingsBtn.Visible = false;
            this.databaseSettingsBtn.Click += new System.EventHandler(this.databaseSettingsBtn_Click);
            // 
            // databasesCombo
            // 
            this.databasesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.databasesCombo.FormattingEnabled = true;
            this.databasesCombo.Location = new System.Drawing.Point(78, 75);
            this.databasesCombo.Name = "databasesCombo";
            this.databasesCombo.Size = new System.Drawing.Size(171, 21);
            this.databasesCombo.TabIndex = 1;
            this.databasesCombo.SelectedIndexChanged += new System.EventHandler(this.databasesCombo_SelectedIndexChanged);
            // 
            // refreshGroupBox
            // 
            this.refreshGroupBox.Controls.Add(this.dbRefreshIntervalCombo);
            this.refreshGroupBox.Controls.Add(this.label4);
            this.refreshGroupBox.Controls.Add(this.label3);
            this.refreshGroupBox.Location = new System.Drawing.Point(3, 124);
            this.refreshGroupBox.Name = "refreshGroupBox";
            this.refreshGroupBox.Size = new System.Drawing.Size(394, 131);
            this.refreshGroupBox.TabIndex = 2;
            this.refreshGroupBox.TabStop = false;
            // 
            // dbRefreshIntervalCombo
            // 
            this.dbRefreshIntervalCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dbRefreshIntervalCombo.FormattingEnabled = true;
            this.dbRefreshIntervalCombo.Items.AddRange(new object[] {
            "Bei Programmstart",
            "Jede Minute",
            "Alle 5 Minuten",
            "Alle 10 Minuten",
            "Alle 30 Minuten",
            "Alle 60 Minuten"});
            this.dbRefreshIntervalCombo.Location = new System.Drawing.Point(78, 82);
            this.dbRefreshIntervalCombo.Name = "dbRefreshIntervalCombo";
            this.dbRefreshIntervalCombo.Size = new System.Drawing.Size(171, 21);
            this.dbRefreshIntervalCombo.TabIndex = 2;
            this.dbRefreshIntervalCombo.SelectedIndexChanged += new System.EventHandler(this.dbRefreshIntervalCombo_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(25, 85);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(47, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Intervall:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(310, 39);
            this.label3.TabIndex = 0;
            this.label3.Text = "BosMon kann in regelmäßigen Intervallen die Datenbank auf\r\nVeränderung prüfen, um" +
    " ggf. von einer anderen BosMon-Instanz\r\ngeänderte Einträge lokal zu aktualisieren";
            // 
            // PluginConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.refreshGroupBox);
            this.Controls.Add(this.groupBox1);
            this.Name = "PluginConfigurationControl";
            this.Size = new System.Drawing.Size(400, 350);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.refreshGroupBox.ResumeLayout(false);
            this.refreshGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
