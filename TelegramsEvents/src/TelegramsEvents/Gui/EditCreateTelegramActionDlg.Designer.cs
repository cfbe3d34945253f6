namespace TelegramsEvents.Gui
{
    internal partial class EditCreateTelegramActionDlg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.actionEnabledCBox = new System.Windows.Forms.CheckBox();
            this.actionGBox = new System.Windows.Forms.GroupBox();
            this.fmsTelegramPanel = new System.Windows.Forms.GroupBox();
            this.fmsTextHelpPBox = new BosMon.Gui.HelpPictureBox();
            this.fmsDirectionCombo = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.fmsTBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.fmsMsgTBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.fmsStatusCBox = new System.Windows.Forms.ComboBox();
            this.pocsagTelegramPanel = new System.Windows.Forms.GroupBox();
            this.pocsagTextHelpPBox = new BosMon.Gui.HelpPictureBox();
            this.pocsagMsgTBox = new System.Windows.Forms.TextBox();
            this.pocsagTBox = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.pocsagFunctionCombo = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.panelLocationLbl = new System.Windows.Forms.Label();
            this.zveiTelegramPanel = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.zveiDtmfCombo = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.zveiTBox = new System.Windows.Forms.TextBox();
            this.telegramTypeCombo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.chanCombo = new System.Windows.Forms.ComboBox();
            this.formSizeLbl = new System.Windows.Forms.Label();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.actionGBox.SuspendLayout();
            this.fmsTelegramPanel.SuspendLayout();
            this.pocsagTelegramPanel.SuspendLayout();
            this.zveiTelegramPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // okBtn
            // 
            this.okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okBtn.Location = new System.Drawing.Point(731, 696);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 0;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(812, 696);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "Abbrechen";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // actionEnabledCBox
            // 
            this.actionEnabledCBox.AutoSize = true;
            this.actionEnabledCBox.Location = new System.Drawing.Point(12, 10);
            this.actionEnabledCBox.Name = "actionEnabledCBox";
            this.actionEnabledCBox.Size = new System.Drawing.Size(86, 19);
            this.actionEnabledCBox.TabIndex = 38;
            this.actionEnabledCBox.Text = "Aktion aktiv";
            this.actionEnabledCBox.UseVisualStyleBackColor = true;
            this.actionEnabledCBox.CheckedChanged += new System.EventHandler(this.actionEnabledCBox_CheckedChanged);
            // 
            // actionGBox
            // 
            this.actionGBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGBox.Controls.Add(this.fmsTelegramPanel);
            this.actionGBox.Controls.Add(this.pocsagTelegramPanel);
            this.actionGBox.Controls.Add(this.panelLocationLbl);
            this.actionGBox.Controls.Add(this.zveiTelegramPanel);
            this.actionGBox.Controls.Add(this.telegramTypeCombo);
            this.actionGBox.Controls.Add(this.label1);
            this.actionGBox.Controls.Add(this.label11);
            this.actionGBox.Controls.Add(this.chanCombo);
            this.actionGBox.Enabled = false;
            this.actionGBox.Location = new System.Drawing.Point(3, 12);
            this.actionGBox.Name = "actionGBox";
            this.actionGBox.Size = new System.Drawing.Size(886, 266);
            this.actionGBox.TabIndex = 47;
            this.actionGBox.TabStop = false;
            // 
            // fmsTelegramPanel
            // 
            this.fmsTelegramPanel.Controls.Add(this.fmsTextHelpPBox);
            this.fmsTelegramPanel.Controls.Add(this.fmsDirectionCombo);
            this.fmsTelegramPanel.Controls.Add(this.label3);
            this.fmsTelegramPanel.Controls.Add(this.label10);
            this.fmsTelegramPanel.Controls.Add(this.fmsTBox);
            this.fmsTelegramPanel.Controls.Add(this.label6);
            this.fmsTelegramPanel.Controls.Add(this.label4);
            this.fmsTelegramPanel.Controls.Add(this.fmsMsgTBox);
            this.fmsTelegramPanel.Controls.Add(this.label5);
            this.fmsTelegramPanel.Controls.Add(this.label14);
            this.fmsTelegramPanel.Controls.Add(this.fmsStatusCBox);
            this.fmsTelegramPanel.Location = new System.Drawing.Point(6, 108);
            this.fmsTelegramPanel.Name = "fmsTelegramPanel";
            this.fmsTelegramPanel.Size = new System.Drawing.Size(365, 135);
            this.fmsTelegramPanel.TabIndex = 49;
            this.fmsTelegramPanel.TabStop = false;
            this.fmsTelegramPanel.Text = "FMS";
            // 
            // fmsTextHelpPBox
            // 
            this.fmsTextHelpPBox.Location = new System.Drawing.Point(343, 90);
            this.fmsTextHelpPBox.Margin = new System.Windows.Forms.Padding(0);
            this.fmsTextHelpPBox.Name = "fmsTextHelpPBox";
            this.fmsTextHelpPBox.Size = new System.Drawing.Size(16, 16);
            this.fmsTextHelpPBox.TabIndex = 24;
            this.fmsTextHelpPBox.Click += new System.EventHandler<System.EventArgs>(this.fmsTextHelpPBox_Click);
            // 
            // fmsDirectionCombo
            // 
            this.fmsDirectionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fmsDirectionCombo.FormattingEnabled = true;
            this.fmsDirectionCombo.Items.AddRange(new object[] {
            "FZG -> LST",
            "LST -> FZG"});
            this.fmsDirectionCombo.Location = new System.Drawing.Point(84, 64);
            this.fmsDirectionCombo.Name = "fmsDirectionCombo";
            this.fmsDirectionCombo.Size = new System.Drawing.Size(100, 21);
            this.fmsDirectionCombo.TabIndex = 23;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(30, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(54, 15);
            this.label3.TabIndex = 12;
            this.label3.Text = "Adresse:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(25, 67);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(59, 15);
            this.label10.TabIndex = 22;
            this.label10.Text = "Richtung:";
            // 
            // fmsTBox
            // 
            this.fmsTBox.Location = new System.Drawing.Point(84, 15);
            this.fmsTBox.Name = "fmsTBox";
            this.fmsTBox.Size = new System.Drawing.Size(100, 20);
            this.fmsTBox.TabIndex = 13;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(81, 112);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(149, 15);
            this.label6.TabIndex = 21;
            this.label6.Text = "(Nur möglich bei Status A)";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(190, 18);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(98, 15);
            this.label4.TabIndex = 14;
            this.label4.Text = "(Bsp: 68214365)";
            // 
            // fmsMsgTBox
            // 
            this.fmsMsgTBox.Location = new System.Drawing.Point(84, 89);
            this.fmsMsgTBox.Name = "fmsMsgTBox";
            this.fmsMsgTBox.Size = new System.Drawing.Size(255, 20);
            this.fmsMsgTBox.TabIndex = 20;
            this.toolTip1.SetToolTip(this.fmsMsgTBox, "Nachricht des neuen Telegramms.\r\nDie Benutzung von Variablen ist möglich.");
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(38, 42);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 15);
            this.label5.TabIndex = 15;
            this.label5.Text = "Status:";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(22, 92);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(62, 15);
            this.label14.TabIndex = 19;
            this.label14.Text = "Nachricht:";
            // 
            // fmsStatusCBox
            // 
            this.fmsStatusCBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fmsStatusCBox.FormattingEnabled = true;
            this.fmsStatusCBox.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "A",
            "B",
            "C",
            "D",
            "E",
            "F"});
            this.fmsStatusCBox.Location = new System.Drawing.Point(84, 39);
            this.fmsStatusCBox.Name = "fmsStatusCBox";
            this.fmsStatusCBox.Size = new System.Drawing.Size(100, 21);
            this.fmsStatusCBox.TabIndex = 16;
            this.fmsStatusCBox.SelectedIndexChanged += new System.EventHandler(this.statusCBox_SelectedIndexChanged);
            // 
            // pocsagTelegramPanel
            // 
            this.pocsagTelegramPanel.Controls.Add(this.pocsagTextHelpPBox);
            this.pocsagTelegramPanel.Controls.Add(this.pocsagMsgTBox);
            this.pocsagTelegramPanel.Controls.Add(this.pocsagTBox);
            this.pocsagTelegramPanel.Controls.Add(this.label8);
            this.pocsagTelegramPanel.Controls.Add(this.label15);
            this.pocsagTelegramPanel.Controls.Add(this.pocsagFunctionCombo);
            this.pocsagTelegramPanel.Controls.Add(this.label13);
            this.pocsagTelegramPanel.Controls.Add(this.label12);
            this.pocsagTelegramPanel.Location = new System.Drawing.Point(359, 125);
            this.pocsagTelegramPanel.Name = "pocsagTelegramPanel";
            this.pocsagTelegramPanel.Size = new System.Drawing.Size(365, 135);
            this.pocsagTelegramPanel.TabIndex = 21;
            this.pocsagTelegramPanel.TabStop = false;
            this.pocsagTelegramPanel.Text = "Pocsag";
            // 
            // pocsagTextHelpPBox
            // 
            this.pocsagTextHelpPBox.Location = new System.Drawing.Point(335, 99);
            this.pocsagTextHelpPBox.Margin = new System.Windows.Forms.Padding(0);
            this.pocsagTextHelpPBox.Name = "pocsagTextHelpPBox";
            this.pocsagTextHelpPBox.Size = new System.Drawing.Size(16, 16);
            this.pocsagTextHelpPBox.TabIndex = 25;
            this.pocsagTextHelpPBox.Click += new System.EventHandler<System.EventArgs>(this.pocsagTextHelpPBox_Click);
            // 
            // pocsagMsgTBox
            // 
            this.pocsagMsgTBox.Location = new System.Drawing.Point(84, 98);
            this.pocsagMsgTBox.Name = "pocsagMsgTBox";
            this.pocsagMsgTBox.Size = new System.Drawing.Size(248, 20);
            this.pocsagMsgTBox.TabIndex = 29;
            this.toolTip1.SetToolTip(this.pocsagMsgTBox, "Nachricht des neuen Telegramms.\r\nDie Benutzung von Variablen ist möglich.");
            // 
            // pocsagTBox
            // 
            this.pocsagTBox.Location = new System.Drawing.Point(84, 15);
            this.pocsagTBox.Name = "pocsagTBox";
            this.pocsagTBox.Size = new System.Drawing.Size(100, 20);
            this.pocsagTBox.TabIndex = 22;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(22, 102);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(62, 15);
            this.label8.TabIndex = 28;
            this.label8.Text = "Nachricht:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(30, 18);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(54, 15);
            this.label15.TabIndex = 21;
            this.label15.Text = "Adresse:";
            // 
            // pocsagFunctionCombo
            // 
            this.pocsagFunctionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pocsagFunctionCombo.FormattingEnabled = true;
            this.pocsagFunctionCombo.Items.AddRange(new object[] {
            "a",
            "b",
            "c",
            "d"});
            this.pocsagFunctionCombo.Location = new System.Drawing.Point(84, 41);
            this.pocsagFunctionCombo.Name = "pocsagFunctionCombo";
            this.pocsagFunctionCombo.Size = new System.Drawing.Size(100, 21);
            this.pocsagFunctionCombo.TabIndex = 25;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(198, 18);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(91, 15);
            this.label13.TabIndex = 23;
            this.label13.Text = "(Bsp: 0123123)";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(27, 44);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(57, 15);
            this.label12.TabIndex = 24;
            this.label12.Text = "Funktion:";
            // 
            // panelLocationLbl
            // 
            this.panelLocationLbl.AutoSize = true;
            this.panelLocationLbl.Location = new System.Drawing.Point(6, 80);
            this.panelLocationLbl.Name = "panelLocationLbl";
            this.panelLocationLbl.Size = new System.Drawing.Size(31, 15);
            this.panelLocationLbl.TabIndex = 0;
            this.panelLocationLbl.Text = "6,10";
            this.panelLocationLbl.Visible = false;
            // 
            // zveiTelegramPanel
            // 
            this.zveiTelegramPanel.Controls.Add(this.label9);
            this.zveiTelegramPanel.Controls.Add(this.zveiDtmfCombo);
            this.zveiTelegramPanel.Controls.Add(this.label7);
            this.zveiTelegramPanel.Controls.Add(this.label2);
            this.zveiTelegramPanel.Controls.Add(this.zveiTBox);
            this.zveiTelegramPanel.Location = new System.Drawing.Point(365, 13);
            this.zveiTelegramPanel.Name = "zveiTelegramPanel";
            this.zveiTelegramPanel.Size = new System.Drawing.Size(365, 135);
            this.zveiTelegramPanel.TabIndex = 12;
            this.zveiTelegramPanel.TabStop = false;
            this.zveiTelegramPanel.Visible = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(38, 43);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(46, 15);
            this.label9.TabIndex = 30;
            this.label9.Text = "Sirene:";
            // 
            // zveiDtmfCombo
            // 
            this.zveiDtmfCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.zveiDtmfCombo.FormattingEnabled = true;
            this.zveiDtmfCombo.Items.AddRange(new object[] {
            "Keine",
            "Feuer",
            "Probe",
            "Zivilwarnung",
            "Zivilalarm",
            "Entwarnung"});
            this.zveiDtmfCombo.Location = new System.Drawing.Point(86, 40);
            this.zveiDtmfCombo.Name = "zveiDtmfCombo";
            this.zveiDtmfCombo.Size = new System.Drawing.Size(100, 21);
            this.zveiDtmfCombo.TabIndex = 30;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(30, 18);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(54, 15);
            this.label7.TabIndex = 9;
            this.label7.Text = "Adresse:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(192, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 15);
            this.label2.TabIndex = 10;
            this.label2.Text = "(Bsp: 12000)";
            // 
            // zveiTBox
            // 
            this.zveiTBox.Location = new System.Drawing.Point(86, 15);
            this.zveiTBox.Name = "zveiTBox";
            this.zveiTBox.Size = new System.Drawing.Size(100, 20);
            this.zveiTBox.TabIndex = 8;
            // 
            // telegramTypeCombo
            // 
            this.telegramTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.telegramTypeCombo.FormattingEnabled = true;
            this.telegramTypeCombo.Items.AddRange(new object[] {
            "FMS",
            "Pocsag",
            "ZVEI"});
            this.telegramTypeCombo.Location = new System.Drawing.Point(90, 53);
            this.telegramTypeCombo.Name = "telegramTypeCombo";
            this.telegramTypeCombo.Size = new System.Drawing.Size(121, 21);
            this.telegramTypeCombo.TabIndex = 20;
            this.telegramTypeCombo.SelectedIndexChanged += new System.EventHandler(this.telegramTypeCombo_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 15);
            this.label1.TabIndex = 19;
            this.label1.Text = "Telegrammtyp:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 29);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(88, 15);
            this.label11.TabIndex = 18;
            this.label11.Text = "Ausgabekanal:";
            // 
            // chanCombo
            // 
            this.chanCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.chanCombo.FormattingEnabled = true;
            this.chanCombo.Items.AddRange(new object[] {
            "Laufschrift"});
            this.chanCombo.Location = new System.Drawing.Point(90, 26);
            this.chanCombo.Name = "chanCombo";
            this.chanCombo.Size = new System.Drawing.Size(121, 21);
            this.chanCombo.TabIndex = 17;
            // 
            // formSizeLbl
            // 
            this.formSizeLbl.AutoSize = true;
            this.formSizeLbl.Location = new System.Drawing.Point(430, 360);
            this.formSizeLbl.Name = "formSizeLbl";
            this.formSizeLbl.Size = new System.Drawing.Size(55, 15);
            this.formSizeLbl.TabIndex = 48;
            this.formSizeLbl.Text = "400x300";
            // 
            // EditCreateTelegramActionDlg
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(893, 729);
            this.Controls.Add(this.formSizeLbl);
            this.Controls.Add(this.actionEnabledCBox);
            this.Controls.Add(this.actionGBox);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditCreateTelegramActionDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Ereignis bearbeiten";
            this.Load += new System.EventHandler(this.EditCreateTelegramActionDlg_Load);
            this.actionGBox.ResumeLayout(false);
            this.actionGBox.PerformLayout();
            this.fmsTelegramPanel.ResumeLayout(false);
            this.fmsTelegramPanel.PerformLayout();
            this.pocsagTelegramPanel.ResumeLayout(false);
            this.pocsagTelegramPanel.PerformLayout();
            this.zveiTelegramPanel.ResumeLayout(false);
            this.zveiTelegramPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.CheckBox actionEnabledCBox;
        private System.Windows.Forms.GroupBox actionGBox;
        private System.Windows.Forms.CheckBox recordRetriggerCheckBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox chanCombo;
        private System.Windows.Forms.ComboBox telegramTypeCombo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox fmsMsgTBox;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox fmsStatusCBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox fmsTBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox zveiTBox;
        private System.Windows.Forms.TextBox pocsagMsgTBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox pocsagFunctionCombo;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox pocsagTBox;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label formSizeLbl;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox fmsDirectionCombo;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label panelLocationLbl;
        private System.Windows.Forms.GroupBox pocsagTelegramPanel;
        private System.Windows.Forms.GroupBox zveiTelegramPanel;
        private System.Windows.Forms.GroupBox fmsTelegramPanel;
        private BosMon.Gui.HelpPictureBox fmsTextHelpPBox;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private BosMon.Gui.HelpPictureBox pocsagTextHelpPBox;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox zveiDtmfCombo;
    }
}
