internal sealed partial class SettingsForm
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
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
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
        this.btOK = new System.Windows.Forms.Button();
        this.btCancel = new System.Windows.Forms.Button();
        this.cbEnable = new System.Windows.Forms.CheckBox();
        this.gbOptions = new System.Windows.Forms.GroupBox();
        this.tbApiKey = new System.Windows.Forms.TextBox();
        this.lbPassword = new System.Windows.Forms.Label();
        this.gbCallData = new System.Windows.Forms.GroupBox();
        this.tbCallerCode = new System.Windows.Forms.TextBox();
        this.tbID = new System.Windows.Forms.TextBox();
        this.tbAgencyID = new System.Windows.Forms.TextBox();
        this.tbRegEx = new System.Windows.Forms.TextBox();
        this.label1 = new System.Windows.Forms.Label();
        this.lbId = new System.Windows.Forms.Label();
        this.lbRegEx = new System.Windows.Forms.Label();
        this.lbAgencyID = new System.Windows.Forms.Label();
        this.gbOptions.SuspendLayout();
        this.gbCallData.SuspendLayout();
        this.SuspendLayout();
        // 
        // btOK
        // 
        this.btOK.Location = new System.Drawing.Point(360, 294);
        this.btOK.Name = "btOK";
        this.btOK.Size = new System.Drawing.Size(75, 23);
        this.btOK.TabIndex = 0;
        this.btOK.Text = "Toepassen";
        this.btOK.UseVisualStyleBackColor = true;
        this.btOK.Click += new System.EventHandler(this.btnOK_Click);
        // 
        // btCancel
        // 
        this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btCancel.Location = new System.Drawing.Point(441, 294);
        this.btCancel.Name = "btCancel";
        this.btCancel.Size = new System.Drawing.Size(75, 23);
        this.btCancel.TabIndex = 1;
        this.btCancel.Text = "Annuleren";
        this.btCancel.UseVisualStyleBackColor = true;
        this.btCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // cbEnable
        // 
        this.cbEnable.AutoSize = true;
        this.cbEnable.Location = new System.Drawing.Point(13, 11);
        this.cbEnable.Name = "cbEnable";
        this.cbEnable.Size = new System.Drawing.Size(82, 17);
        this.cbEnable.TabIndex = 38;
        this.cbEnable.Text = "Gebruiken";
        this.cbEnable.UseVisualStyleBackColor = true;
        this.cbEnable.CheckedChanged += new System.EventHandler(this.cbEnable_CheckedChanged);
        // 
        // gbOptions
        // 
        this.gbOptions.Controls.Add(this.tbApiKey);
        this.gbOptions.Controls.Add(this.lbPassword);
        this.gbOptions.Enabled = false;
        this.gbOptions.Location = new System.Drawing.Point(3, 34);
        this.gbOptions.Name = "gbOptions";
        this.gbOptions.Size = new System.Drawing.Size(513, 82);
        this.gbOptions.TabIndex = 47;
        this.gbOptions.TabStop = false;
        this.gbOptions.Text = "Authentificatie";
        // 
        // tbApiKey
        // 
        this.tbApiKey.Location = new System.Drawing.Point(171, 32);
        this.tbApiKey.Name = "tbApiKey";
        this.tbApiKey.Size = new System.Drawing.Size(315, 20);
        this.tbApiKey.TabIndex = 9;
        // 
        // lbPassword
        // 
        this.lbPassword.AutoSize = true;
        this.lbPassword.Location = new System.Drawing.Point(29, 35);
        this.lbPassword.Name = "lbPassword";
        this.lbPassword.Size = new System.Drawing.Size(136, 13);
        this.lbPassword.TabIndex = 7;
        this.lbPassword.Text = "Fireboard Agency API Key";
        // 
        // gbCallData
        // 
        this.gbCallData.Controls.Add(this.tbCallerCode);
        this.gbCallData.Controls.Add(this.tbID);
        this.gbCallData.Controls.Add(this.tbAgencyID);
        this.gbCallData.Controls.Add(this.tbRegEx);
        this.gbCallData.Controls.Add(this.label1);
        this.gbCallData.Controls.Add(this.lbId);
        this.gbCallData.Controls.Add(this.lbRegEx);
        this.gbCallData.Controls.Add(this.lbAgencyID);
        this.gbCallData.Location = new System.Drawing.Point(3, 123);
        this.gbCallData.Name = "gbCallData";
        this.gbCallData.Size = new System.Drawing.Size(513, 165);
        this.gbCallData.TabIndex = 48;
        this.gbCallData.TabStop = false;
        this.gbCallData.Text = "Oproepgegevens";
        // 
        // tbCallerCode
        // 
        this.tbCallerCode.Location = new System.Drawing.Point(132, 109);
        this.tbCallerCode.Name = "tbCallerCode";
        this.tbCallerCode.Size = new System.Drawing.Size(354, 20);
        this.tbCallerCode.TabIndex = 7;
        // 
        // tbID
        // 
        this.tbID.Location = new System.Drawing.Point(132, 83);
        this.tbID.Name = "tbID";
        this.tbID.Size = new System.Drawing.Size(354, 20);
        this.tbID.TabIndex = 6;
        // 
        // tbAgencyID
        // 
        this.tbAgencyID.Location = new System.Drawing.Point(132, 57);
        this.tbAgencyID.Name = "tbAgencyID";
        this.tbAgencyID.Size = new System.Drawing.Size(354, 20);
        this.tbAgencyID.TabIndex = 5;
        // 
        // tbRegEx
        // 
        this.tbRegEx.Location = new System.Drawing.Point(132, 31);
        this.tbRegEx.Name = "tbRegEx";
        this.tbRegEx.Size = new System.Drawing.Size(354, 20);
        this.tbRegEx.TabIndex = 4;
        // 
        // lbId
        // 
        this.lbId.AutoSize = true;
        this.lbId.Location = new System.Drawing.Point(50, 86);
        this.lbId.Name = "lbId";
        this.lbId.Size = new System.Drawing.Size(51, 13);
        this.lbId.TabIndex = 2;
        this.lbId.Text = "Entity Key";
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(46, 112);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(55, 13);
        this.label1.TabIndex = 3;
        this.label1.Text = "Beller Code";
        // 
        // lbRegEx
        // 
        this.lbRegEx.AutoSize = true;
        this.lbRegEx.Location = new System.Drawing.Point(15, 60);
        this.lbRegEx.Name = "lbRegEx";
        this.lbRegEx.Size = new System.Drawing.Size(86, 13);
        this.lbRegEx.TabIndex = 1;
        this.lbRegEx.Text = "Fireboard Agency";
        // 
        // lbAgencyID
        // 
        this.lbAgencyID.AutoSize = true;
        this.lbAgencyID.Location = new System.Drawing.Point(21, 34);
        this.lbAgencyID.Name = "lbAgencyID";
        this.lbAgencyID.Size = new System.Drawing.Size(80, 13);
        this.lbAgencyID.TabIndex = 0;
        this.lbAgencyID.Text = "Oproep Nummer";
        // 
        // SettingsForm
        // 
        this.AcceptButton = this.btOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.btCancel;
        this.ClientSize = new System.Drawing.Size(527, 332);
        this.Controls.Add(this.gbCallData);
        this.Controls.Add(this.cbEnable);
        this.Controls.Add(this.gbOptions);
        this.Controls.Add(this.btOK);
        this.Controls.Add(this.btCancel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "FireboardOptions";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Fireboard";
        this.Load += new System.EventHandler(this.SettingsForm_Load);
        this.gbOptions.ResumeLayout(false);
        this.gbOptions.PerformLayout();
        this.gbCallData.ResumeLayout(false);
        this.gbCallData.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Button btOK;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.CheckBox cbEnable;
    private System.Windows.Forms.GroupBox gbOptions;
    private System.Windows.Forms.TextBox tbApiKey;
    private System.Windows.Forms.Label lbPassword;
    private System.Windows.Forms.GroupBox gbCallData;
    private System.Windows.Forms.TextBox tbCallerCode;
    private System.Windows.Forms.TextBox tbID;
    private System.Windows.Forms.TextBox tbAgencyID;
    private System.Windows.Forms.TextBox tbRegEx;
    private System.Windows.Forms.Label lbId;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label lbRegEx;
    private System.Windows.Forms.Label lbAgencyID;
}
