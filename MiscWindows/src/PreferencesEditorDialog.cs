/*
 * A preferences dialog that edits the MapConfiguration held by a MapWindow. The constructor checks
 * both objects, builds the controls and registers ScrapePanel as the dialog's single page. On
 * Load, SetValues copies the configuration into the controls and clears _dirty. Every edit
 * handler, tag removal and accepted tag editor sets _dirty again. OK writes the controls back
 * through SaveValues only when _dirty is set, and Cancel closes without writing. Each tag is shown
 * as a TagControlItem whose Tag holds its AccountTag, and EnumTags reads them back from there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon;
using BosMon.Data.Location;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;
using BosMon.UserManagement;

//----------------------------------------------------------------------------
internal sealed class PreferencesEditorDialog: BosMonPreferencesDialog2
{
	/// <summary>
	/// Set by every change handler and tag edit, and cleared once the controls are first filled; OK
	/// consults it to decide whether to write.
	/// </summary>
	bool								_dirty;
	/// <summary>
	/// The object returned by the window's GetConfiguration; SaveValues writes into it and
	/// SetValues reads from it.
	/// </summary>
	MapConfiguration					_settings;
	/// <summary>
	/// Supplies the configuration and the category list that fills CBSiteId.
	/// </summary>
	MapWindow 							_scrape;
	IContainer							components;
	internal Panel ScrapePanel;
	internal TextBox TB_jdbSiteURL;
	internal Label SiteUrlLabel;
	internal Label SiteIdLabel;
	internal ComboBox CBSiteId;
	internal TextBox TB_AppendToJdb;
	internal Label AdditionalUrlLabel;
	internal Label AdditionalUrlLabel2;
	internal TextBox TB_jdbPlacemark;
	internal Label PlacemarkLabel;
	private BosMon.Gui.HelpPictureBox HelpBtnSiteUrl;
	private ToolTip tooltip;
	private CheckBox AcceptSelfSignedCertsCB;
	private BosMonSectionBox bosMonSectionBox1;
	private BosMonSectionBox bosMonSectionBox2;
	private Button TagsBtn;
	private TagsControl TagsControl;
	private Label label3;
	internal ComboBox CBTopic;

	////////////////////////////////////////////////////////////////////////////
	public PreferencesEditorDialog(MapWindow scrape)
	{
		// Checked before GetConfiguration is called on it.
		if (scrape == null)
		{
			throw new BosMonArgumentNullException(nameof(scrape));
		}

		 // The dialog edits this configuration object directly in SaveValues.
		 MapConfiguration settings = scrape.GetConfiguration();
		if (settings == null)
		{
			throw new BosMonArgumentNullException();
		}
		 _settings = settings;
		 _scrape = scrape;
		 InitializeComponent();

		// Help link attached to the only preferences page below.
		HelpLink helpBtn = HelpLink.CreateFromIdentifier(
			"{FD132475-C424-4ea2-ACDA-B295F51D4DD4}",
			 BosMonPreferencesDialog2.CHANNEL_JDB_CTRL_ID,
			 AudioChannel.JORNALDEBORDO.ToString());

		this.SetItems(new PreferencesItem[]
		{
			new PreferencesItem(StringResources.Str1452, ImageResources.GetMapImage(), ScrapePanel, helpBtn),
		});
	}

	////////////////////////////////////////////////////////////////////////////
	private void SetTags(AccountTag[] tags)
	{
		// Handlers are removed before clearing so that replaced items keep no reference to this
		// dialog.
		foreach(var item in TagsControl.Items)
		{
			item.CloseClick -= this.OnTagCloseClicked;
		}

		TagsControl.Clear();

		// A null tag array leaves the control empty.
		if (tags != null)
		{
			foreach (var tag in tags)
			{
				// The item shows the tag's name, while Tag keeps the AccountTag so EnumTags and
				// OnTagsButtonClick can recover it.
				var i = new TagControlItem(tag.Name);
				i.Tag = tag;
				i.CloseClick += this.OnTagCloseClicked;
				this.TagsControl.Add(i);
			}
		}
	}
	/// <summary>
	/// Yields lazily in display order and runs only when SaveValues calls ToArray.
	/// </summary>
	private IEnumerable<AccountTag> EnumTags()
	{
		foreach(var ctrlItem in this.TagsControl.Items)
		{
			// Every item's Tag holds the AccountTag set in SetTags; the cast relies on that.
			AccountTag tag = (AccountTag)ctrlItem.Tag;
			yield return tag;
		}

	}
	////////////////////////////////////////////////////////////////////////////
	private void OnTagCloseClicked(object sender, EventArgs e)
	{
		_dirty = true;
		// Unhooking before removal keeps the removed item from keeping this dialog alive.
		var ctrl = (TagControlItem)sender;
		ctrl.CloseClick -= this.OnTagCloseClicked;
		TagsControl.Remove(ctrl);
	}
	////////////////////////////////////////////////////////////////////////////
	private bool SelfSignedCertsReencounterEventHandlerValidation()
	{
		return true;
	}

	////////////////////////////////////////////////////////////////////////////
	private void SetValues()
	{
		this.TB_jdbPlacemark.Text = _settings.WindowTitle;
		// The text is turned back into a position by GeoCoordinates.FromString in SaveValues.
		this.TB_jdbSiteURL.Text = _settings.GetLocation().ToString();
		this.TB_AppendToJdb.Text = _settings.GetCaption();

		// The check box reads the configuration's toolbar flag, and SaveValues writes it back
		// through SetShowToolbar.
		this.AcceptSelfSignedCertsCB.Checked = _settings.GetShowToolbar();

		// The combo's item order must match the TOPIC enum values, since the index and the enum
		// are cast to each other both ways.
		this.CBTopic.SelectedIndex = (int)_settings.GetHelpTopic();

		this.SetTags(_settings.GetAccountTags());

		{
			// Categories are appended to the combo's items without clearing it first.
			CategoryInfo[] options = _scrape.GetVehicleTagArray();
			for (int i = 0; i < options.Length; i++)
			{
				CategoryInfo config = options[i];
				int j = this.CBSiteId.Items.Add(config);
				// The last option whose Id matches the stored site id wins the selection.
				if (_settings.GetViewMode() == config.Order)
				{
					// Example: for Order values 3, 5 and 3 with view mode 3, index 0 is selected
					// first and then index 2, which is kept. Each selection fires
					// OnCBSiteId_Selected.
					this.CBSiteId.SelectedIndex = j;
				}
			}
		}
	}
	////////////////////////////////////////////////////////////////////////////
	private void SaveValues()
	{
		// Each control is written back to the field that SetValues read it from.
		_settings.WindowTitle							= this.TB_jdbPlacemark.Text;
		// A position that GeoCoordinates.FromString cannot read is not caught here.
		_settings.SetLocation(GeoCoordinates.FromString(this.TB_jdbSiteURL.Text));
		_settings.SetCaption(this.TB_AppendToJdb.Text);

		_settings.SetShowToolbar(AcceptSelfSignedCertsCB.Checked);

		// Example: selecting "Public" gives index 2, so the TOPIC whose value is 2 is stored.
		_settings.SetHelpTopic((MapConfiguration.TOPIC)this.CBTopic.SelectedIndex);
		// Tags are stored in the order the control shows them.
		_settings.SetAccountTags(EnumTags().ToArray());

		// With no matching category in the list, the combo stays unselected and the stored site id
		// is kept.
		if (this.CBSiteId.SelectedItem != null)
		{
			_settings.SetViewMode(((CategoryInfo)this.CBSiteId.SelectedItem).Order);
		}
	}
	////////////////////////////////////////////////////////////////////////////
	private void OnLoad(object sender, EventArgs e)
	{
		// Runs after InitializeComponent has wired the change handlers, so filling the controls
		// sets _dirty.
		this.SetValues();
		// Filling the controls fires their change handlers, so the flag is reset afterwards;
		// without this every dialog would save on OK.
		_dirty = false;
	}

	////////////////////////////////////////////////////////////////////////////
	private void OnOkButtonClick(object sender, EventArgs e)
	{
		// When nothing changed, OK closes without writing, so values are saved only after an edit.
		if (_dirty)
		{
			// This check always passes, so saving is never blocked here.
			if (!this.SelfSignedCertsReencounterEventHandlerValidation())
			{
				return;
			}
			this.SaveValues();
		}

		// OK reports success whether or not anything was written.
		this.DialogResult = DialogResult.OK;
		this.Close();
	}

	////////////////////////////////////////////////////////////////////////////
	private void OnCancelButtonClick(object sender, EventArgs e)
	{
		// Edits are discarded because _settings is written only in SaveValues.
		this.DialogResult = DialogResult.Cancel;
		this.Close();
	}

	////////////////////////////////////////////////////////////////////////////
	private void OnCBSiteId_Selected(object sender, EventArgs e)
	{
		_dirty = true;
	}

	////////////////////////////////////////////////////////////////////////////
	private void OnSiteUrlTextChanged(object sender, EventArgs e)
	{
		_dirty = true;
	}

	////////////////////////////////////////////////////////////////////////////
	private void OnItemCheck(object sender, ItemCheckEventArgs e)
	{
		_dirty = true;
	}
	////////////////////////////////////////////////////////////////////////////
	private void OnHelpBtnClick(object sender, EventArgs e)
	{
		// Shown at TB_AppendToJdb for 15000 ms, which is 15 seconds.
		this.tooltip.Show(StringResources.Str2803,
			this.TB_AppendToJdb,
			15000);
	}
	////////////////////////////////////////////////////////////////////////////
	private void OnTagsButtonClick(object sender, EventArgs e)
	{
		EditTagsDlg dlg = new EditTagsDlg();
		// The editor gets the current tags, so tags removed here but not yet saved stay removed.
		dlg.Tags = this.TagsControl.Items.Select(x => (AccountTag)x.Tag).ToArray();
		if (dlg.ShowDialog() == DialogResult.OK)
		{
			// Tags are replaced only on OK; a cancelled editor leaves the list and the flag as
			// they were.
			_dirty = true;

			// SetTags unhooks the old items before rebuilding the list from the editor's result.
			this.SetTags(dlg.Tags);
		}
	}

	////////////////////////////////////////////////////////////////////////////
	protected override void Dispose(bool disposing)
	{
		// components owns the tooltip, so disposing it releases the tooltip with the form.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Designer layout. The title, caption and topic controls and the check box mark the dialog
	/// dirty through inline lambdas. The site combo and the site URL box use the named handlers
	/// above.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.ScrapePanel = new System.Windows.Forms.Panel();
		this.bosMonSectionBox2 = new BosMonSectionBox();
		this.TagsBtn = new System.Windows.Forms.Button();
		this.TagsControl = new BosMon.Gui.TagsControl();
		this.bosMonSectionBox1 = new BosMonSectionBox();
		this.label3 = new System.Windows.Forms.Label();
		this.CBTopic = new System.Windows.Forms.ComboBox();
		this.AcceptSelfSignedCertsCB = new System.Windows.Forms.CheckBox();
		this.AdditionalUrlLabel2 = new System.Windows.Forms.Label();
		this.HelpBtnSiteUrl = new BosMon.Gui.HelpPictureBox();
		this.AdditionalUrlLabel = new System.Windows.Forms.Label();
		this.TB_AppendToJdb = new System.Windows.Forms.TextBox();
		this.CBSiteId = new System.Windows.Forms.ComboBox();
		this.SiteIdLabel = new System.Windows.Forms.Label();
		this.TB_jdbSiteURL = new System.Windows.Forms.TextBox();
		this.SiteUrlLabel = new System.Windows.Forms.Label();
		this.TB_jdbPlacemark = new System.Windows.Forms.TextBox();
		this.PlacemarkLabel = new System.Windows.Forms.Label();
		this.tooltip = new System.Windows.Forms.ToolTip(this.components);
		this.ScrapePanel.SuspendLayout();
		this.bosMonSectionBox2.ContentsPanel.SuspendLayout();
		this.bosMonSectionBox2.SuspendLayout();
		this.bosMonSectionBox1.ContentsPanel.SuspendLayout();
		this.bosMonSectionBox1.SuspendLayout();
		this.SuspendLayout();
		// 
		// ScrapePanel
		// 
		this.ScrapePanel.Controls.Add(this.bosMonSectionBox2);
		this.ScrapePanel.Controls.Add(this.bosMonSectionBox1);
		this.ScrapePanel.Controls.Add(this.TB_jdbPlacemark);
		this.ScrapePanel.Controls.Add(this.PlacemarkLabel);
		this.ScrapePanel.Location = new System.Drawing.Point(159, 73);
		this.ScrapePanel.Name = "ScrapePanel";
		this.ScrapePanel.Size = new System.Drawing.Size(610, 455);
		this.ScrapePanel.TabIndex = 3;
		// 
		// bosMonSectionBox2
		// 
		this.bosMonSectionBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		// 
		// bosMonSectionBox2.ContentsPanel
		// 
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.TagsBtn);
		this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.TagsControl);
		this.bosMonSectionBox2.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.bosMonSectionBox2.ContentsPanel.Enabled = true;
		this.bosMonSectionBox2.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.bosMonSectionBox2.ContentsPanel.Name = "ContentsPanel";
		this.bosMonSectionBox2.ContentsPanel.Size = new System.Drawing.Size(601, 73);
		this.bosMonSectionBox2.ContentsPanel.TabIndex = 3;
		this.bosMonSectionBox2.ContentsPanel.Visible = true;
		this.bosMonSectionBox2.Location = new System.Drawing.Point(6, 295);
		this.bosMonSectionBox2.Name = "bosMonSectionBox2";
		this.bosMonSectionBox2.Size = new System.Drawing.Size(601, 101);
		this.bosMonSectionBox2.TabIndex = 26;
		this.bosMonSectionBox2.Title = "Tags";
		// 
		// TagsBtn
		// 
		this.TagsBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.TagsBtn.Location = new System.Drawing.Point(489, 5);
		this.TagsBtn.Name = "TagsBtn";
		this.TagsBtn.Size = new System.Drawing.Size(109, 23);
		this.TagsBtn.TabIndex = 22;
		this.TagsBtn.Text = "&Edit";
		this.TagsBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
		this.TagsBtn.UseVisualStyleBackColor = true;
		this.TagsBtn.Click += new System.EventHandler(this.OnTagsButtonClick);
		// 
		// TagsControl
		// 
		this.TagsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.TagsControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.TagsControl.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
		this.TagsControl.Location = new System.Drawing.Point(5, 5);
		this.TagsControl.Name = "TagsControl";
		this.TagsControl.Size = new System.Drawing.Size(478, 65);
		this.TagsControl.TabIndex = 20;
		// 
		// bosMonSectionBox1
		// 
		this.bosMonSectionBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		// 
		// bosMonSectionBox1.ContentsPanel
		// 
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.label3);
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.CBTopic);
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.AcceptSelfSignedCertsCB);
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.AdditionalUrlLabel2);
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.HelpBtnSiteUrl);
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.AdditionalUrlLabel);
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.TB_AppendToJdb);
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.CBSiteId);
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.SiteIdLabel);
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.TB_jdbSiteURL);
		this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.SiteUrlLabel);
		this.bosMonSectionBox1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.bosMonSectionBox1.ContentsPanel.Enabled = true;
		this.bosMonSectionBox1.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.bosMonSectionBox1.ContentsPanel.Name = "ContentsPanel";
		this.bosMonSectionBox1.ContentsPanel.Size = new System.Drawing.Size(601, 186);
		this.bosMonSectionBox1.ContentsPanel.TabIndex = 3;
		this.bosMonSectionBox1.ContentsPanel.Visible = true;
		this.bosMonSectionBox1.Location = new System.Drawing.Point(3, 46);
		this.bosMonSectionBox1.Name = "bosMonSectionBox1";
		this.bosMonSectionBox1.Size = new System.Drawing.Size(601, 214);
		this.bosMonSectionBox1.TabIndex = 21;
		this.bosMonSectionBox1.Title = "General";
		// 
		// label3
		// 
		this.label3.AutoSize = true;
		this.label3.Location = new System.Drawing.Point(3, 135);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(78, 15);
		this.label3.TabIndex = 22;
		this.label3.Text = "Publish to:";
		// 
		// CBTopic
		// 
		this.CBTopic.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.CBTopic.FormattingEnabled = true;
		this.CBTopic.Items.AddRange(new object[] {
        "Disabled",
        "No Topic",
        "Public"});
		this.CBTopic.Location = new System.Drawing.Point(81, 132);
		this.CBTopic.Name = "CBTopic";
		this.CBTopic.Size = new System.Drawing.Size(210, 21);
		this.CBTopic.TabIndex = 21;
		this.CBTopic.SelectedIndexChanged += new System.EventHandler((sender, e) => { this._dirty = true; });
		// 
		// AcceptSelfSignedCertsCB
		// 
		this.AcceptSelfSignedCertsCB.AutoSize = true;
		this.AcceptSelfSignedCertsCB.Location = new System.Drawing.Point(6, 7);
		this.AcceptSelfSignedCertsCB.Name = "AcceptSelfSignedCertsCB";
		this.AcceptSelfSignedCertsCB.Size = new System.Drawing.Size(147, 19);
		this.AcceptSelfSignedCertsCB.TabIndex = 20;
		this.AcceptSelfSignedCertsCB.Text = "Accept Self-Signed Certs";
		this.AcceptSelfSignedCertsCB.UseVisualStyleBackColor = true;
		this.AcceptSelfSignedCertsCB.CheckedChanged += new System.EventHandler((sender, e) => { this._dirty = true; });
		// 
		// AdditionalUrlLabel2
		// 
		this.AdditionalUrlLabel2.AutoSize = true;
		this.AdditionalUrlLabel2.Location = new System.Drawing.Point(3, 60);
		this.AdditionalUrlLabel2.Name = "AdditionalUrlLabel2";
		this.AdditionalUrlLabel2.Size = new System.Drawing.Size(68, 15);
		this.AdditionalUrlLabel2.TabIndex = 17;
		this.AdditionalUrlLabel2.Text = "Add Search:";
		// 
		// HelpBtnSiteUrl
		// 
		this.HelpBtnSiteUrl.Location = new System.Drawing.Point(275, 60);
		this.HelpBtnSiteUrl.Margin = new System.Windows.Forms.Padding(0);
		this.HelpBtnSiteUrl.Name = "HelpBtnSiteUrl";
		this.HelpBtnSiteUrl.Size = new System.Drawing.Size(16, 16);
		this.HelpBtnSiteUrl.TabIndex = 19;
		this.HelpBtnSiteUrl.Click += new System.EventHandler<System.EventArgs>(this.OnHelpBtnClick);
		// 
		// AdditionalUrlLabel
		// 
		this.AdditionalUrlLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.AdditionalUrlLabel.AutoEllipsis = true;
		this.AdditionalUrlLabel.Location = new System.Drawing.Point(487, 83);
		this.AdditionalUrlLabel.Name = "AdditionalUrlLabel";
		this.AdditionalUrlLabel.Size = new System.Drawing.Size(116, 51);
		this.AdditionalUrlLabel.TabIndex = 12;
		this.AdditionalUrlLabel.Text = "(Use the following syntax exactly, for example: \"Key1=Value1&Key2=Value2\")";
		// 
		// TB_AppendToJdb
		// 
		this.TB_AppendToJdb.Location = new System.Drawing.Point(77, 57);
		this.TB_AppendToJdb.Name = "TB_AppendToJdb";
		this.TB_AppendToJdb.Size = new System.Drawing.Size(193, 20);
		this.TB_AppendToJdb.TabIndex = 18;
		this.TB_AppendToJdb.TextChanged += new System.EventHandler((sender, e) => { this._dirty = true; });
		// 
		// CBSiteId
		// 
		this.CBSiteId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.CBSiteId.FormattingEnabled = true;
		this.CBSiteId.Location = new System.Drawing.Point(77, 30);
		this.CBSiteId.Name = "CBSiteId";
		this.CBSiteId.Size = new System.Drawing.Size(210, 21);
		this.CBSiteId.TabIndex = 8;
		this.CBSiteId.SelectedIndexChanged += new System.EventHandler(this.OnCBSiteId_Selected);
		// 
		// SiteIdLabel
		// 
		this.SiteIdLabel.AutoSize = true;
		this.SiteIdLabel.Location = new System.Drawing.Point(3, 33);
		this.SiteIdLabel.Name = "SiteIdLabel";
		this.SiteIdLabel.Size = new System.Drawing.Size(39, 15);
		this.SiteIdLabel.TabIndex = 9;
		this.SiteIdLabel.Text = "Settings";
		// 
		// TB_jdbSiteURL
		// 
		this.TB_jdbSiteURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.TB_jdbSiteURL.Location = new System.Drawing.Point(77, 83);
		this.TB_jdbSiteURL.Multiline = true;
		this.TB_jdbSiteURL.Name = "TB_jdbSiteURL";
		this.TB_jdbSiteURL.Size = new System.Drawing.Size(404, 43);
		this.TB_jdbSiteURL.TabIndex = 11;
		this.TB_jdbSiteURL.TextChanged += new System.EventHandler(this.OnSiteUrlTextChanged);
		// 
		// SiteUrlLabel
		// 
		this.SiteUrlLabel.AutoSize = true;
		this.SiteUrlLabel.Location = new System.Drawing.Point(3, 86);
		this.SiteUrlLabel.Name = "SiteUrlLabel";
		this.SiteUrlLabel.Size = new System.Drawing.Size(78, 15);
		this.SiteUrlLabel.TabIndex = 10;
		this.SiteUrlLabel.Text = "Site URL:";
		// 
		// TB_jdbPlacemark
		// 
		this.TB_jdbPlacemark.Location = new System.Drawing.Point(80, 16);
		this.TB_jdbPlacemark.Name = "TB_jdbPlacemark";
		this.TB_jdbPlacemark.Size = new System.Drawing.Size(210, 20);
		this.TB_jdbPlacemark.TabIndex = 7;
		this.TB_jdbPlacemark.TextChanged += new System.EventHandler((sender, e) => { this._dirty = true; });
		// 
		// PlacemarkLabel
		// 
		this.PlacemarkLabel.AutoSize = true;
		this.PlacemarkLabel.Location = new System.Drawing.Point(6, 19);
		this.PlacemarkLabel.Name = "PlacemarkLabel";
		this.PlacemarkLabel.Size = new System.Drawing.Size(33, 15);
		this.PlacemarkLabel.TabIndex = 6;
		this.PlacemarkLabel.Text = "Title:";
		// 
		// PreferencesEditorDialog
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(784, 541);
		this.Controls.Add(this.ScrapePanel);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Name = "DailyLogSettingsDlg";
		this.OkButtonClick += new System.EventHandler(this.OnOkButtonClick);
		this.CancelButtonClick += new System.EventHandler(this.OnCancelButtonClick);
		this.Load += new System.EventHandler(this.OnLoad);
		this.Controls.SetChildIndex(this.ScrapePanel, 0);
		this.ScrapePanel.ResumeLayout(false);
		this.ScrapePanel.PerformLayout();
		this.bosMonSectionBox2.ContentsPanel.ResumeLayout(false);
		this.bosMonSectionBox2.ResumeLayout(false);
		this.bosMonSectionBox1.ContentsPanel.ResumeLayout(false);
		this.bosMonSectionBox1.ContentsPanel.PerformLayout();
		this.bosMonSectionBox1.ResumeLayout(false);
		this.ResumeLayout(false);
	}
	#endregion
}
