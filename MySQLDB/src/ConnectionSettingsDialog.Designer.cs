    /// <summary>
    /// Verantwortlich für die Verwaltung des Verbindungsdialogfelds.
    /// </summary>
    internal sealed partial class ConnectionSettingsDialog : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Gibt diese Instanz der Klasse <see cref="ConnectionSettingsDialog" /> frei.
        /// </summary>
        /// <param name="disposing">
        ///     <see langword="true" />, wenn die verwalteten Ressourcen entfernt werden sollen; andernfalls
        ///     <see langword="false" />.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components is not null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Initialisiert die Komponente.
        /// Der Inhalt der Methode kann nicht vom Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            OKButton = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            labelName = new System.Windows.Forms.Label();
            labelServer = new System.Windows.Forms.Label();
            labelDatabase = new System.Windows.Forms.Label();
            labelPort = new System.Windows.Forms.Label();
            labelUserID = new System.Windows.Forms.Label();
            txtbName = new System.Windows.Forms.TextBox();
            txtbServer = new System.Windows.Forms.TextBox();
            txtbDatabase = new System.Windows.Forms.TextBox();
            labelDoubleA = new System.Windows.Forms.Label();
            txtbPort = new System.Windows.Forms.TextBox();
            txtbUserID = new System.Windows.Forms.TextBox();
            txtbPassword = new System.Windows.Forms.TextBox();
            groupBox2 = new System.Windows.Forms.GroupBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox2.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // OKButton
            // 
            OKButton.Location = new System.Drawing.Point(176, 219);
            OKButton.Name = "OKButton";
            OKButton.Size = new System.Drawing.Size(75, 23);
            OKButton.TabIndex = 14;
            OKButton.Text = "OK(&O)";
            OKButton.UseVisualStyleBackColor = true;
            OKButton.Click += OnClickOKButton;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(257, 219);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 15;
            btnCancel.Text = "Abbrechen";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += OnClickCancelButton;
            // 
            // labelName
            // 
            labelName.AutoSize = true;
            labelName.Location = new System.Drawing.Point(42, 22);
            labelName.Name = "labelName";
            labelName.Size = new System.Drawing.Size(38, 13);
            labelName.TabIndex = 1;
            labelName.Text = "Name:";
            // 
            // labelServer
            // 
            labelServer.AutoSize = true;
            labelServer.Location = new System.Drawing.Point(48, 25);
            labelServer.Name = "labelServer";
            labelServer.Size = new System.Drawing.Size(32, 13);
            labelServer.TabIndex = 4;
            labelServer.Text = "Host:";
            // 
            // labelDatabase
            // 
            labelDatabase.AutoSize = true;
            labelDatabase.Location = new System.Drawing.Point(17, 51);
            labelDatabase.Name = "labelDatabase";
            labelDatabase.Size = new System.Drawing.Size(63, 13);
            labelDatabase.TabIndex = 8;
            labelDatabase.Text = "Datenbank:";
            // 
            // labelPort
            // 
            labelPort.AutoSize = true;
            labelPort.Location = new System.Drawing.Point(2, 77);
            labelPort.Name = "labelPort";
            labelPort.Size = new System.Drawing.Size(78, 13);
            labelPort.TabIndex = 10;
            labelPort.Text = "Port (optional):";
            // 
            // labelUserID
            // 
            labelUserID.AutoSize = true;
            labelUserID.Location = new System.Drawing.Point(27, 103);
            labelUserID.Name = "labelUserID";
            labelUserID.Size = new System.Drawing.Size(53, 13);
            labelUserID.TabIndex = 12;
            labelUserID.Text = "Benutzer:";
            // 
            // txtbName
            // 
            txtbName.Location = new System.Drawing.Point(89, 19);
            txtbName.Name = "txtbName";
            txtbName.Size = new System.Drawing.Size(139, 20);
            txtbName.TabIndex = 2;
            txtbName.TextChanged += OnTextChangedName;
            txtbName.Leave += OnLeaveName;
            // 
            // txtbServer
            // 
            txtbServer.Location = new System.Drawing.Point(89, 22);
            txtbServer.Name = "txtbServer";
            txtbServer.Size = new System.Drawing.Size(139, 20);
            txtbServer.TabIndex = 5;
            txtbServer.TextChanged += OnTextChangedServer;
            txtbServer.Leave += OnLeaveServer;
            // 
            // txtbDatabase
            // 
            txtbDatabase.Location = new System.Drawing.Point(89, 48);
            txtbDatabase.Name = "txtbDatabase";
            txtbDatabase.Size = new System.Drawing.Size(139, 20);
            txtbDatabase.TabIndex = 9;
            txtbDatabase.TextChanged += OnTextChangedDatabase;
            txtbDatabase.Leave += OnEnterDatabase;
            // 
            // labelDoubleA
            // 
            labelDoubleA.AutoSize = true;
            labelDoubleA.Location = new System.Drawing.Point(234, 25);
            labelDoubleA.Name = "labelDoubleA";
            labelDoubleA.Size = new System.Drawing.Size(29, 13);
            labelDoubleA.TabIndex = 6;
            labelDoubleA.Text = "I   I";
            // 
            // txtbPort
            // 
            txtbPort.Location = new System.Drawing.Point(269, 22);
            txtbPort.Name = "txtbPort";
            txtbPort.Size = new System.Drawing.Size(53, 20);
            txtbPort.TabIndex = 7;
            txtbPort.TextChanged += OnTextChangedPort;
            txtbPort.Leave += OnLeavePort;
            // 
            // txtbUserID
            // 
            txtbUserID.Location = new System.Drawing.Point(89, 74);
            txtbUserID.Name = "txtbUserID";
            txtbUserID.Size = new System.Drawing.Size(139, 20);
            txtbUserID.TabIndex = 11;
            txtbUserID.TextChanged += OnTextChangedUserID;
            txtbUserID.Leave += OnLeaveUserID;
            // 
            // txtbPassword
            // 
            txtbPassword.Location = new System.Drawing.Point(89, 100);
            txtbPassword.Name = "txtbPassword";
            txtbPassword.PasswordChar = '#';
            txtbPassword.Size = new System.Drawing.Size(139, 20);
            txtbPassword.TabIndex = 13;
            txtbPassword.TextChanged += OnTextChangedPassword;
            txtbPassword.Leave += OnLeavePassword;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(labelName);
            groupBox2.Controls.Add(txtbName);
            groupBox2.Location = new System.Drawing.Point(3, 5);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(329, 53);
            groupBox2.TabIndex = 0;
            groupBox2.TabStop = false;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(txtbServer);
            groupBox1.Controls.Add(txtbPassword);
            groupBox1.Controls.Add(labelServer);
            groupBox1.Controls.Add(txtbUserID);
            groupBox1.Controls.Add(labelDatabase);
            groupBox1.Controls.Add(txtbDatabase);
            groupBox1.Controls.Add(labelPort);
            groupBox1.Controls.Add(txtbPort);
            groupBox1.Controls.Add(labelUserID);
            groupBox1.Controls.Add(labelDoubleA);
            groupBox1.Location = new System.Drawing.Point(3, 64);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(329, 138);
            groupBox1.TabIndex = 3;
            groupBox1.TabStop = false;
            groupBox1.Text = "Server";
            // 
            // ConnectionSettingsDialog
            // 
            AcceptButton = OKButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(334, 246);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(btnCancel);
            Controls.Add(OKButton);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConnectionDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "MySQL-Verbindung";
            Load += OnLoad;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Die vom Dialog verwendeten Komponenten.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Der Button 'OK' auf dem Verbindungsdialogfeld.
        /// </summary>
        private global::System.Windows.Forms.Button OKButton;

        /// <summary>
        /// Der Button 'Abbrechen' auf dem Verbindungsdialogfeld.
        /// </summary>
        private global::System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Das Bezeichnungssteuerelement 'Name'.
        /// </summary>
        private global::System.Windows.Forms.Label labelName;

        /// <summary>
        /// Das Bezeichnungssteuerelement 'Host'.
        /// </summary>
        private global::System.Windows.Forms.Label labelServer;

        /// <summary>
        /// Das Bezeichnungssteuerelement 'Datenbank'.
        /// </summary>
        private global::System.Windows.Forms.Label labelDatabase;

        /// <summary>
        /// Das Bezeichnungssteuerelement 'Port'.
        /// </summary>
        private global::System.Windows.Forms.Label labelPort;

        /// <summary>
        /// Das Bezeichnungssteuerelement 'Benutzer'.
        /// </summary>
        private global::System.Windows.Forms.Label labelUserID;

        /// <summary>
        /// Das Textfeld, um den Namen für die anzuzeigende Verbindung einzugeben.
        /// </summary>
        private global::System.Windows.Forms.TextBox txtbName;

        /// <summary>
        /// Das Textfeld, um den Namen des Servers, mit dem sich verbunden werden soll, einzugeben.
        /// </summary>
        private global::System.Windows.Forms.TextBox txtbServer;

        /// <summary>
        /// Das Textfeld, um den Namen der Datenbank, mit der eine Verbindung hergestellt werden soll, einzugeben.
        /// </summary>
        private global::System.Windows.Forms.TextBox txtbDatabase;

        /// <summary>
        /// Das Textfeld, um den Benutzernamen für die Verbindung einzugeben.
        /// </summary>
        private global::System.Windows.Forms.TextBox txtbUserID;

        /// <summary>
        /// Das Textfeld, um das Passwort für die Verbindung einzugeben.
        /// </summary>
        private global::System.Windows.Forms.TextBox txtbPassword;

        private System.Windows.Forms.Label labelDoubleA;
        private System.Windows.Forms.TextBox txtbPort;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
    }
