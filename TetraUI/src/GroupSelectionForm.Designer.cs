using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using BosMon.Gui;

internal sealed partial class GroupSelectionForm
{
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new Container();
        bosMonSectionBoxActiveGroups = new BosMonSectionBox();
        bosMonSectionBoxAvailableGroups = new BosMonSectionBox();
        tabControlAvailableGroups = new TabControl();
        tabPageTMO = new TabPage();
        tabPageDMO = new TabPage();
        bosMonSectionBoxHistory = new BosMonSectionBox();
        textBoxActiveGroups = new TextBox();
        bosMonButtonExit = new Button();
        panelMain = new Panel();
        timerAutoUpdate = new Timer(components);
        grouppedSelectableTextBoxHistory = new TalkgroupListPanel();
        grouppedSelectableTextBoxTMO = new RegionTreeControl();
        grouppedSelectableTextBoxDMO = new RegionTreeControl();
        bosMonSectionBoxActiveGroups.ContentsPanel.SuspendLayout();
        bosMonSectionBoxActiveGroups.SuspendLayout();
        bosMonSectionBoxAvailableGroups.ContentsPanel.SuspendLayout();
        bosMonSectionBoxAvailableGroups.SuspendLayout();
        tabControlAvailableGroups.SuspendLayout();
        tabPageTMO.SuspendLayout();
        tabPageDMO.SuspendLayout();
        bosMonSectionBoxHistory.ContentsPanel.SuspendLayout();
        bosMonSectionBoxHistory.SuspendLayout();
        panelMain.SuspendLayout();
        SuspendLayout();

        // bosMonSectionBoxActiveGroups
        bosMonSectionBoxActiveGroups.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
        bosMonSectionBoxActiveGroups.ContentsPanel.Controls.Add(grouppedSelectableTextBoxHistory);
        bosMonSectionBoxActiveGroups.ContentsPanel.Dock = DockStyle.Fill;
        bosMonSectionBoxActiveGroups.ContentsPanel.Enabled = true;
        bosMonSectionBoxActiveGroups.ContentsPanel.Location = new Point(0, 28);
        bosMonSectionBoxActiveGroups.ContentsPanel.Name = "ContentsPanel";
        bosMonSectionBoxActiveGroups.ContentsPanel.Size = new Size(220, 322);
        bosMonSectionBoxActiveGroups.ContentsPanel.TabIndex = 3;
        bosMonSectionBoxActiveGroups.ContentsPanel.Visible = true;
        bosMonSectionBoxActiveGroups.Location = new Point(3, 94);
        bosMonSectionBoxActiveGroups.Name = "bosMonSectionBoxActiveGroups";
        bosMonSectionBoxActiveGroups.Size = new Size(220, 350);
        bosMonSectionBoxActiveGroups.TabIndex = 0;
        bosMonSectionBoxActiveGroups.Title = "<F07>";

        // bosMonSectionBoxAvailableGroups
        bosMonSectionBoxAvailableGroups.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        bosMonSectionBoxAvailableGroups.ContentsPanel.Controls.Add(tabControlAvailableGroups);
        bosMonSectionBoxAvailableGroups.ContentsPanel.Dock = DockStyle.Fill;
        bosMonSectionBoxAvailableGroups.ContentsPanel.Enabled = true;
        bosMonSectionBoxAvailableGroups.ContentsPanel.Location = new Point(0, 28);
        bosMonSectionBoxAvailableGroups.ContentsPanel.Name = "ContentsPanel";
        bosMonSectionBoxAvailableGroups.ContentsPanel.Size = new Size(320, 413);
        bosMonSectionBoxAvailableGroups.ContentsPanel.TabIndex = 3;
        bosMonSectionBoxAvailableGroups.ContentsPanel.Visible = true;
        bosMonSectionBoxAvailableGroups.Location = new Point(229, 3);
        bosMonSectionBoxAvailableGroups.Name = "bosMonSectionBoxAvailableGroups";
        bosMonSectionBoxAvailableGroups.Size = new Size(320, 441);
        bosMonSectionBoxAvailableGroups.TabIndex = 1;
        bosMonSectionBoxAvailableGroups.Title = "<F08>";

        // tabControlAvailableGroups
        tabControlAvailableGroups.Controls.Add(tabPageTMO);
        tabControlAvailableGroups.Controls.Add(tabPageDMO);
        tabControlAvailableGroups.Dock = DockStyle.Fill;
        tabControlAvailableGroups.Location = new Point(0, 0);
        tabControlAvailableGroups.Name = "tabControlAvailableGroups";
        tabControlAvailableGroups.SelectedIndex = 0;
        tabControlAvailableGroups.Size = new Size(320, 413);
        tabControlAvailableGroups.TabIndex = 0;

        // tabPageTMO
        tabPageTMO.Controls.Add(grouppedSelectableTextBoxTMO);
        tabPageTMO.Location = new Point(4, 22);
        tabPageTMO.Name = "tabPageTMO";
        tabPageTMO.Padding = new Padding(3);
        tabPageTMO.Size = new Size(312, 387);
        tabPageTMO.TabIndex = 0;
        tabPageTMO.Text = "TMO";
        tabPageTMO.UseVisualStyleBackColor = true;

        // tabPageDMO
        tabPageDMO.Controls.Add(grouppedSelectableTextBoxDMO);
        tabPageDMO.Location = new Point(4, 22);
        tabPageDMO.Name = "tabPageDMO";
        tabPageDMO.Padding = new Padding(3);
        tabPageDMO.Size = new Size(314, 389);
        tabPageDMO.TabIndex = 1;
        tabPageDMO.Text = "DMO";
        tabPageDMO.UseVisualStyleBackColor = true;

        // bosMonSectionBoxHistory
        bosMonSectionBoxHistory.ContentsPanel.Controls.Add(textBoxActiveGroups);
        bosMonSectionBoxHistory.ContentsPanel.Dock = DockStyle.Fill;
        bosMonSectionBoxHistory.ContentsPanel.Enabled = true;
        bosMonSectionBoxHistory.ContentsPanel.Location = new Point(0, 28);
        bosMonSectionBoxHistory.ContentsPanel.Name = "ContentsPanel";
        bosMonSectionBoxHistory.ContentsPanel.Size = new Size(216, 57);
        bosMonSectionBoxHistory.ContentsPanel.TabIndex = 3;
        bosMonSectionBoxHistory.ContentsPanel.Visible = true;
        bosMonSectionBoxHistory.Location = new Point(3, 3);
        bosMonSectionBoxHistory.Name = "bosMonSectionBoxHistory";
        bosMonSectionBoxHistory.Size = new Size(216, 85);
        bosMonSectionBoxHistory.TabIndex = 2;
        bosMonSectionBoxHistory.Title = "<F02>";

        // textBoxActiveGroups
        textBoxActiveGroups.Location = new Point(4, 0);
        textBoxActiveGroups.Multiline = true;
        textBoxActiveGroups.Name = "textBoxActiveGroups";
        textBoxActiveGroups.ReadOnly = true;
        textBoxActiveGroups.Size = new Size(212, 57);
        textBoxActiveGroups.TabIndex = 0;

        // bosMonButtonExit
        bosMonButtonExit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        bosMonButtonExit.Location = new Point(483, 461);
        bosMonButtonExit.Name = "bosMonButtonExit";
        bosMonButtonExit.Size = new Size(75, 23);
        bosMonButtonExit.TabIndex = 3;
        bosMonButtonExit.Text = "<F12>";
        bosMonButtonExit.UseVisualStyleBackColor = true;
        bosMonButtonExit.Click += (object sender, EventArgs e) => { Close(); return; };

        // panelMain
        panelMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        panelMain.BackColor = SystemColors.Window;
        panelMain.BorderStyle = BorderStyle.FixedSingle;
        panelMain.Controls.Add(bosMonSectionBoxHistory);
        panelMain.Controls.Add(bosMonSectionBoxActiveGroups);
        panelMain.Controls.Add(bosMonSectionBoxAvailableGroups);
        panelMain.Location = new Point(3, 3);
        panelMain.Name = "panelMain";
        panelMain.Size = new Size(555, 452);
        panelMain.TabIndex = 4;

        // timerAutoUpdate
        timerAutoUpdate.Interval = 1000;
        timerAutoUpdate.Tick += OnTimer;

        // grouppedSelectableTextBoxHistory
        grouppedSelectableTextBoxHistory.Dock = DockStyle.Fill;
        grouppedSelectableTextBoxHistory.SetItems(null);
        grouppedSelectableTextBoxHistory.Location = new Point(0, 0);
        grouppedSelectableTextBoxHistory.Name = "grouppedSelectableTextBoxHistory";
        grouppedSelectableTextBoxHistory.Size = new Size(220, 322);
        grouppedSelectableTextBoxHistory.TabIndex = 0;
        grouppedSelectableTextBoxHistory.AddActivatedHandler(OnHistoryItemSelected);

        // grouppedSelectableTextBoxTMO
        grouppedSelectableTextBoxTMO.Dock = DockStyle.Fill;
        grouppedSelectableTextBoxTMO.SetRegions(null);
        grouppedSelectableTextBoxTMO.Location = new Point(3, 3);
        grouppedSelectableTextBoxTMO.Name = "grouppedSelectableTextBoxTMO";
        grouppedSelectableTextBoxTMO.Size = new Size(306, 381);
        grouppedSelectableTextBoxTMO.SetSelectedKey(0);
        grouppedSelectableTextBoxTMO.TabIndex = 0;
        grouppedSelectableTextBoxTMO.AddRegionPicked(OnAvailableGroupTMOSelected);

        // grouppedSelectableTextBoxDMO
        grouppedSelectableTextBoxDMO.Dock = DockStyle.Fill;
        grouppedSelectableTextBoxDMO.SetRegions(null);
        grouppedSelectableTextBoxDMO.Location = new Point(3, 3);
        grouppedSelectableTextBoxDMO.Name = "grouppedSelectableTextBoxDMO";
        grouppedSelectableTextBoxDMO.Size = new Size(308, 383);
        grouppedSelectableTextBoxDMO.SetSelectedKey(0);
        grouppedSelectableTextBoxDMO.TabIndex = 0;
        grouppedSelectableTextBoxDMO.AddRegionPicked(OnAvailableGroupDMOSelected);

        // GroupSelectionForm
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(561, 493);
        Controls.Add(panelMain);
        Controls.Add(bosMonButtonExit);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "GroupSwitchForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "<F01>";
        FormClosed += OnFormClosed;
        Load += OnLoad;

        bosMonSectionBoxActiveGroups.ContentsPanel.ResumeLayout(false);
        bosMonSectionBoxActiveGroups.ResumeLayout(false);
        bosMonSectionBoxAvailableGroups.ContentsPanel.ResumeLayout(false);
        bosMonSectionBoxAvailableGroups.ResumeLayout(false);
        tabControlAvailableGroups.ResumeLayout(false);
        tabPageTMO.ResumeLayout(false);
        tabPageDMO.ResumeLayout(false);
        bosMonSectionBoxHistory.ContentsPanel.ResumeLayout(false);
        bosMonSectionBoxHistory.ContentsPanel.PerformLayout();
        bosMonSectionBoxHistory.ResumeLayout(false);
        panelMain.ResumeLayout(false);
        ResumeLayout(false);
    }
}
