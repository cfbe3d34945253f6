/*
 * MDI window that shows weather warnings for the cell ids chosen in its AlertSettings. While it is
 * open, it keeps the controller's warning store observing exactly those ids. Load adds the
 * selected ids, ConfigureWarnings adds and removes only the ids that changed in the settings
 * dialog, and closing removes them again. Deleting the form drops its configuration from the
 * configuration store.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Gui;
using BosMon.Utils;
using WeatherInformation;
using WeatherInformation.Gui;

internal sealed class WeatherWindow : BosMonMdiForm
{
	private AlertSettings settings = null;

	private WeatherMonitorController controller = null;

	private IContainer components = null;

	private WeatherWarningsControl warningsControl;

	private MenuStrip menuStrip;

	private ToolStripMenuItem mainMenuItem;

	private ToolStripMenuItem settingsMenuItem;

	private ToolStripMenuItem closeMenuItem;

	public WeatherWindow(WeatherMonitorController controller, AlertSettings settings) : base(StringTable.asa(549079111), settings)
	{
		this.settings = settings;
		this.controller = controller;
		this.InitializeComponent();
		// Replaces the null ids and Minor severity set in InitializeComponent with the saved
		// settings.
		this.warningsControl.CellIds = this.settings.GetSelectedCellIds();
		this.warningsControl.MinSeverity = this.settings.GetMinimumSeverity();
	}

	public void ConfigureWarnings()
	{
		// Production mode edits the settings with AlertSettingsForm, other modes with
		// WarningSettingsForm; both dialogs are given the same settings object.
		bool flag = this.controller.GetServiceMode() == ServiceMode.Production;
		string[] removedCells;
		string[] addedCells;
		if (flag) {
			AlertSettingsForm alertSettingsForm = new AlertSettingsForm(this.settings);
			// Taken before the dialog, since the ids compared afterwards come from the settings
			// the dialog edits; the difference tells which ids to stop or start observing.
			string[] previousCells = this.settings.GetSelectedCellIds();
			if (alertSettingsForm.ShowDialog() == DialogResult.OK) {
				ArrayEx.Differences<string>(previousCells, this.settings.GetSelectedCellIds(), out removedCells, out addedCells);
				if (removedCells != null) {
					this.controller.GetWarningStore().RemoveObservedIds(removedCells);
				}
				if (addedCells != null) {
					this.controller.GetWarningStore().AddObservedIds(addedCells);
				}
				base.Text = this.settings.WindowTitle;
				this.warningsControl.CellIds = this.settings.GetSelectedCellIds();
				this.warningsControl.MinSeverity = this.settings.GetMinimumSeverity();
			}
			// Runs whether the dialog was accepted or not.
			base.UpdateMdiMode();
		} else {
			WarningSettingsForm warningSettingsForm = new WarningSettingsForm(this.settings);
			string[] previousCells = this.settings.GetSelectedCellIds();
			if (warningSettingsForm.ShowDialog() == DialogResult.OK) {
				ArrayEx.Differences<string>(previousCells, this.settings.GetSelectedCellIds(), out removedCells, out addedCells);
				if (removedCells != null && removedCells.Length != 0) {
					this.controller.GetWarningStore().RemoveObservedIds(removedCells);
				}
				if (addedCells != null && addedCells.Length != 0) {
					this.controller.GetWarningStore().AddObservedIds(addedCells);
				}
				base.Text = this.settings.WindowTitle;
				this.warningsControl.CellIds = this.settings.GetSelectedCellIds();
				this.warningsControl.MinSeverity = this.settings.GetMinimumSeverity();
			}
			base.UpdateMdiMode();
		}
	}

	/// <summary>
	/// Shows the warnings the event processor holds now.
	/// </summary>
	public void LoadWarnings()
	{
		this.warningsControl.UpdateWarnings();
	}

	private void WeatherWindow_FormClosing(object sender, FormClosingEventArgs e)
	{
		// Observation stops only if the close goes ahead; the store may be null here.
		if (!e.Cancel) {
			var warningStore = this.controller.GetWarningStore();
			warningStore?.RemoveObservedIds(this.settings.GetSelectedCellIds());
		}
	}

	private void settingsMenuItem_Click(object sender, EventArgs e)
	{
		this.ConfigureWarnings();
	}

	private void closeMenuItem_Click(object sender, EventArgs e)
	{
		base.Close();
	}

	private void WeatherWindow_FormDeleting(object sender, EventArgs e)
	{
		ConfigurationStore configStore = this.controller.GetConfigStore();
		configStore.RemoveFormConfiguration(this.settings);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null) {
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The menu strip stays hidden, and its item merges only with a matching item of the parent MDI
	/// menu. The Load handler registered here starts observation when ids are selected.
	/// </summary>
	private void InitializeComponent()
	{
		ComponentResourceManager componentResourceManager = new MissingResourceManager(typeof(WeatherWindow));
		this.warningsControl = new WeatherWarningsControl();
		this.menuStrip = new MenuStrip();
		this.mainMenuItem = new ToolStripMenuItem();
		this.settingsMenuItem = new ToolStripMenuItem();
		this.closeMenuItem = new ToolStripMenuItem();
		this.menuStrip.SuspendLayout();
		base.SuspendLayout();
		this.warningsControl.CellIds = null;
		this.warningsControl.Dock = DockStyle.Fill;
		this.warningsControl.Location = new Point(0, 0);
		this.warningsControl.MinSeverity = WeatherWarningSeverity.Minor;
		this.warningsControl.Name = StringTable.asa(549079201);
		this.warningsControl.Size = new Size(284, 262);
		this.warningsControl.TabIndex = 0;
		this.menuStrip.Font = new Font(StringTable.asa(549079170), 8.25f);
		this.menuStrip.ImageScalingSize = new Size(18, 18);
		this.menuStrip.Items.AddRange(new ToolStripItem[] { this.mainMenuItem });
		this.menuStrip.Location = new Point(0, 0);
		this.menuStrip.Name = StringTable.asa(549079273);
		this.menuStrip.Size = new Size(284, 24);
		this.menuStrip.TabIndex = 3;
		this.menuStrip.Text = StringTable.asa(549079289);
		this.menuStrip.Visible = false;
		this.mainMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.settingsMenuItem, this.closeMenuItem });
		this.mainMenuItem.MergeAction = MergeAction.MatchOnly;
		this.mainMenuItem.MergeIndex = 3;
		this.mainMenuItem.Name = StringTable.asa(549079246);
		this.mainMenuItem.Size = new Size(65, 20);
		this.mainMenuItem.Text = StringTable.asa(549079336);
		this.settingsMenuItem.Name = StringTable.asa(549079354);
		this.settingsMenuItem.Size = new Size(167, 24);
		this.settingsMenuItem.Text = StringTable.asa(549079327);
		this.settingsMenuItem.Click += this.settingsMenuItem_Click;
		this.closeMenuItem.Name = StringTable.asa(549079398);
		this.closeMenuItem.Size = new Size(167, 24);
		this.closeMenuItem.Text = StringTable.asa(549079361);
		this.closeMenuItem.Click += this.closeMenuItem_Click;
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(284, 262);
		base.Controls.Add(this.menuStrip);
		base.Controls.Add(this.warningsControl);
		base.Icon = (Icon)componentResourceManager.GetObject(StringTable.asa(549079376));
		base.Name = StringTable.asa(549079457);
		base.StartPosition = FormStartPosition.CenterParent;
		this.Text = StringTable.asa(549078832);
		base.FormDeleting += this.WeatherWindow_FormDeleting;
		this.FormClosing += this.WeatherWindow_FormClosing;
		this.Load += delegate(object sender, EventArgs e) {
			if (this.settings.GetSelectedCellIds() != null && this.settings.GetSelectedCellIds().Length != 0) {
				this.controller.GetWarningStore().AddObservedIds(this.settings.GetSelectedCellIds());
			}
		};
		this.menuStrip.ResumeLayout(false);
		this.menuStrip.PerformLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
