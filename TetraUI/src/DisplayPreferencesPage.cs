/*
 * Builds a three-page preferences dialog (appearance, source filtering and column sorting) over
 * one PreferencesForm object. On load the controls are filled from the preferences, and then the
 * dirty flag is cleared. Later edits set the flag again. OK writes sources, appearance and columns
 * back only when the flag is set. A font choice is written at once and marks a restart, which
 * makes a later Cancel close report OK. In the sorting page, list position becomes each column's
 * priority.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;

using BosMon;
using BosMon.Gui;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Prefs;

#endregion

internal sealed class DisplayPreferencesPage : BosMonPreferencesDialog2
{
	private readonly PreferencesForm _preferences;
	/// <summary>
	/// Set by the change handlers. It is cleared at the end of OnLoad because filling the controls
	/// raises those same events. OnOkButtonClick saves only while it is true.
	/// </summary>
	private bool _isDirty;
	/// <summary>
	/// Set after a font is chosen. That font is already written to the preferences, so
	/// OnFormClosing turns a Cancel into OK.
	/// </summary>
	private bool _restart;

	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.Panel flpConfigFields;
	private System.Windows.Forms.TextBox tbConfigTitle;
	private System.Windows.Forms.Label lblTitleName;
	private ColorComboBox cbBackColor;
	private System.Windows.Forms.Label lblBackColor;
	private ColorComboBox cbForeColor;
	private System.Windows.Forms.Label lblForeColor;
	private System.Windows.Forms.Panel pnlSourcesPage;
	private System.Windows.Forms.CheckedListBox clbSources;
	private System.Windows.Forms.Panel _sourcesPanel;
	private System.Windows.Forms.Label lblNoSources;
	private System.Windows.Forms.Panel panel1;
	private System.Windows.Forms.Button btnMoveUp;
	private System.Windows.Forms.CheckedListBox talkgroupList;
	private System.Windows.Forms.Button btnMoveDowm;
	private System.Windows.Forms.TextBox tbDateFormat;
	private System.Windows.Forms.Label lblDateFormat;
	private BosMon.Gui.BosMonSectionBox bosMonSectionBox2;
	private BosMon.Gui.BosMonSectionBox pnlSources;
	private System.Windows.Forms.CheckBox cbAutoSave;
	private System.Windows.Forms.CheckBox cbShowSeconds;
	private System.Windows.Forms.CheckBox cbHighlightWeekends;
	private System.Windows.Forms.Button btnFont;
	private System.Windows.Forms.Label lblFontSize;
	private System.Windows.Forms.Label lblFontName;
	private System.Windows.Forms.Label label3;
	private System.Windows.Forms.Label lblFont;

	public DisplayPreferencesPage(PreferencesForm preferences)
	{
		if (preferences == null)
			throw new BosMonArgumentNullException(nameof(preferences));

		_preferences = preferences;

		InitializeComponent();

		var helpLink = HelpLink.CreateFromIdentifier("/Reporting/Help/TetraUi.htm", "General_Options::Tetra_Select_Options", "/Reporting/Help/TetraUi.htm");
		// Each item pairs a title and icon with one of the panels built in InitializeComponent.
		// All three pages share one help link.
		SetItems(new[] {
			new PreferencesItem("General Appearance", ImageResources.GetStopBitmap(), flpConfigFields, helpLink),
			new PreferencesItem("Filtering", ImageResources.GetChartBitmap(), pnlSourcesPage, helpLink),
			new PreferencesItem("Sorting", ImageResources.GetPortBitmap(), panel1, helpLink)
		});
	}

	private IEnumerable<ComboBoxItem> GetSources()
	{
		// Each source from the "TetraEventProcessor" processor is wrapped with its description as
		// text and the source itself in Tag. SaveSources reads Tag back as ITetraSource.
		return Instance.Host.GetEventProcessor<ITetraEventProcessor>("TetraEventProcessor").Sources
			.Select(source => new ComboBoxItem { Text = source.SourceDescription, Tag = source });
	}

	private void InitializeSources()
	{
        // With no sources, the list is hidden and the "No sources available." panel is shown
        // instead.
        if (Instance.Host.GetEventProcessor<ITetraEventProcessor>("TetraEventProcessor").Sources.Count > 0)
        {
            clbSources.Visible = true;
            _sourcesPanel.Visible = false;

            using (new BosMon.Gui.ListBoxBeginEndUpdateHelper(clbSources))
            {
                // Clearing first keeps a repeated call from adding duplicate entries.
                this.clbSources.Items.Clear();
                foreach (var item in GetSources())
                {
                    var itemIndex = this.clbSources.Items.Add(item);
                    // A source starts checked only when its Id is in the stored array. For
                    // example, with a stored array of {3, 7}, source 7 is checked and source 5 is
                    // not. A null array leaves every source unchecked.
                    if (_preferences.GetColumnOrder() != null)
                        if (Array.IndexOf(_preferences.GetColumnOrder(), ((ITetraSource)item.Tag).Id) >= 0)
                            this.clbSources.SetItemChecked(itemIndex, true);
                }
            }
        }
        else
        {
            clbSources.Visible = false;
            _sourcesPanel.Visible = true;
        }
    }
    
    private void SaveSources()
    {
        // Collects the Ids of the checked sources in list order. For example, checked sources 3
        // and 7 give {3, 7}. With nothing checked, this gives an empty array.
        int[] idArray = clbSources.CheckedItems.Cast<ComboBoxItem>().Select(item => ((ITetraSource)item.Tag).Id).ToArray();
        _preferences.SetColumnOrder(idArray);
    }

	private void LoadAppearance()
	{
		// The title lives on the BosMonFormConfiguration view of the preferences. The cast throws
		// InvalidCastException if the object is not one.
		tbConfigTitle.Text = ((BosMonFormConfiguration)_preferences).WindowTitle;
		tbDateFormat.Text = _preferences.GetDateFormat();
		cbShowSeconds.Checked = _preferences.GetShowSeconds();
		cbHighlightWeekends.Checked = _preferences.GetHighlightWeekends();
		cbAutoSave.Checked = _preferences.GetAutoSave();
		
		lblFontName.Text = _preferences.GetDisplayFont().FontFamily.Name;
		// Shows the chosen family and style at the default control size, so the sample fits the
		// label. The real size goes into lblFontSize.
		lblFontName.Font = new Font(_preferences.GetDisplayFont().FontFamily, Control.DefaultFont.Size, _preferences.GetDisplayFont().Style);
		lblFontSize.Text = _preferences.GetDisplayFont().Size.ToString();
	}

	private bool CheckSetting()
	{
		return true;
	}

	private void SaveAppearance()
	{
		_preferences.SetDateFormat(tbDateFormat.Text);
		((BosMonFormConfiguration)_preferences).WindowTitle = tbConfigTitle.Text;
		_preferences.SetShowSeconds(cbShowSeconds.Checked);
		_preferences.SetHighlightWeekends(cbHighlightWeekends.Checked);
		_preferences.SetAutoSave(cbAutoSave.Checked);
	}

	private void OnOkButtonClick(object sender, EventArgs e)
	{
		// With no recorded change, nothing is written, but the dialog still closes with OK.
		if (_isDirty)
		{
			// A false result keeps the dialog open and writes nothing.
			if (!CheckSetting())
			{
				return;
			}
			SaveSources();
			SaveAppearance();
			SaveTalkgroups();
		}

		DialogResult = DialogResult.OK;
		Close();
	}
	
	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		// A font change was already stored, so the caller is told OK even after Cancel.
		if (_restart && DialogResult == DialogResult.Cancel)
		{
			DialogResult = DialogResult.OK;
		}
		
		base.OnFormClosing(e);
	}

    private void OnCancelButtonClick(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void btnFont_Click(object sender, EventArgs e)
    {
		// Starts from the current display font and hides the colour, effects and apply options.
		using(var fdlg = new FontDialog() { Font = _preferences.GetDisplayFont(), ShowColor = false, ShowEffects = false, ShowApply = false })
		{
			if (fdlg.ShowDialog() == DialogResult.OK)
			{
				// Written straight into the preferences, not deferred to OK, so Cancel does not
				// undo it.
				_preferences.SetDisplayFont(fdlg.Font);
				lblFontName.Text = _preferences.GetDisplayFont().FontFamily.Name;
				lblFontName.Font = new Font(_preferences.GetDisplayFont().FontFamily, Control.DefaultFont.Size, _preferences.GetDisplayFont().Style);
				lblFontSize.Text = _preferences.GetDisplayFont().Size.ToString();

				_restart = true;
			}
		}
    }

    private void OnLoad(object sender, EventArgs e)
    {
        LoadAppearance();
        InitializeSources();
        LoadTalkgroups();
        _isDirty = false;
    }

    private void clbSources_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        _isDirty = true;
    }

	private void OnTitleChanged(object sender, EventArgs e)
	{
		_isDirty = true;
	}

	private void OnDateFormatChanged(object sender, EventArgs e)
	{
		_isDirty = true;
	}

	private void OnBackColorChanged(object sender, EventArgs e)
	{
		_isDirty = true;
	}

	private void OnForeColorChanged(object sender, EventArgs e)
	{
		_isDirty = true;
	}

	private void btnMoveDowm_Click(object sender, EventArgs e)
	{
		// Swaps the selected item with the one above it, then moves the selection with it. The
		// button is enabled only when SelectedIndex > 0, so the lower index is at least 0. For
		// example, with item 2 selected, items 1 and 2 swap and the selection becomes 1.
		MoveListItem(talkgroupList.SelectedIndex - 1, talkgroupList.SelectedIndex);
		talkgroupList.SelectedIndex--;
		_isDirty = true;
	}

	private void btnMoveUp_Click(object sender, EventArgs e)
	{
		// Swaps the selected item with the one below it. The button is enabled only when the
		// selection is not the last item. For example, with item 1 selected in a list of 4, items
		// 1 and 2 swap and the selection becomes 2.
		MoveListItem(talkgroupList.SelectedIndex + 1, talkgroupList.SelectedIndex);
		talkgroupList.SelectedIndex++;
		_isDirty = true;
	}

	/// <summary>
	/// Exchanges both the entries and their checked states, so each checkmark stays with its
	/// column.
	/// </summary>
	private void MoveListItem(int dest, int src)
	{
		// save src values
		object srcItem = talkgroupList.Items[src];

		// copy items
		talkgroupList.Items[src] = talkgroupList.Items[dest];
		talkgroupList.Items[dest] = srcItem;

		// copy state
		bool srcState = talkgroupList.GetItemChecked(src);
		talkgroupList.SetItemChecked(src, talkgroupList.GetItemChecked(dest));
		talkgroupList.SetItemChecked(dest, srcState);
	}

	private void LoadTalkgroups()
	{
		using (new BosMon.Gui.ListBoxBeginEndUpdateHelper(talkgroupList))
		{
			// add columns
			for (int index = 0; index < _preferences.Columns.Length; index++)
			{
				var column = _preferences.Columns[index];
				// The column object goes into Tag. Both the comparer and SaveTalkgroups cast it
				// back to ScanOptions.
				talkgroupList.Items.Add(new ComboBoxItem(column.GetSubtitle()) { Tag = column });
			}

			// sort by priority
			ArrayList.Adapter(talkgroupList.Items).Sort(new ComboBoxItemComparer());
					
			// set values
			for (int index = 0; index < talkgroupList.Items.Count; index++)
			{
				var item = (ComboBoxItem)talkgroupList.Items[index];
				// Check states are set after sorting so that they land on the sorted positions.
				talkgroupList.SetItemChecked(index, ((ScanOptions)item.Tag).IsEnabled());
			}
		}
	}

	/// <summary>
	/// Turns list position into priority, so the top entry gets 0. Three items get 0, 1 and 2. The
	/// check states become IsEnabled, and WriteColumnSettings then stores all columns.
	/// </summary>
	private void SaveTalkgroups()
	{
		// iterate list
		for (int index = 0; index < talkgroupList.Items.Count; index++)
		{
			var item = (ComboBoxItem)talkgroupList.Items[index];

			// get related column options
			var tgInfo = (ScanOptions)item.Tag;
			// set new order
			tgInfo.SetPriority(index);
			// select
			tgInfo.SetEnabled(talkgroupList.GetItemChecked(index));
		}
		// update
		_preferences.WriteColumnSettings();
	}

	private void talkgroupList_ItemCheck(object sender, ItemCheckEventArgs e)
	{
		_isDirty = true;
	}

	private void talkgroupList_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Keeps both move buttons within bounds: "up" needs an item after the selection and "down"
		// needs one before it.
		btnMoveUp.Enabled = talkgroupList.SelectedIndex < talkgroupList.Items.Count - 1;
		btnMoveDowm.Enabled = talkgroupList.SelectedIndex > 0;
	}

	private void OnAutoSaveCheckedChanged(object sender, EventArgs e)
	{
		_isDirty = true;
	}

	private void OnShowSecondsCheckedChanged(object sender, EventArgs e)
	{
		_isDirty = true;
	}

	private void OnHighlightWeekendsCheckedChanged(object sender, EventArgs e)
	{
		_isDirty = true;
	}

	protected override void Dispose(bool disposing)
	{
		// The components container is disposed only on an explicit Dispose.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		var resources = new FormImages();
		this.flpConfigFields = new System.Windows.Forms.Panel();
		this.bosMonSectionBox2 = new BosMon.Gui.BosMonSectionBox();
		this.btnFont = new System.Windows.Forms.Button();
		this.cbAutoSave = new System.Windows.Forms.CheckBox();
		this.lblFontSize = new System.Windows.Forms.Label();
		this.cbShowSeconds = new System.Windows.Forms.CheckBox();
		this.lblFontName = new System.Windows.Forms.Label();
		this.cbHighlightWeekends = new System.Windows.Forms.CheckBox();
		this.label3 = new System.Windows.Forms.Label();
		this.lblBackColor = new System.Windows.Forms.Label();
		this.lblFont = new System.Windows.Forms.Label();
		this.tbDateFormat = new System.Windows.Forms.TextBox();
		this.cbBackColor = new ColorComboBox();
		this.lblDateFormat = new System.Windows.Forms.Label();
		this.lblForeColor = new System.Windows.Forms.Label();
		this.cbForeColor = new ColorComboBox();
		this.tbConfigTitle = new System.Windows.Forms.TextBox();
		this.lblTitleName = new System.Windows.Forms.Label();
		this.pnlSourcesPage = new System.Windows.Forms.Panel();
		this.pnlSources = new BosMon.Gui.BosMonSectionBox();
		this._sourcesPanel = new System.Windows.Forms.Panel();
		this.lblNoSources = new System.Windows.Forms.Label();
		this.clbSources = new System.Windows.Forms.CheckedListBox();
		this.panel1 = new System.Windows.Forms.Panel();
		this.btnMoveUp = new System.Windows.Forms.Button();
		this.talkgroupList = new System.Windows.Forms.CheckedListBox();
		this.btnMoveDowm = new System.Windows.Forms.Button();
		this.flpConfigFields.SuspendLayout();
		this.bosMonSectionBox2.ContentsPanel.SuspendLayout();
		this.bosMonSectionBox2.SuspendLayout();
		this.pnlSourcesPage.SuspendLayout();
		this.pnlSources.ContentsPanel.SuspendLayout();
		this.pnlSources.SuspendLayout();
		this._sourcesPanel.SuspendLayout();
		this.panel1.SuspendLayout();
		this.SuspendLayout();
		// 
		// flpConfigFields
		// 
		this.flpConfigFields.Controls.Add(this.bosMonSectionBox2);
		this.flpConfigFields.Controls.Add(this.tbConfigTitle);
		this.flpConfigFields.Controls.Add(this.lblTitleName);
		this.flpConfigFields.Location = new System.Drawing.Point(51, 59);
		this.flpConfigFields.Name = "flpConfigFields";
		this.flpConfigFields.Size = new System.Drawing.Size(610, 455);
		this.flpConfigFields.TabIndex = 8;
		// 
		// bosMonSectionBox2
		// 
		this.bosMonSectionBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.btnFont);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.cbAutoSave);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.lblFontSize);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.cbShowSeconds);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.lblFontName);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.cbHighlightWeekends);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.label3);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.lblBackColor);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.lblFont);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.tbDateFormat);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.cbBackColor);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.lblDateFormat);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.lblForeColor);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.cbForeColor);
		this.bosMonSectionBox2.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.bosMonSectionBox2.ContentsPanel.Enabled = true;
		this.bosMonSectionBox2.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.bosMonSectionBox2.ContentsPanel.Name = "ContentsPanel";
		this.bosMonSectionBox2.ContentsPanel.Size = new System.Drawing.Size(604, 278);
		this.bosMonSectionBox2.ContentsPanel.TabIndex = 3;
		this.bosMonSectionBox2.ContentsPanel.Visible = true;
		this.bosMonSectionBox2.Location = new System.Drawing.Point(3, 43);
		this.bosMonSectionBox2.Name = "bosMonSectionBox2";
		this.bosMonSectionBox2.Size = new System.Drawing.Size(604, 306);
		this.bosMonSectionBox2.TabIndex = 38;
		this.bosMonSectionBox2.Title = "General Appearance";
		// 
		// btnFont
		// 
		this.btnFont.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnFont.Location = new System.Drawing.Point(520, 237);
		this.btnFont.Name = "btnFont";
		this.btnFont.Size = new System.Drawing.Size(75, 23);
		this.btnFont.TabIndex = 41;
		this.btnFont.Text = "Select";
		this.btnFont.UseVisualStyleBackColor = true;
		this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
		// 
		// cbAutoSave
		// 
		this.cbAutoSave.AutoSize = true;
		this.cbAutoSave.Location = new System.Drawing.Point(3, 125);
		this.cbAutoSave.Name = "cbAutoSave";
		this.cbAutoSave.Size = new System.Drawing.Size(196, 19);
		this.cbAutoSave.TabIndex = 40;
		this.cbAutoSave.Text = "Save settings automatically";
		this.cbAutoSave.UseVisualStyleBackColor = true;
		this.cbAutoSave.CheckedChanged += new System.EventHandler(this.OnAutoSaveCheckedChanged);
		// 
		// lblFontSize
		// 
		this.lblFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.lblFontSize.BackColor = System.Drawing.Color.White;
		this.lblFontSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.lblFontSize.Location = new System.Drawing.Point(560, 204);
		this.lblFontSize.Name = "lblFontSize";
		this.lblFontSize.Size = new System.Drawing.Size(35, 18);
		this.lblFontSize.TabIndex = 43;
		this.lblFontSize.Text = "10";
		this.lblFontSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// cbShowSeconds
		// 
		this.cbShowSeconds.AutoSize = true;
		this.cbShowSeconds.Location = new System.Drawing.Point(3, 150);
		this.cbShowSeconds.Name = "cbShowSeconds";
		this.cbShowSeconds.Size = new System.Drawing.Size(157, 19);
		this.cbShowSeconds.TabIndex = 38;
		this.cbShowSeconds.Text = "Show seconds";
		this.cbShowSeconds.UseVisualStyleBackColor = true;
		this.cbShowSeconds.CheckedChanged += new System.EventHandler(this.OnShowSecondsCheckedChanged);
		// 
		// lblFontName
		// 
		this.lblFontName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.lblFontName.BackColor = System.Drawing.Color.White;
		this.lblFontName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.lblFontName.Location = new System.Drawing.Point(91, 205);
		this.lblFontName.Name = "lblFontName";
		this.lblFontName.Size = new System.Drawing.Size(417, 17);
		this.lblFontName.TabIndex = 42;
		this.lblFontName.Text = "10";
		this.lblFontName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// cbHighlightWeekends
		// 
		this.cbHighlightWeekends.AutoSize = true;
		this.cbHighlightWeekends.Location = new System.Drawing.Point(3, 175);
		this.cbHighlightWeekends.Name = "cbHighlightWeekends";
		this.cbHighlightWeekends.Size = new System.Drawing.Size(141, 19);
		this.cbHighlightWeekends.TabIndex = 39;
		this.cbHighlightWeekends.Text = "Highlight weekends";
		this.cbHighlightWeekends.UseVisualStyleBackColor = true;
		this.cbHighlightWeekends.CheckedChanged += new System.EventHandler(this.OnHighlightWeekendsCheckedChanged);
		// 
		// label3
		// 
		this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.label3.AutoSize = true;
		this.label3.Location = new System.Drawing.Point(515, 207);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(44, 15);
		this.label3.TabIndex = 40;
		this.label3.Text = "Size";
		// 
		// lblBackColor
		// 
		this.lblBackColor.AutoSize = true;
		this.lblBackColor.Enabled = false;
		this.lblBackColor.Location = new System.Drawing.Point(26, 93);
		this.lblBackColor.Name = "lblBackColor";
		this.lblBackColor.Size = new System.Drawing.Size(103, 15);
		this.lblBackColor.TabIndex = 32;
		this.lblBackColor.Text = "Background colour:";
		// 
		// lblFont
		// 
		this.lblFont.AutoSize = true;
		this.lblFont.Location = new System.Drawing.Point(3, 207);
		this.lblFont.Name = "lblFont";
		this.lblFont.Size = new System.Drawing.Size(58, 15);
		this.lblFont.TabIndex = 39;
		this.lblFont.Text = "Font:";
		// 
		// tbDateFormat
		// 
		this.tbDateFormat.Location = new System.Drawing.Point(105, 8);
		this.tbDateFormat.Name = "tbDateFormat";
		this.tbDateFormat.Size = new System.Drawing.Size(139, 20);
		this.tbDateFormat.TextChanged += new System.EventHandler(this.OnDateFormatChanged);
		this.tbDateFormat.TabIndex = 37;
		// 
		// cbBackColor
		// 
		this.cbBackColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		this.cbBackColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbBackColor.FormattingEnabled = true;
		this.cbBackColor.Enabled = false;
		this.cbBackColor.Location = new System.Drawing.Point(159, 85);
		this.cbBackColor.Name = "cbBackColor";
		this.cbBackColor.Size = new System.Drawing.Size(149, 21);
		this.cbBackColor.TabIndex = 33;
		this.cbBackColor.SelectedIndexChanged += new System.EventHandler(this.OnBackColorChanged);
		// 
		// lblDateFormat
		// 
		this.lblDateFormat.AutoSize = true;
		this.lblDateFormat.Location = new System.Drawing.Point(9, 11);
		this.lblDateFormat.Name = "lblDateFormat";
		this.lblDateFormat.Size = new System.Drawing.Size(88, 15);
		this.lblDateFormat.TabIndex = 36;
		this.lblDateFormat.Text = "Date format:";
		// 
		// lblForeColor
		// 
		this.lblForeColor.AutoSize = true;
		this.lblForeColor.Enabled = false;
		this.lblForeColor.Location = new System.Drawing.Point(45, 66);
		this.lblForeColor.Name = "lblForeColor";
		this.lblForeColor.Size = new System.Drawing.Size(61, 15);
		this.lblForeColor.TabIndex = 34;
		this.lblForeColor.Text = "Font colour:";
		// 
		// cbForeColor
		// 
		this.cbForeColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		this.cbForeColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbForeColor.FormattingEnabled = true;
		this.cbForeColor.Enabled = false;
		this.cbForeColor.Location = new System.Drawing.Point(159, 58);
		this.cbForeColor.Name = "cbForeColor";
		this.cbForeColor.Size = new System.Drawing.Size(149, 21);
		this.cbForeColor.TabIndex = 35;
		this.cbForeColor.SelectedIndexChanged += new System.EventHandler(this.OnForeColorChanged);
		// 
		// tbConfigTitle
		// 
		this.tbConfigTitle.Location = new System.Drawing.Point(109, 14);
		this.tbConfigTitle.Name = "tbConfigTitle";
		this.tbConfigTitle.Size = new System.Drawing.Size(228, 20);
		this.tbConfigTitle.TabIndex = 1;
		this.tbConfigTitle.TextChanged += new System.EventHandler(this.OnTitleChanged);
		// 
		// lblTitleName
		// 
		this.lblTitleName.AutoSize = true;
		this.lblTitleName.Location = new System.Drawing.Point(14, 17);
		this.lblTitleName.Name = "lblTitleName";
		this.lblTitleName.Size = new System.Drawing.Size(70, 15);
		this.lblTitleName.TabIndex = 0;
		this.lblTitleName.Text = "Window Title:";
		// 
		// pnlSourcesPage
		// 
		this.pnlSourcesPage.Controls.Add(this.pnlSources);
		this.pnlSourcesPage.Location = new System.Drawing.Point(1425, 28);
		this.pnlSourcesPage.Name = "pnlSourcesPage";
		this.pnlSourcesPage.Size = new System.Drawing.Size(610, 455);
		this.pnlSourcesPage.TabIndex = 22;
		// 
		// pnlSources
		// 
		this.pnlSources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		// 
		// pnlSources.ContentsPanel
		// 
		this.pnlSources.ContentsPanel.Controls.Add(this._sourcesPanel);
		this.pnlSources.ContentsPanel.Controls.Add(this.clbSources);
		this.pnlSources.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.pnlSources.ContentsPanel.Enabled = true;
		this.pnlSources.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.pnlSources.ContentsPanel.Name = "ContentsPanel";
		this.pnlSources.ContentsPanel.Size = new System.Drawing.Size(604, 421);
		this.pnlSources.ContentsPanel.TabIndex = 3;
		this.pnlSources.ContentsPanel.Visible = true;
		this.pnlSources.Location = new System.Drawing.Point(3, 3);
		this.pnlSources.Name = "pnlSources";
		this.pnlSources.Size = new System.Drawing.Size(604, 449);
		this.pnlSources.TabIndex = 0;
		this.pnlSources.Title = "Sources";
		// 
		// _sourcesPanel
		// 
		this._sourcesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this._sourcesPanel.BackColor = System.Drawing.SystemColors.Window;
		this._sourcesPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this._sourcesPanel.Controls.Add(this.lblNoSources);
		this._sourcesPanel.Location = new System.Drawing.Point(171, 147);
		this._sourcesPanel.Name = "_sourcesPanel";
		this._sourcesPanel.Size = new System.Drawing.Size(272, 94);
		this._sourcesPanel.TabIndex = 0;
		this._sourcesPanel.Visible = false;
		// 
		// lblNoSources
		// 
		this.lblNoSources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.lblNoSources.AutoSize = true;
		this.lblNoSources.Location = new System.Drawing.Point(5, 30);
		this.lblNoSources.Name = "lblNoSources";
		this.lblNoSources.Size = new System.Drawing.Size(262, 30);
		this.lblNoSources.TabIndex = 0;
		this.lblNoSources.Text = "No sources available.";
		this.lblNoSources.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// clbSources
		// 
		this.clbSources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.clbSources.FormattingEnabled = true;
		this.clbSources.HorizontalScrollbar = true;
		this.clbSources.Location = new System.Drawing.Point(0, 0);
		this.clbSources.Name = "clbSources";
		this.clbSources.Size = new System.Drawing.Size(604, 409);
		this.clbSources.TabIndex = 11;
		this.clbSources.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbSources_ItemCheck);
		// 
		// panel1
		// 
		this.panel1.Controls.Add(this.btnMoveUp);
		this.panel1.Controls.Add(this.talkgroupList);
		this.panel1.Controls.Add(this.btnMoveDowm);
		this.panel1.Location = new System.Drawing.Point(1400, 98);
		this.panel1.Name = "panel1";
		this.panel1.Size = new System.Drawing.Size(610, 455);
		this.panel1.TabIndex = 23;
		// 
		// btnMoveUp
		// 
		this.btnMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnMoveUp.Enabled = false;
		this.btnMoveUp.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveUp.Image")));
		this.btnMoveUp.Location = new System.Drawing.Point(579, 36);
		this.btnMoveUp.Name = "btnMoveUp";
		this.btnMoveUp.Size = new System.Drawing.Size(28, 23);
		this.btnMoveUp.TabIndex = 11;
		this.btnMoveUp.UseVisualStyleBackColor = true;
		this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
		// 
		// talkgroupList
		// 
		this.talkgroupList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.talkgroupList.FormattingEnabled = true;
		this.talkgroupList.Location = new System.Drawing.Point(3, 8);
		this.talkgroupList.Name = "talkgroupList";
		this.talkgroupList.Size = new System.Drawing.Size(570, 439);
		this.talkgroupList.TabIndex = 10;
		this.talkgroupList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.talkgroupList_ItemCheck);
		this.talkgroupList.SelectedIndexChanged += new System.EventHandler(this.talkgroupList_SelectedIndexChanged);
		// 
		// btnMoveDowm
		// 
		this.btnMoveDowm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnMoveDowm.Enabled = false;
		this.btnMoveDowm.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveDowm.Image")));
		this.btnMoveDowm.Location = new System.Drawing.Point(579, 8);
		this.btnMoveDowm.Name = "btnMoveDowm";
		this.btnMoveDowm.Size = new System.Drawing.Size(28, 23);
		this.btnMoveDowm.TabIndex = 9;
		this.btnMoveDowm.UseVisualStyleBackColor = true;
		this.btnMoveDowm.Click += new System.EventHandler(this.btnMoveDowm_Click);
		// 
		// DisplayPreferencesPage
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(784, 541);
		this.Controls.Add(this.flpConfigFields);
		this.Controls.Add(this.panel1);
		this.Controls.Add(this.pnlSourcesPage);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Name = "DisplayPreferencesPage";
		this.OkButtonClick += new System.EventHandler(this.OnOkButtonClick);
		this.CancelButtonClick += new System.EventHandler(this.OnCancelButtonClick);
		this.Load += new System.EventHandler(this.OnLoad);
		this.Controls.SetChildIndex(this.pnlSourcesPage, 0);
		this.Controls.SetChildIndex(this.panel1, 0);
		this.Controls.SetChildIndex(this.flpConfigFields, 0);
		this.flpConfigFields.ResumeLayout(false);
		this.flpConfigFields.PerformLayout();
		this.bosMonSectionBox2.ContentsPanel.ResumeLayout(false);
		this.bosMonSectionBox2.ContentsPanel.PerformLayout();
		this.bosMonSectionBox2.ResumeLayout(false);
		this.pnlSourcesPage.ResumeLayout(false);
		this.pnlSources.ContentsPanel.ResumeLayout(false);
		this.pnlSources.ResumeLayout(false);
		this._sourcesPanel.ResumeLayout(false);
		this._sourcesPanel.PerformLayout();
		this.panel1.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	/// <summary>
	/// Orders list entries by the priority of the ScanOptions in their Tag, ascending. Both entries
	/// must be ComboBoxItems whose Tag is ScanOptions, or the casts throw.
	/// </summary>
	internal sealed class ComboBoxItemComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			var left = (ComboBoxItem)x;
			var right = (ComboBoxItem)y;
			return ((ScanOptions)left.Tag).GetPriority().CompareTo(((ScanOptions)right.Tag).GetPriority());
		}
	}
}
