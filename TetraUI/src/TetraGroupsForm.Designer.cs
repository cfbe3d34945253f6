using System.ComponentModel;
using System.Windows.Forms;

using BosMon.Gui;

internal partial class TetraGroupsForm
{
	private IContainer components;
	private BosMonSectionBox m_infoBox;
	private BosMonSectionBox m_currentModeInfoBox;
	private TextBox m_modeTextBox;
	private Timer m_uiCheckTimer;
	private TalkgroupListPanel m_dgnaList;
	private MenuStrip m_topMenu;
	private ToolStripMenuItem m_portToolStripMenuItem;
	private ToolStripMenuItem m_changeSettingsToolStripMenuItem;
	private ToolStripMenuItem m_closeToolStripMenuItem;

	/// <summary>
    /// Uvoľní všetky používané zdroje.
    /// </summary>
    /// <param name="disposing">True ak sa majú spravované zdroje uvoľniť; inak false.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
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
        components = new Container();
        var resources = new FormImages();
        m_infoBox = new BosMonSectionBox();
        m_dgnaList = new TalkgroupListPanel();
        m_currentModeInfoBox = new BosMonSectionBox();
        m_modeTextBox = new TextBox();
        m_uiCheckTimer = new Timer(components);
        m_topMenu = new MenuStrip();
        m_portToolStripMenuItem = new ToolStripMenuItem();
        m_changeSettingsToolStripMenuItem = new ToolStripMenuItem();
        m_closeToolStripMenuItem = new ToolStripMenuItem();
        m_infoBox.ContentsPanel.SuspendLayout();
        m_infoBox.SuspendLayout();
        m_currentModeInfoBox.ContentsPanel.SuspendLayout();
        m_currentModeInfoBox.SuspendLayout();
        m_topMenu.SuspendLayout();
        SuspendLayout();
        // 
        // m_infoBox
        // 
        m_infoBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        // 
        // m_infoBox.ContentsPanel
        // 
        m_infoBox.ContentsPanel.Controls.Add(m_dgnaList);
        m_infoBox.ContentsPanel.Dock = DockStyle.Fill;
        m_infoBox.ContentsPanel.Enabled = true;
        m_infoBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        m_infoBox.ContentsPanel.Name = "ContentsPanel";
        m_infoBox.ContentsPanel.Size = new System.Drawing.Size(216, 366);
        m_infoBox.ContentsPanel.TabIndex = 3;
        m_infoBox.ContentsPanel.Visible = true;
        m_infoBox.Location = new System.Drawing.Point(3, 94);
        m_infoBox.Name = "m_infoBox";
        m_infoBox.Size = new System.Drawing.Size(216, 394);
        m_infoBox.TabIndex = 0;
        m_infoBox.Title = "História prepínania skupín";
        // 
        // m_dgnaList
        // 
        m_dgnaList.Dock = DockStyle.Fill;
        m_dgnaList.SetItems(null);
        m_dgnaList.Location = new System.Drawing.Point(0, 0);
        m_dgnaList.Name = "m_dgnaList";
        m_dgnaList.Size = new System.Drawing.Size(216, 366);
        m_dgnaList.TabIndex = 0;
        m_dgnaList.AddActivatedHandler(DgnaGrid_GroupWanted);
        // 
        // m_currentModeInfoBox
        // 
        m_currentModeInfoBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        // 
        // m_currentModeInfoBox.ContentsPanel
        // 
        m_currentModeInfoBox.ContentsPanel.Controls.Add(m_modeTextBox);
        m_currentModeInfoBox.ContentsPanel.Dock = DockStyle.Fill;
        m_currentModeInfoBox.ContentsPanel.Enabled = true;
        m_currentModeInfoBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        m_currentModeInfoBox.ContentsPanel.Name = "ContentsPanel";
        m_currentModeInfoBox.ContentsPanel.Size = new System.Drawing.Size(216, 57);
        m_currentModeInfoBox.ContentsPanel.TabIndex = 3;
        m_currentModeInfoBox.ContentsPanel.Visible = true;
        m_currentModeInfoBox.Location = new System.Drawing.Point(3, 3);
        m_currentModeInfoBox.Name = "m_currentModeInfoBox";
        m_currentModeInfoBox.Size = new System.Drawing.Size(216, 85);
        m_currentModeInfoBox.TabIndex = 2;
        m_currentModeInfoBox.Title = "Režim a skupina";
        // 
        // m_modeTextBox
        // 
        m_modeTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        m_modeTextBox.BackColor = System.Drawing.SystemColors.Window;
        m_modeTextBox.Location = new System.Drawing.Point(4, 0);
        m_modeTextBox.Multiline = true;
        m_modeTextBox.Name = "m_currentModeTextBox";
        m_modeTextBox.ReadOnly = true;
        m_modeTextBox.Size = new System.Drawing.Size(212, 57);
        m_modeTextBox.TabIndex = 0;
        // 
        // m_uiCheckTimer
        // 
        m_uiCheckTimer.Interval = 1000;
        m_uiCheckTimer.Tick += UiCheckTimer_Tick;
        // 
        // m_topMenu
        // 
        m_topMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
        m_topMenu.Items.AddRange(new ToolStripItem[] {
        m_portToolStripMenuItem});
        m_topMenu.Location = new System.Drawing.Point(0, 0);
        m_topMenu.Name = "m_topMenu";
        m_topMenu.Size = new System.Drawing.Size(224, 28);
        m_topMenu.TabIndex = 3;
        m_topMenu.Text = "m_topMenu";
        m_topMenu.Visible = false;
        // 
        // m_portToolStripMenuItem
        // 
        m_portToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
        m_changeSettingsToolStripMenuItem,
        m_closeToolStripMenuItem});
        m_portToolStripMenuItem.MergeAction = MergeAction.MatchOnly;
        m_portToolStripMenuItem.MergeIndex = 3;
        m_portToolStripMenuItem.Name = "m_portToolStripMenuItem";
        m_portToolStripMenuItem.Size = new System.Drawing.Size(70, 24);
        m_portToolStripMenuItem.Text = "Režim";
        // 
        // m_changeSettingsToolStripMenuItem
        // 
        m_changeSettingsToolStripMenuItem.Name = "m_changeSettingsToolStripMenuItem";
        m_changeSettingsToolStripMenuItem.Size = new System.Drawing.Size(191, 26);
        m_changeSettingsToolStripMenuItem.Text = "Nastavenia...";
        m_changeSettingsToolStripMenuItem.Click += (_, _) => ShowSettings();
        // 
        // m_closeToolStripMenuItem
        // 
        m_closeToolStripMenuItem.Name = "m_closeToolStripMenuItem";
        m_closeToolStripMenuItem.Size = new System.Drawing.Size(191, 26);
        m_closeToolStripMenuItem.Text = "Zatvoriť";
        m_closeToolStripMenuItem.Click += (_, _) => this.Close();
        // 
        // TetraModeForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = System.Drawing.SystemColors.Window;
        ClientSize = new System.Drawing.Size(224, 493);
        Controls.Add(m_infoBox);
        Controls.Add(m_currentModeInfoBox);
        Controls.Add(m_topMenu);
        Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
        Name = "TetraModeForm";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Režim TETRA";
        FormDeleting += TetraModeForm_FormDeleting;
        FormClosed += TetraModeForm_FormClosed;
        Load += TetraModeForm_Load;
        m_infoBox.ContentsPanel.ResumeLayout(false);
        m_infoBox.ResumeLayout(false);
        m_currentModeInfoBox.ContentsPanel.ResumeLayout(false);
        m_currentModeInfoBox.ContentsPanel.PerformLayout();
        m_currentModeInfoBox.ResumeLayout(false);
        m_topMenu.ResumeLayout(false);
        m_topMenu.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
	}

	#endregion
}
