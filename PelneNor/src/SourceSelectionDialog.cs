/*
 * Modal dialog that edits a SourceEntry for a GroupedTelegramSource: on load it lists the other
 * telegram sources and shows the entry's filters and comparison time, and OK writes the chosen
 * source id and time into the entry only if something changed, otherwise closing with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using BosMon;
using TelegramFilter;
using TelegramFilter.Gui;
using BosMon.Gui;
using BosMon.Prefs;

using BosMon.Data;
using BosMon.Data.Processors; 

internal sealed class SourceSelectionDialog : Form
{
	private ITelegramEventProcessor telegramProcessor;
	private SourceEntry entry;
	private GroupedTelegramSource ownSource;
	private bool modified = false;
	private IContainer components;
	private ComboBox cboDevice;
	private Label lblCompareTime;
	private TextBox txtSameEventTimeout;
	private Label lblAlways;
	private Label lblDevice;
	private Button cmdOK;
	private Button cmdCancel;
	private EditFilterListControl2 filterListControl;
	private Label lblAcknowledge;
	private BosMonSectionBox settingsBox;
	private BosMonSectionBox filterBox;

	public SourceSelectionDialog(GroupedTelegramSource configObject, SourceEntry tmpConfig)
	{
		InitializeComponent();
		telegramProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("Telegrammobserver");
		ownSource = configObject;
		entry = tmpConfig;
	}

	public SourceEntry GetFilterSettings()
	{
		return entry;
	}

	private void FillDevices(int selectedId)
	{
		int num = -1;
		cboDevice.SuspendLayout();
		try
		{
			cboDevice.Items.Clear();
			foreach (ITelegramSource source in telegramProcessor.Sources)
			{
				// The group's own source is left out so it cannot select itself.
				if (source == ownSource)
				{
					continue;
				}

				TextHolder holder = new TextHolder(source.SourceDescription);
				holder.Tag = source;
				if (selectedId == source.Id)
				{
					num = cboDevice.Items.Add(holder);
				}
				else
				{
					cboDevice.Items.Add(holder);
				}
			}
		}
		finally
		{
			cboDevice.ResumeLayout();
		}

		// Setting SelectedIndex raises SelectedIndexChanged and sets modified; the Load handler
		// resets it after this call, so only user edits count. If no source matches selectedId,
		// nothing is selected.
		if (num >= 0)
		{
			cboDevice.SelectedIndex = num;
		}
	}

	private void CancelClick(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
		Close();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// In the OK handler an empty time box becomes 7000, 0 is accepted while negatives or
	/// non-numbers are rejected, and the time is stored through SetBaudRate.
	/// </summary>
	private void InitializeComponent()
	{
		cboDevice = new ComboBox();
		lblCompareTime = new Label();
		txtSameEventTimeout = new TextBox();
		lblAlways = new Label();
		lblDevice = new Label();
		cmdOK = new Button();
		cmdCancel = new Button();
		filterListControl = new EditFilterListControl2();
		lblAcknowledge = new Label();
		settingsBox = new BosMonSectionBox();
		filterBox = new BosMonSectionBox();
		settingsBox.ContentsPanel.SuspendLayout();
		settingsBox.SuspendLayout();
		filterBox.ContentsPanel.SuspendLayout();
		filterBox.SuspendLayout();
		this.SuspendLayout();
		cboDevice.DropDownStyle = ComboBoxStyle.DropDownList;
		cboDevice.FormattingEnabled = true;
		cboDevice.Location = new System.Drawing.Point(147, 18);
		cboDevice.Name = "cboDevice";
		cboDevice.Size = new System.Drawing.Size(121, 21);
		cboDevice.TabIndex = 0;
		cboDevice.SelectedIndexChanged += delegate
		{
			modified = true;
		};
		lblCompareTime.AutoSize = true;
		lblCompareTime.Location = new System.Drawing.Point(3, 55);
		lblCompareTime.Name = "Label1";
		lblCompareTime.Size = new System.Drawing.Size(138, 15);
		lblCompareTime.TabIndex = 1;
		lblCompareTime.Text = "Zeit für Vergleich [s]:";
		txtSameEventTimeout.Location = new System.Drawing.Point(147, 52);
		txtSameEventTimeout.Name = "txtSameEventTimeout";
		txtSameEventTimeout.Size = new System.Drawing.Size(38, 20);
		txtSameEventTimeout.TabIndex = 2;
		txtSameEventTimeout.TextChanged += delegate
		{
			modified = true;
		};
		lblAlways.AutoSize = true;
		lblAlways.Location = new System.Drawing.Point(191, 55);
		lblAlways.Name = "Label2";
		lblAlways.Size = new System.Drawing.Size(63, 15);
		lblAlways.TabIndex = 3;
		lblAlways.Text = "[0 = immer]";
		lblDevice.AutoSize = true;
		lblDevice.Location = new System.Drawing.Point(3, 21);
		lblDevice.Name = "Label3";
		lblDevice.Size = new System.Drawing.Size(42, 15);
		lblDevice.TabIndex = 4;
		lblDevice.Text = "Gerät:";
		cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		cmdOK.Location = new System.Drawing.Point(235, 417);
		cmdOK.Name = "cmdOK";
		cmdOK.Size = new System.Drawing.Size(75, 23);
		cmdOK.TabIndex = 5;
		cmdOK.Text = "OK";
		cmdOK.UseVisualStyleBackColor = true;
		cmdOK.Click += delegate
		{
			if (cboDevice.SelectedIndex < 0)
			{
				BosMonMessageBox.Show("Gerät wählen!", ResourceStrings.GetString(1302174637));
			}
			else
			{
				ITelegramSource selected = (ITelegramSource)((TextHolder)cboDevice.SelectedItem).Tag;
				if (txtSameEventTimeout.Text.Length == 0)
				{
					txtSameEventTimeout.Text = "7000";
				}

				if (!int.TryParse(txtSameEventTimeout.Text, out var result) || result < 0)
				{
					BosMonMessageBox.Show("Falsche Zeit für Vergleich!", ResourceStrings.GetString(1302174637));
				}
				else
				{
					if (modified)
					{
						entry.SetSourceId(selected.Id);
						entry.SetBaudRate(result);
						DialogResult = DialogResult.OK;
					}
					else
					{
						DialogResult = DialogResult.Cancel;
					}

					Close();
				}
			}
		};
		cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		cmdCancel.DialogResult = DialogResult.Cancel;
		cmdCancel.Location = new System.Drawing.Point(316, 417);
		cmdCancel.Name = "cmdCancel";
		cmdCancel.Size = new System.Drawing.Size(75, 23);
		cmdCancel.TabIndex = 6;
		cmdCancel.Text = "Abbrechen";
		cmdCancel.UseVisualStyleBackColor = true;
		cmdCancel.Click += CancelClick;
		filterListControl.Dock = DockStyle.Fill;
		filterListControl.FilterList = null;
		filterListControl.GridLines = false;
		filterListControl.Location = new System.Drawing.Point(0, 0);
		filterListControl.Name = "EditFilterListControl1";
		filterListControl.Size = new System.Drawing.Size(384, 217);
		filterListControl.TabIndex = 8;
		filterListControl.FilterModified += delegate
		{
			modified = true;
		};
		lblAcknowledge.Location = new System.Drawing.Point(8, 338);
		lblAcknowledge.Name = "Label4";
		lblAcknowledge.Size = new System.Drawing.Size(366, 22);
		lblAcknowledge.TabIndex = 10;
		lblAcknowledge.Text = "Empfangsbestätigung von: 000,000,000,000";
		lblAcknowledge.TextAlign = ContentAlignment.MiddleCenter;
		settingsBox.BackColor = System.Drawing.SystemColors.Window;
		settingsBox.BorderStyle = BorderStyle.FixedSingle;
		settingsBox.ContentsPanel.Controls.Add(filterBox);
		settingsBox.ContentsPanel.Controls.Add(lblAcknowledge);
		settingsBox.ContentsPanel.Controls.Add(lblDevice);
		settingsBox.ContentsPanel.Controls.Add(cboDevice);
		settingsBox.ContentsPanel.Controls.Add(lblAlways);
		settingsBox.ContentsPanel.Controls.Add(lblCompareTime);
		settingsBox.ContentsPanel.Controls.Add(txtSameEventTimeout);
		settingsBox.ContentsPanel.Dock = DockStyle.Fill;
		settingsBox.ContentsPanel.Enabled = true;
		settingsBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		settingsBox.ContentsPanel.Name = "ContentsPanel";
		settingsBox.ContentsPanel.Size = new System.Drawing.Size(386, 376);
		settingsBox.ContentsPanel.TabIndex = 3;
		settingsBox.ContentsPanel.Visible = true;
		settingsBox.Location = new System.Drawing.Point(3, 3);
		settingsBox.Name = "BosMonSectionBox2";
		settingsBox.Size = new System.Drawing.Size(388, 406);
		settingsBox.TabIndex = 11;
		settingsBox.Title = "Einstellungen";
		filterBox.ContentsPanel.Controls.Add(filterListControl);
		filterBox.ContentsPanel.Dock = DockStyle.Fill;
		filterBox.ContentsPanel.Enabled = true;
		filterBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		filterBox.ContentsPanel.Name = "ContentsPanel";
		filterBox.ContentsPanel.Size = new System.Drawing.Size(384, 217);
		filterBox.ContentsPanel.TabIndex = 3;
		filterBox.ContentsPanel.Visible = true;
		filterBox.Location = new System.Drawing.Point(3, 81);
		filterBox.Name = "BosMonSectionBox1";
		filterBox.Size = new System.Drawing.Size(384, 245);
		filterBox.TabIndex = 12;
		filterBox.Title = "Filter";
		AcceptButton = cmdOK;
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = cmdCancel;
		ClientSize = new System.Drawing.Size(395, 447);
		Controls.Add(settingsBox);
		Controls.Add(cmdCancel);
		Controls.Add(cmdOK);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "frmBoswachterConfigGUI";
		ShowIcon = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
		Text = "Einstellungen";
		base.Load += delegate
		{
			FillDevices(entry.GetSourceId());
			filterListControl.FilterList = entry.GetFilters();
			txtSameEventTimeout.Text = $"{entry.GetBaudRate()}";
			modified = false;
		};
		settingsBox.ContentsPanel.ResumeLayout(false);
		settingsBox.ContentsPanel.PerformLayout();
		settingsBox.ResumeLayout(false);
		filterBox.ContentsPanel.ResumeLayout(false);
		filterBox.ResumeLayout(false);
		this.ResumeLayout(false);
	}
}
