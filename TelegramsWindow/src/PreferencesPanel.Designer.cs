internal sealed partial class PreferencesPanel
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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
		this.tetraListBox = new System.Windows.Forms.CheckedListBox();
		this.pocsagListBox = new System.Windows.Forms.CheckedListBox();
		this.tetraColumnsLabel = new System.Windows.Forms.Label();
		this.pocsagColumnsLabel = new System.Windows.Forms.Label();
		this.telegramLimitTextBox = new System.Windows.Forms.TextBox();
		this.telegramLimitLabel = new System.Windows.Forms.Label();
		this.telegramLimitSectionBox = new BosMon.Gui.BosMonSectionBox();
		this.telegramLimitSectionBox.ContentsPanel.SuspendLayout();
		this.telegramLimitSectionBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// tetraListBox 
		// 
		this.tetraListBox.FormattingEnabled = true;
		this.tetraListBox.Items.AddRange(new object[] {
        ResourceStrings.GetString(-2076578873),
        ResourceStrings.GetString(-2076578855),
        ResourceStrings.GetString(-2076578832)});
		this.tetraListBox.Location = new System.Drawing.Point(245, 121);
		this.tetraListBox.Name = ResourceStrings.GetString(-2076579814);
		this.tetraListBox.Size = new System.Drawing.Size(252, 49);
		this.tetraListBox.TabIndex = 7;
		// 
		// pocsagListBox 
		// 
		this.pocsagListBox.FormattingEnabled = true;
		this.pocsagListBox.Items.AddRange(new object[] {
        ResourceStrings.GetString(-2076578873),
        ResourceStrings.GetString(-2076578855),
        ResourceStrings.GetString(-2076578832)});
		this.pocsagListBox.Location = new System.Drawing.Point(245, 48);
		this.pocsagListBox.Name = ResourceStrings.GetString(-2076579781);
		this.pocsagListBox.Size = new System.Drawing.Size(252, 49);
		this.pocsagListBox.TabIndex = 6;
		// 
		// tetraColumnsLabel
		// 
		this.tetraColumnsLabel.AutoSize = true;
		this.tetraColumnsLabel.Location = new System.Drawing.Point(3, 121);
		this.tetraColumnsLabel.Name = ResourceStrings.GetString(-2076579748);
		this.tetraColumnsLabel.Size = new System.Drawing.Size(170, 15);
		this.tetraColumnsLabel.TabIndex = 3;
		this.tetraColumnsLabel.Text = ResourceStrings.GetString(-2076579743);
		// 
		// pocsagColumnsLabel
		// 
		this.pocsagColumnsLabel.AutoSize = true;
		this.pocsagColumnsLabel.Location = new System.Drawing.Point(3, 48);
		this.pocsagColumnsLabel.Name = ResourceStrings.GetString(-2076579699);
		this.pocsagColumnsLabel.Size = new System.Drawing.Size(124, 15);
		this.pocsagColumnsLabel.TabIndex = 2;
		this.pocsagColumnsLabel.Text = ResourceStrings.GetString(-2076579682);
		// 
		// telegramLimitTextBox
		// 
		this.telegramLimitTextBox.Location = new System.Drawing.Point(245, 8);
		this.telegramLimitTextBox.Name = ResourceStrings.GetString(-2076579661);
		this.telegramLimitTextBox.Size = new System.Drawing.Size(252, 20);
		this.telegramLimitTextBox.TabIndex = 1;
		this.telegramLimitTextBox.Leave += new System.EventHandler(this.telegramLimitTextBox_Leave);
		// 
		// telegramLimitLabel
		// 
		this.telegramLimitLabel.AutoSize = true;
		this.telegramLimitLabel.Location = new System.Drawing.Point(3, 11);
		this.telegramLimitLabel.Name = ResourceStrings.GetString(-2076579638);
		this.telegramLimitLabel.Size = new System.Drawing.Size(207, 15);
		this.telegramLimitLabel.TabIndex = 0;
		this.telegramLimitLabel.Text = ResourceStrings.GetString(-2076579617);
		// 
		// telegramLimitSectionBox
		// 
		this.telegramLimitSectionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this.telegramLimitSectionBox.ContentsPanel.Controls.Add(this.telegramLimitLabel);
		this.telegramLimitSectionBox.ContentsPanel.Controls.Add(this.tetraListBox);
		this.telegramLimitSectionBox.ContentsPanel.Controls.Add(this.pocsagColumnsLabel);
		this.telegramLimitSectionBox.ContentsPanel.Controls.Add(this.pocsagListBox);
		this.telegramLimitSectionBox.ContentsPanel.Controls.Add(this.telegramLimitTextBox);
		this.telegramLimitSectionBox.ContentsPanel.Controls.Add(this.tetraColumnsLabel);
		this.telegramLimitSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.telegramLimitSectionBox.ContentsPanel.Enabled = true;
		this.telegramLimitSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.telegramLimitSectionBox.ContentsPanel.Name = ResourceStrings.GetString(-2076579579);
		this.telegramLimitSectionBox.ContentsPanel.Size = new System.Drawing.Size(607, 190);
		this.telegramLimitSectionBox.ContentsPanel.TabIndex = 3;
		this.telegramLimitSectionBox.ContentsPanel.Visible = true;
		this.telegramLimitSectionBox.Location = new System.Drawing.Point(3, 3);
		this.telegramLimitSectionBox.Name = ResourceStrings.GetString(-2076579568);
		this.telegramLimitSectionBox.Size = new System.Drawing.Size(607, 218);
		this.telegramLimitSectionBox.TabIndex = 8;
		this.telegramLimitSectionBox.Title = ResourceStrings.GetString(-2076579542);
		// 
		// PreferencesPanel 
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.telegramLimitSectionBox);
		this.Name = ResourceStrings.GetString(-2076579506);
		this.Size = new System.Drawing.Size(610, 455);
		this.telegramLimitSectionBox.ContentsPanel.ResumeLayout(false);
		this.telegramLimitSectionBox.ContentsPanel.PerformLayout();
		this.telegramLimitSectionBox.ResumeLayout(false);
		this.ResumeLayout(false);
    }

    #endregion		

    private System.Windows.Forms.TextBox telegramLimitTextBox;
    private System.Windows.Forms.Label telegramLimitLabel;
    private System.Windows.Forms.Label tetraColumnsLabel;
    private System.Windows.Forms.Label pocsagColumnsLabel;
    private System.Windows.Forms.CheckedListBox pocsagListBox;
	private System.Windows.Forms.CheckedListBox tetraListBox;
    private BosMon.Gui.BosMonSectionBox telegramLimitSectionBox;
}
