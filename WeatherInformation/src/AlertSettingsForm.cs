/*
 * Shows a two-page settings dialog over an AlertSettings object: a general page for the window
 * title and a page for areas, minimum severity and the only-actual flag. On Load the settings are
 * copied into the controls. Any edit sets a dirty flag. Save validates the input, then writes
 * everything back only if something changed, closing with OK, or with Ignore when nothing changed.
 * The page list toggles which of the two stacked panels is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;

using BosMon.Prefs;

internal sealed class AlertSettingsForm : Form
{
	private AlertSettings settings;
	/// <summary>
	/// Static, so the last opened page carries over to the next instance of the dialog; -1 means no
	/// page has been shown yet.
	/// </summary>
	private static int lastSelectedPage = -1;
	/// <summary>
	/// Set by every edit handler and cleared at the end of Load, so that filling the controls from
	/// settings does not count as a change.
	/// </summary>
	private bool changed;
	private System.ComponentModel.IContainer components;
	private BosMonListView pageListView;
	private HorizRule bottomRule;
	private Button cancelButton;
	private Button saveButton;

	private ImageList pageImageList;
	private Panel generalPanel;
	private HorizRule titleRule;
	private TextBox titleTextBox;
	private Label titleLabel;
	private Label placeholderLabel;
	private Panel areasPanel;
	private BosMonListView areaListView;
	private ColumnHeader areaColumnHeader;
	private ComboBox severityComboBox;
	private Label severityLabel;
	private CheckBox onlyActualCheckBox;

	private Label selectedCountLabel;
	private Label hintLabel;
	public AlertSettingsForm(AlertSettings a)
	{
		if (a == null)
		{
			throw new BosMonArgumentNullException();
		}
		settings = a;
		InitializeComponent();


		// Both panels sit at the same spot and overlap, so the page selection decides which one is
		// seen by toggling visibility.
		areasPanel.Location = generalPanel.Location = placeholderLabel.Location;
		if (lastSelectedPage < 0)
		{
			lastSelectedPage = 0;
		}
		// Selecting the item raises SelectedIndexChanged, which shows the matching panel.
		pageListView.Items[lastSelectedPage].Selected = true;
	}

	private void LoadTitle()
	{
		titleTextBox.Text = settings.WindowTitle;
	}

	private void LoadAreas()
	{
		// A null result leaves every area unchecked.
		string[] array = settings.GetSelectedCellIds();
		areaListView.SuspendLayout();
		try
		{
			foreach (ConfigCategory category in WeatherMonitorController.GetInstance().GetLocationTable().GetCategories())
			{
				ListViewGroup listViewGroup = new ListViewGroup(category.Name);
				areaListView.Groups.Add(listViewGroup);
				foreach (CellInfo cell in category.Cells)
				{
					ListViewItem listViewItem = new ListViewItem(cell.Name, listViewGroup);
					// SaveAreas reads the cell id back from the Tag.
					listViewItem.Tag = cell.Id;
					if (array != null && Array.IndexOf<string>(array, cell.Id) > -1)
					{
						listViewItem.Checked = true;
					}
					areaListView.Items.Add(listViewItem);
				}
			}
		}
		finally
		{
			areaListView.ResumeLayout();
		}
	}

	private void SaveTitle()
	{
		settings.WindowTitle = titleTextBox.Text;
	}

	private void SaveAreas()
	{
		// With nothing checked, an empty array is saved.
		string[] array = new string[areaListView.CheckedItems.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (string)areaListView.CheckedItems[i].Tag;
		}
		settings.SetSelectedCellIds(array);
	}

	private void LoadSeverity()
	{
		// A value outside these four leaves the combo at index -1, which ValidateInput then
		// rejects on save.
		switch (settings.GetMinimumSeverity())
		{
		case WeatherInformation.WeatherWarningSeverity.Minor:
			severityComboBox.SelectedIndex = 0;
			break;
		case WeatherInformation.WeatherWarningSeverity.Moderate:
			severityComboBox.SelectedIndex = 1;
			break;
		case WeatherInformation.WeatherWarningSeverity.Severe:
			severityComboBox.SelectedIndex = 2;
			break;
		case WeatherInformation.WeatherWarningSeverity.Extreme:
			severityComboBox.SelectedIndex = 3;
			break;
		}
	}

	private void SaveSeverity()
	{
		WeatherInformation.WeatherWarningSeverity weatherWarningSeverity = WeatherInformation.WeatherWarningSeverity.Minor;
		switch (severityComboBox.SelectedIndex)
		{
		case 0:
			weatherWarningSeverity = WeatherInformation.WeatherWarningSeverity.Minor;
			break;
		case 1:
			weatherWarningSeverity = WeatherInformation.WeatherWarningSeverity.Moderate;
			break;
		case 2:
			weatherWarningSeverity = WeatherInformation.WeatherWarningSeverity.Severe;
			break;
		case 3:
			weatherWarningSeverity = WeatherInformation.WeatherWarningSeverity.Extreme;
			break;
		}
		settings.SetMinimumSeverity(weatherWarningSeverity);
	}

	private void LoadOnlyActual()
	{
		bool checked_ = settings.GetOnlyActualWarnings();
		onlyActualCheckBox.Checked = checked_;
	}

	private void SaveOnlyActual()
	{
		bool checked_ = onlyActualCheckBox.Checked;
		settings.SetOnlyActualWarnings(checked_);
	}

	private bool ValidateInput()
	{
		if (severityComboBox.SelectedIndex < 0)
		{
			BosMonMessageBox.Show(StringTable.Get(549077450), StringTable.Get(549077567));
			return false;
		}
		return true;
	}

	private void PageListView_SelectedIndexChanged(object a, EventArgs e)
	{
		generalPanel.Visible = false;
		areasPanel.Visible = false;
		// With no single selection, both panels stay hidden.
		if (pageListView.SelectedIndices.Count != 1)
		{
			return;
		}
		switch (pageListView.SelectedIndices[0])
		{
		case 0:
			generalPanel.Visible = true;
			break;
		case 1:
			areasPanel.Visible = true;
			break;
		}
		lastSelectedPage = pageListView.SelectedIndices[0];
	}

	private void AreaListView_ItemChecked(object a, ItemCheckedEventArgs e)
	{
		int num = (!(areaListView.CheckedItems == null)) ? areaListView.CheckedItems.Count : 0;
		selectedCountLabel.Text = StringTable.Get(549077477) + num.ToString() + StringTable.Get(549080115);
		changed = true;
	}

	private void OnlyActualCheckBox_CheckedChanged(object a, EventArgs e)
	{
		changed = true;
	}

	private void TitleTextBox_TextChanged(object a, EventArgs e)
	{
		changed = true;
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
	/// The Load handler fills the controls and then scrolls the first checked area into view four
	/// rows ahead. For example, first checked index 10 gives EnsureVisible(14), clamped to the last
	/// item. The Save click validates first and then returns OK or Ignore depending on whether
	/// anything changed.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		ListViewItem listViewItem = new ListViewItem(StringTable.Get(549080785), 0);
		ListViewItem listViewItem2 = new ListViewItem(StringTable.Get(549080867), 1);
		System.ComponentModel.ComponentResourceManager componentResourceManager = new MissingResourceManager(typeof(AlertSettingsForm));
		pageListView = new BosMonListView();
		pageImageList = new ImageList(components);
		bottomRule = new HorizRule();
		cancelButton = new Button();
		saveButton = new Button();
		generalPanel = new Panel();
		titleRule = new HorizRule();
		titleTextBox = new TextBox();
		titleLabel = new Label();
		placeholderLabel = new Label();
		areasPanel = new Panel();
		hintLabel = new Label();
		areaListView = new BosMonListView();
		areaColumnHeader = new ColumnHeader();
		severityComboBox = new ComboBox();
		severityLabel = new Label();
		onlyActualCheckBox = new CheckBox();
		selectedCountLabel = new Label();
		generalPanel.SuspendLayout();
		areasPanel.SuspendLayout();
		SuspendLayout();
		pageListView.BorderStyle = BorderStyle.None;
		pageListView.Dock = DockStyle.Left;
		pageListView.ForbidEmptySelection = true;
		pageListView.GridLines = true;
		pageListView.Items.AddRange(new ListViewItem[]
		{
			listViewItem,
			listViewItem2
		});
		pageListView.LargeImageList = pageImageList;
		pageListView.Location = new System.Drawing.Point(0, 0);
		pageListView.MultiSelect = false;
		pageListView.Name = StringTable.Get(549080883);
		pageListView.Size = new System.Drawing.Size(105, 354);
		pageListView.TabIndex = 1;
		pageListView.TileSize = new System.Drawing.Size(100, 60);
		pageListView.UseCompatibleStateImageBehavior = false;
		pageListView.View = View.Tile;
		pageListView.SelectedIndexChanged += new EventHandler(PageListView_SelectedIndexChanged);
		pageImageList.Images.AddRange(MissingResourceManager.BlankImages(2)); // the image stream (resource S549080858) is not in the source
		pageImageList.TransparentColor = System.Drawing.Color.Transparent;
		pageImageList.Images.SetKeyName(0, StringTable.Get(549080934));
		pageImageList.Images.SetKeyName(1, StringTable.Get(549080948));
		bottomRule.Location = new System.Drawing.Point(112, 310);
		bottomRule.Name = StringTable.Get(549077512);
		bottomRule.Size = new System.Drawing.Size(287, 2);
		bottomRule.TabIndex = 14;
		cancelButton.DialogResult = DialogResult.Cancel;
		cancelButton.Location = new System.Drawing.Point(336, 324);
		cancelButton.Name = StringTable.Get(549080921);
		cancelButton.Size = new System.Drawing.Size(75, 23);
		cancelButton.TabIndex = 13;
		cancelButton.Text = StringTable.Get(549077605);
		cancelButton.UseVisualStyleBackColor = true;
		saveButton.Location = new System.Drawing.Point(255, 324);
		saveButton.Name = StringTable.Get(549081001);
		saveButton.Size = new System.Drawing.Size(75, 23);
		saveButton.TabIndex = 12;
		saveButton.Text = StringTable.Get(549077255);
		saveButton.UseVisualStyleBackColor = true;
		saveButton.Click += new EventHandler(delegate(object a, EventArgs e)
		{
			if (!ValidateInput())
			{
				return;
			}
			if (changed)
			{
				SaveTitle();
				SaveAreas();
				SaveSeverity();
				SaveOnlyActual();
				DialogResult = DialogResult.OK;
			}
			else
			{
				DialogResult = DialogResult.Ignore;
			}
			Close();
		});
		generalPanel.Controls.Add(titleRule);
		generalPanel.Controls.Add(titleTextBox);
		generalPanel.Controls.Add(titleLabel);
		generalPanel.Location = new System.Drawing.Point(417, 74);
		generalPanel.Name = StringTable.Get(549080997);
		generalPanel.Size = new System.Drawing.Size(300, 300);
		generalPanel.TabIndex = 15;
		titleRule.Location = new System.Drawing.Point(7, 48);
		titleRule.Name = StringTable.Get(549080974);
		titleRule.Size = new System.Drawing.Size(270, 2);
		titleRule.TabIndex = 2;
		titleTextBox.Location = new System.Drawing.Point(50, 17);
		titleTextBox.Name = StringTable.Get(549080991);
		titleTextBox.Size = new System.Drawing.Size(228, 20);
		titleTextBox.TabIndex = 1;
		titleTextBox.TextChanged += new EventHandler(TitleTextBox_TextChanged);
		titleLabel.AutoSize = true;
		titleLabel.Location = new System.Drawing.Point(10, 20);
		titleLabel.Name = StringTable.Get(549081071);
		titleLabel.Size = new System.Drawing.Size(30, 13);
		titleLabel.TabIndex = 0;
		titleLabel.Text = StringTable.Get(549081080);
		placeholderLabel.AutoSize = true;
		placeholderLabel.Location = new System.Drawing.Point(113, 0);
		placeholderLabel.Name = StringTable.Get(549081077);
		placeholderLabel.Size = new System.Drawing.Size(75, 13);
		placeholderLabel.TabIndex = 16;
		placeholderLabel.Text = StringTable.Get(549081077);
		placeholderLabel.Visible = false;
		areasPanel.Controls.Add(hintLabel);
		areasPanel.Controls.Add(areaListView);
		areasPanel.Controls.Add(severityComboBox);
		areasPanel.Controls.Add(severityLabel);
		areasPanel.Controls.Add(onlyActualCheckBox);
		areasPanel.Controls.Add(selectedCountLabel);
		areasPanel.Location = new System.Drawing.Point(111, 4);
		areasPanel.Name = StringTable.Get(549081054);
		areasPanel.Size = new System.Drawing.Size(300, 300);
		areasPanel.TabIndex = 17;
		hintLabel.AutoSize = true;
		hintLabel.Location = new System.Drawing.Point(66, 283);
		hintLabel.Name = StringTable.Get(549077373);
		hintLabel.Size = new System.Drawing.Size(232, 13);
		hintLabel.TabIndex = 14;
		hintLabel.Text = StringTable.Get(549077866);
		areaListView.CheckBoxes = true;
		areaListView.Columns.AddRange(new ColumnHeader[]
		{
			areaColumnHeader
		});
		areaListView.ForbidEmptySelection = true;
		areaListView.HeaderStyle = ColumnHeaderStyle.None;
		areaListView.Location = new System.Drawing.Point(4, 74);
		areaListView.Name = StringTable.Get(549077993);
		areaListView.Size = new System.Drawing.Size(293, 206);
		areaListView.TabIndex = 13;
		areaListView.UseCompatibleStateImageBehavior = false;
		areaListView.View = View.Details;
		areaListView.ItemChecked += new ItemCheckedEventHandler(AreaListView_ItemChecked);
		areaColumnHeader.Width = 268;
		severityComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		severityComboBox.FormattingEnabled = true;
		severityComboBox.Items.AddRange(new object[]
		{
			StringTable.Get(549077658),
			StringTable.Get(549077728),
			StringTable.Get(549077702),
			StringTable.Get(549077794)
		});
		severityComboBox.Location = new System.Drawing.Point(78, 2);
		severityComboBox.Name = StringTable.Get(549077766);
		severityComboBox.Size = new System.Drawing.Size(220, 21);
		severityComboBox.TabIndex = 12;
		severityComboBox.SelectedIndexChanged += new EventHandler(delegate(object a, EventArgs e)
		{
			changed = true;
		});
		severityLabel.AutoSize = true;
		severityLabel.Location = new System.Drawing.Point(2, 5);
		severityLabel.Name = StringTable.Get(549077690);
		severityLabel.Size = new System.Drawing.Size(73, 13);
		severityLabel.TabIndex = 11;
		severityLabel.Text = StringTable.Get(549077687);
		onlyActualCheckBox.AutoSize = true;
		onlyActualCheckBox.Location = new System.Drawing.Point(78, 29);
		onlyActualCheckBox.Name = StringTable.Get(549077621);
		onlyActualCheckBox.Size = new System.Drawing.Size(123, 17);
		onlyActualCheckBox.TabIndex = 10;
		onlyActualCheckBox.Text = StringTable.Get(549077586);
		onlyActualCheckBox.UseVisualStyleBackColor = true;
		onlyActualCheckBox.CheckedChanged += new EventHandler(OnlyActualCheckBox_CheckedChanged);
		selectedCountLabel.AutoSize = true;
		selectedCountLabel.Location = new System.Drawing.Point(3, 58);
		selectedCountLabel.Name = StringTable.Get(549080070);
		selectedCountLabel.Size = new System.Drawing.Size(56, 13);
		selectedCountLabel.TabIndex = 9;
		selectedCountLabel.Text = StringTable.Get(549080085);
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new System.Drawing.Size(418, 354);
		Controls.Add(areasPanel);
		Controls.Add(placeholderLabel);
		Controls.Add(generalPanel);
		Controls.Add(bottomRule);
		Controls.Add(cancelButton);
		Controls.Add(saveButton);
		Controls.Add(pageListView);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = StringTable.Get(549079074);
		ShowIcon = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
		Text = StringTable.Get(549079066);
		Load += new EventHandler(delegate(object a, EventArgs e)
		{
			LoadTitle();
			LoadAreas();
			LoadSeverity();
			LoadOnlyActual();
			if (areaListView.CheckedIndices.Count > 0)
			{
				int num = areaListView.CheckedIndices[0] + 4;
				if (num >= areaListView.Items.Count)
				{
					num = areaListView.Items.Count - 1;
				}
				areaListView.EnsureVisible(num);
			}
			changed = false;
		});
		generalPanel.ResumeLayout(false);
		generalPanel.PerformLayout();
		areasPanel.ResumeLayout(false);
		areasPanel.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}
}
