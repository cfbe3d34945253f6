using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.UserManagement;
using HttpPages;
using ResponseManager;
using System;
using System.Linq;
using System.Windows.Forms;

partial class SettingsForm

{
    private delegate void TagCloseHandler(object sender, EventArgs e);

    private System.ComponentModel.IContainer components = null;
    private BosMonListView _LocationListView;
    private System.Windows.Forms.Button _CancelButton;
    private System.Windows.Forms.Button _OKButton;
    private VertRule _VertRule;
    private System.Windows.Forms.Panel _SpecificCallersForm;
    private TagsControl _AllExcludedTagsControl;
    private System.Windows.Forms.Button _AllExcludedTagsEditButton;
    private System.Windows.Forms.Button _AllIncludedTagsEditButton;
    private TagsControl _AllIncludedTagsControl;
    private HorizRule _HorizRule;
    private System.Windows.Forms.Label _ClientSizeLabel;
    private System.Windows.Forms.GroupBox _AllIncludedTagsGroupBox;
    private System.Windows.Forms.GroupBox _AllExcludedTagsGroupBox;
    private System.Windows.Forms.Panel _AllCallersForm;
    private HorizRule _AllCallersHorizRule;
    private System.Windows.Forms.TextBox _AllCloseTitleTextBox;
    private System.Windows.Forms.Label _AllCloseTitleLabel;
    private System.Windows.Forms.Panel _LocationForm;
    private System.Windows.Forms.Label _AllIncludedTagsLabel;
    private System.Windows.Forms.Label _AllExcludedTagsLabel;
    private System.Windows.Forms.Label _SpecificProfileLabel;
    private System.Windows.Forms.ComboBox _SpecificProfileComboBox;
    private System.Windows.Forms.GroupBox _SpecificIncludedTagsGroupBox;
    private System.Windows.Forms.Label _SpecificIncludedTagsLabel;
    private TagsControl _SpecificIncludedTagsControl;
    private System.Windows.Forms.Button _SpecificIncludedTagsEditButton;

    public SettingsForm(
        AccessTagConfiguration form
    )

    {
        if ((_Form = form) == null) throw new BosMonArgumentNullException();
        InitializeComponent();
        ClientSize = new System.Drawing.Size(_ClientSizeLabel.Location);

        _AllCallersForm.Location = _SpecificCallersForm.Location = _LocationForm.Location;
    }

    private void _SetupTagsControl(TagsControl control, TagCloseHandler handler, IAccountTag[] tags)

    {
        var _ = new SuspendResumeLayoutHelper(control, false);
        try
        {
            control.Clear();

            if (tags != null)
            {
                foreach (var tag in tags)
                {
                    var item = new TagControlItem(tag.Name) { Tag = tag };
                    item.CloseClick += new EventHandler(handler);
                    control.Add(item);
                }
            }
        }
        finally
        {
            _.Dispose();
        }
    }

    private void _SetupProfiles(ComboBox comboBox, int selected)
    {
        var _ = new SuspendResumeLayoutHelper(comboBox, false);
        try
        {
            int selectedIndex = -1;
            comboBox.Items.Clear();
            foreach (var profile in ResponseManagementPlugin.GetInstance().ResponseProfiles)
            {
                if (profile.Id == selected)
                    selectedIndex = comboBox.Items.Add(profile);
                else
                    comboBox.Items.Add(profile);
            }

            if (selectedIndex >= 0)
                comboBox.SelectedIndex = selectedIndex;
        }
        finally
        {
            _.Dispose();
        }
    }

    private void _LoadFormContents()

    {
        _AllCloseTitleTextBox.Text = _Form.WindowTitle;
        _SetupProfiles(_SpecificProfileComboBox, _Form.GetResponseProfileId());

        _AllIncludedTags = _Form.GetAlarmAccountTags();
        _AllExcludedTags = _Form.GetGeneralAccountTags();
        _SpecificIncludedTags = _Form.GetReportAccountTags();

        _SetupTagsControl(_AllIncludedTagsControl, new TagCloseHandler(_AllIncludedTags_Delegated), _AllIncludedTags);
        _SetupTagsControl(_AllExcludedTagsControl, new TagCloseHandler(_AllExcludedTags_Delegated), _AllExcludedTags);
        _SetupTagsControl(_SpecificIncludedTagsControl, new TagCloseHandler(_SpecificIncludedTags_Delegated), _SpecificIncludedTags);
    }

    private void _SaveFormContents()
    {
        if (!Misc.IsUrlPartValid(_AllCloseTitleTextBox.Text)) throw new BosMonException(ResourceStringLoader.DecodeString(-151792138));
        if (_SpecificProfileComboBox.SelectedIndex < 0) throw new BosMonException(ResourceStringLoader.DecodeString(-151793070));
        _Form.WindowTitle = _AllCloseTitleTextBox.Text;
        _Form.SetResponseProfileId(((IResponseProfile)_SpecificProfileComboBox.SelectedItem).Id);
        _Form.SetAlarmAccountTags(_AllIncludedTags);
        _Form.SetGeneralAccountTags(_AllExcludedTags);
        _Form.SetReportAccountTags(_SpecificIncludedTags);
    }

    private void _AllIncludedTags_Delegated(object sender, EventArgs e)
    {
        var item = (TagControlItem)sender;
        var tag = (IAccountTag)item.Tag;
        _AllIncludedTags = _AllIncludedTags.Where(t => t != tag).ToArray();
        _SetupTagsControl(_AllIncludedTagsControl, new TagCloseHandler(_AllIncludedTags_Delegated), _AllIncludedTags);
    }

    private void _AllExcludedTags_Delegated(object sender, EventArgs e)
    {
        var item = (TagControlItem)sender;
        var tag = (IAccountTag)item.Tag;
        _AllExcludedTags = _AllExcludedTags.Where(t => t != tag).ToArray();
        _SetupTagsControl(_AllExcludedTagsControl, new TagCloseHandler(_AllExcludedTags_Delegated), _AllExcludedTags);
    }

    private void _SpecificIncludedTags_Delegated(object sender, EventArgs e)
    {
        var item = (TagControlItem)sender;
        var tag = (IAccountTag)item.Tag;
        _SpecificIncludedTags = _SpecificIncludedTags.Where(t => t != tag).ToArray();
        _SetupTagsControl(_SpecificIncludedTagsControl, new TagCloseHandler(_SpecificIncludedTags_Delegated), _SpecificIncludedTags);
    }

    private void _AllIncludedTagsEdit_Click(object sender, EventArgs e)

    {
        var allTags = AccessManager.GetInstance().AccountTags;
        var dlg = new EditTagsDlg() { Tags = _AllIncludedTags?.OfType<AccountTag>().ToArray() };
        if (dlg.ShowDialog() != DialogResult.OK) return;
        _AllIncludedTags = dlg.Tags;

        _SetupTagsControl(_AllIncludedTagsControl, new TagCloseHandler(_AllIncludedTags_Delegated), _AllIncludedTags);
    }

    private void _AllExcludedTagsEdit_Click(object sender, EventArgs e)

    {
        var allTags = AccessManager.GetInstance().AccountTags;

        var dlg = new EditTagsDlg() { Tags = _AllExcludedTags?.OfType<AccountTag>().ToArray() };
        if (dlg.ShowDialog() != DialogResult.OK) return;
        _AllExcludedTags = dlg.Tags;

        _SetupTagsControl(_AllExcludedTagsControl, new TagCloseHandler(_AllExcludedTags_Delegated), _AllExcludedTags);
    }

    private void _OK_Click(object sender, EventArgs e)
    {
        _SaveFormContents();

        DialogResult = DialogResult.OK;
        Close();
    }

    private void _ListView_SelectedIndexChanged(object sender, EventArgs e)

    {
        _AllCallersForm.Visible =
        _SpecificCallersForm.Visible = false;

        if (_LocationListView.SelectedIndices.Count > 0)
        {
            int selection = _LocationListView.SelectedItems[0].Index;

            switch ((_SelectedAlertType = selection))
            {
                case 0: _AllCallersForm.Visible = true; break;
                case 1: _SpecificCallersForm.Visible = true; break;
            }
        }
    }

    private void _SpecificIncludedTagsEdit_Click(object sender, EventArgs e)
    {
        var allTags = AccessManager.GetInstance().AccountTags;

        var dlg = new EditTagsDlg() { Tags = _SpecificIncludedTags?.OfType<AccountTag>().ToArray() };
        if (dlg.ShowDialog() != DialogResult.OK) return;
        _SpecificIncludedTags = dlg.Tags;

        _SetupTagsControl(_SpecificIncludedTagsControl, new TagCloseHandler(_SpecificIncludedTags_Delegated), _SpecificIncludedTags);
    }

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
        System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(ResourceStringLoader.DecodeString(-151793139), 0);
        System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(ResourceStringLoader.DecodeString(-151793121));
        this._CancelButton = new System.Windows.Forms.Button();
        this._OKButton = new System.Windows.Forms.Button();
        this._VertRule = new BosMon.Gui.VertRule();
        this._SpecificCallersForm = new System.Windows.Forms.Panel();
        this._SpecificIncludedTagsGroupBox = new System.Windows.Forms.GroupBox();
        this._SpecificIncludedTagsLabel = new System.Windows.Forms.Label();
        this._SpecificIncludedTagsControl = new BosMon.Gui.TagsControl();
        this._SpecificIncludedTagsEditButton = new System.Windows.Forms.Button();
        this._AllIncludedTagsGroupBox = new System.Windows.Forms.GroupBox();
        this._AllIncludedTagsLabel = new System.Windows.Forms.Label();
        this._AllIncludedTagsControl = new BosMon.Gui.TagsControl();
        this._AllIncludedTagsEditButton = new System.Windows.Forms.Button();
        this._AllExcludedTagsGroupBox = new System.Windows.Forms.GroupBox();
        this._AllExcludedTagsLabel = new System.Windows.Forms.Label();
        this._AllExcludedTagsControl = new BosMon.Gui.TagsControl();
        this._AllExcludedTagsEditButton = new System.Windows.Forms.Button();
        this._LocationListView = new BosMon.Gui.BosMonListView();
        this._HorizRule = new BosMon.Gui.HorizRule();
        this._ClientSizeLabel = new System.Windows.Forms.Label();
        this._AllCallersForm = new System.Windows.Forms.Panel();
        this._SpecificProfileComboBox = new System.Windows.Forms.ComboBox();
        this._SpecificProfileLabel = new System.Windows.Forms.Label();
        this._AllCallersHorizRule = new BosMon.Gui.HorizRule();
        this._AllCloseTitleTextBox = new System.Windows.Forms.TextBox();
        this._AllCloseTitleLabel = new System.Windows.Forms.Label();
        this._LocationForm = new System.Windows.Forms.Panel();
        this._SpecificCallersForm.SuspendLayout();
        this._SpecificIncludedTagsGroupBox.SuspendLayout();
        this._AllIncludedTagsGroupBox.SuspendLayout();
        this._AllExcludedTagsGroupBox.SuspendLayout();
        this._AllCallersForm.SuspendLayout();
        this.SuspendLayout();
        // 
        // _CancelButton
        // 
        this._CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._CancelButton.Location = new System.Drawing.Point(325, 399);
        this._CancelButton.Name = ResourceStringLoader.DecodeString(-151793134);
        this._CancelButton.Size = new System.Drawing.Size(75, 23);
        this._CancelButton.TabIndex = 13;
        this._CancelButton.Text = ResourceStringLoader.DecodeString(-151793118);
        this._CancelButton.UseVisualStyleBackColor = true;
        this._CancelButton.Click += new System.EventHandler((sender, e) =>
        {
            DialogResult = DialogResult.Cancel;
            Close();
        });
        // 
        // _OKButton
        // 
        this._OKButton.Location = new System.Drawing.Point(244, 399);
        this._OKButton.Name = ResourceStringLoader.DecodeString(-151793102);
        this._OKButton.Size = new System.Drawing.Size(75, 23);
        this._OKButton.TabIndex = 12;
        this._OKButton.Text = ResourceStringLoader.DecodeString(-151792954);
        this._OKButton.UseVisualStyleBackColor = true;
        this._OKButton.Click += new System.EventHandler(this._OK_Click);
        // 
        // _VertRule
        // 
        this._VertRule.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        this._VertRule.Location = new System.Drawing.Point(103, 0);
        this._VertRule.Name = ResourceStringLoader.DecodeString(-151792929);
        this._VertRule.Size = new System.Drawing.Size(2, 641);
        this._VertRule.TabIndex = 14;
        // 
        // _SpecificCallersForm
        // 
        this._SpecificCallersForm.Controls.Add(this._SpecificIncludedTagsGroupBox);
        this._SpecificCallersForm.Controls.Add(this._AllIncludedTagsGroupBox);
        this._SpecificCallersForm.Controls.Add(this._AllExcludedTagsGroupBox);
        this._SpecificCallersForm.Location = new System.Drawing.Point(521, 0);
        this._SpecificCallersForm.Name = ResourceStringLoader.DecodeString(-151792913);
        this._SpecificCallersForm.Size = new System.Drawing.Size(290, 381);
        this._SpecificCallersForm.TabIndex = 15;
        // 
        // _SpecificIncludedTagsGroupBox
        // 
        this._SpecificIncludedTagsGroupBox.Controls.Add(this._SpecificIncludedTagsLabel);
        this._SpecificIncludedTagsGroupBox.Controls.Add(this._SpecificIncludedTagsControl);
        this._SpecificIncludedTagsGroupBox.Controls.Add(this._SpecificIncludedTagsEditButton);
        this._SpecificIncludedTagsGroupBox.Location = new System.Drawing.Point(7, 249);
        this._SpecificIncludedTagsGroupBox.Name = ResourceStringLoader.DecodeString(-151792897);
        this._SpecificIncludedTagsGroupBox.Size = new System.Drawing.Size(280, 112);
        this._SpecificIncludedTagsGroupBox.TabIndex = 11;
        this._SpecificIncludedTagsGroupBox.TabStop = false;
        this._SpecificIncludedTagsGroupBox.Text = ResourceStringLoader.DecodeString(-151793009);
        // 
        // _SpecificIncludedTagsLabel
        // 
        this._SpecificIncludedTagsLabel.AutoSize = true;
        this._SpecificIncludedTagsLabel.Location = new System.Drawing.Point(6, 16);
        this._SpecificIncludedTagsLabel.Name = ResourceStringLoader.DecodeString(-151793005);
        this._SpecificIncludedTagsLabel.Size = new System.Drawing.Size(34, 13);
        this._SpecificIncludedTagsLabel.TabIndex = 6;
        this._SpecificIncludedTagsLabel.Text = ResourceStringLoader.DecodeString(-151792988);
        // 
        // _SpecificIncludedTagsControl
        // 
        this._SpecificIncludedTagsControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this._SpecificIncludedTagsControl.Location = new System.Drawing.Point(6, 36);
        this._SpecificIncludedTagsControl.Name = ResourceStringLoader.DecodeString(-151792968);
        this._SpecificIncludedTagsControl.Size = new System.Drawing.Size(268, 43);
        this._SpecificIncludedTagsControl.TabIndex = 6;
        // 
        // _SpecificIncludedTagsEditButton
        // 
        this._SpecificIncludedTagsEditButton.Location = new System.Drawing.Point(199, 85);
        this._SpecificIncludedTagsEditButton.Name = ResourceStringLoader.DecodeString(-151792831);
        this._SpecificIncludedTagsEditButton.Size = new System.Drawing.Size(75, 23);
        this._SpecificIncludedTagsEditButton.TabIndex = 7;
        this._SpecificIncludedTagsEditButton.Text = ResourceStringLoader.DecodeString(-151792794);
        this._SpecificIncludedTagsEditButton.UseVisualStyleBackColor = true;
        this._SpecificIncludedTagsEditButton.Click += new System.EventHandler(this._SpecificIncludedTagsEdit_Click);
        // 
        // _AllIncludedTagsGroupBox
        // 
        this._AllIncludedTagsGroupBox.Controls.Add(this._AllIncludedTagsLabel);
        this._AllIncludedTagsGroupBox.Controls.Add(this._AllIncludedTagsControl);
        this._AllIncludedTagsGroupBox.Controls.Add(this._AllIncludedTagsEditButton);
        this._AllIncludedTagsGroupBox.Location = new System.Drawing.Point(7, 131);
        this._AllIncludedTagsGroupBox.Name = ResourceStringLoader.DecodeString(-151792782);
        this._AllIncludedTagsGroupBox.Size = new System.Drawing.Size(280, 112);
        this._AllIncludedTagsGroupBox.TabIndex = 10;
        this._AllIncludedTagsGroupBox.TabStop = false;
        this._AllIncludedTagsGroupBox.Text = ResourceStringLoader.DecodeString(-151792894);
        // 
        // _AllIncludedTagsLabel
        // 
        this._AllIncludedTagsLabel.AutoSize = true;
        this._AllIncludedTagsLabel.Location = new System.Drawing.Point(6, 16);
        this._AllIncludedTagsLabel.Name = ResourceStringLoader.DecodeString(-151792850);
        this._AllIncludedTagsLabel.Size = new System.Drawing.Size(127, 13);
        this._AllIncludedTagsLabel.TabIndex = 6;
        this._AllIncludedTagsLabel.Text = ResourceStringLoader.DecodeString(-151792861);
        // 
        // _AllIncludedTagsControl
        // 
        this._AllIncludedTagsControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this._AllIncludedTagsControl.Location = new System.Drawing.Point(6, 36);
        this._AllIncludedTagsControl.Name = ResourceStringLoader.DecodeString(-151792699);
        this._AllIncludedTagsControl.Size = new System.Drawing.Size(268, 43);
        this._AllIncludedTagsControl.TabIndex = 6;
        // 
        // _AllIncludedTagsEditButton
        // 
        this._AllIncludedTagsEditButton.Location = new System.Drawing.Point(199, 85);
        this._AllIncludedTagsEditButton.Name = ResourceStringLoader.DecodeString(-151792657);
        this._AllIncludedTagsEditButton.Size = new System.Drawing.Size(75, 23);
        this._AllIncludedTagsEditButton.TabIndex = 7;
        this._AllIncludedTagsEditButton.Text = ResourceStringLoader.DecodeString(-151792794);
        this._AllIncludedTagsEditButton.UseVisualStyleBackColor = true;
        this._AllIncludedTagsEditButton.Click += new System.EventHandler(this._AllIncludedTagsEdit_Click);
        // 
        // _AllExcludedTagsGroupBox
        // 
        this._AllExcludedTagsGroupBox.Controls.Add(this._AllExcludedTagsLabel);
        this._AllExcludedTagsGroupBox.Controls.Add(this._AllExcludedTagsControl);
        this._AllExcludedTagsGroupBox.Controls.Add(this._AllExcludedTagsEditButton);
        this._AllExcludedTagsGroupBox.Location = new System.Drawing.Point(7, 3);
        this._AllExcludedTagsGroupBox.Name = ResourceStringLoader.DecodeString(-151792647);
        this._AllExcludedTagsGroupBox.Size = new System.Drawing.Size(280, 122);
        this._AllExcludedTagsGroupBox.TabIndex = 9;
        this._AllExcludedTagsGroupBox.TabStop = false;
        this._AllExcludedTagsGroupBox.Text = ResourceStringLoader.DecodeString(-151792759);
        // 
        // _AllExcludedTagsLabel
        // 
        this._AllExcludedTagsLabel.AutoSize = true;
        this._AllExcludedTagsLabel.Location = new System.Drawing.Point(3, 16);
        this._AllExcludedTagsLabel.Name = ResourceStringLoader.DecodeString(-151792748);
        this._AllExcludedTagsLabel.Size = new System.Drawing.Size(200, 13);
        this._AllExcludedTagsLabel.TabIndex = 5;
        this._AllExcludedTagsLabel.Text = ResourceStringLoader.DecodeString(-151792727);
        // 
        // _AllExcludedTagsControl
        // 
        this._AllExcludedTagsControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this._AllExcludedTagsControl.Location = new System.Drawing.Point(6, 36);
        this._AllExcludedTagsControl.Name = ResourceStringLoader.DecodeString(-151793573);
        this._AllExcludedTagsControl.Size = new System.Drawing.Size(268, 49);
        this._AllExcludedTagsControl.TabIndex = 0;
        // 
        // _AllExcludedTagsEditButton
        // 
        this._AllExcludedTagsEditButton.Location = new System.Drawing.Point(199, 91);
        this._AllExcludedTagsEditButton.Name = ResourceStringLoader.DecodeString(-151793565);
        this._AllExcludedTagsEditButton.Size = new System.Drawing.Size(75, 23);
        this._AllExcludedTagsEditButton.TabIndex = 4;
        this._AllExcludedTagsEditButton.Text = ResourceStringLoader.DecodeString(-151792794);
        this._AllExcludedTagsEditButton.UseVisualStyleBackColor = true;
        this._AllExcludedTagsEditButton.Click += new System.EventHandler(this._AllExcludedTagsEdit_Click);
        // 
        // _LocationListView
        // 
        this._LocationListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this._LocationListView.Dock = System.Windows.Forms.DockStyle.Left;
        this._LocationListView.DoubleClickActivation = false;
        this._LocationListView.ForbidEmptySelection = true;
        this._LocationListView.GridLines = true;
        this._LocationListView.HideSelection = false;
        this._LocationListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2});
        this._LocationListView.Location = new System.Drawing.Point(0, 0);
        this._LocationListView.MultiSelect = false;
        this._LocationListView.Name = ResourceStringLoader.DecodeString(-151793653);
        this._LocationListView.Size = new System.Drawing.Size(105, 649);
        this._LocationListView.TabIndex = 11;
        this._LocationListView.TileSize = new System.Drawing.Size(100, 60);
        this._LocationListView.UseCompatibleStateImageBehavior = false;
        this._LocationListView.View = System.Windows.Forms.View.Tile;
        this._LocationListView.SelectedIndexChanged += new System.EventHandler(this._ListView_SelectedIndexChanged);
        // 
        // _HorizRule
        // 
        this._HorizRule.Location = new System.Drawing.Point(110, 390);
        this._HorizRule.Name = ResourceStringLoader.DecodeString(-151793646);
        this._HorizRule.Size = new System.Drawing.Size(290, 2);
        this._HorizRule.TabIndex = 16;
        // 
        // _ClientSizeLabel
        // 
        this._ClientSizeLabel.AutoSize = true;
        this._ClientSizeLabel.Location = new System.Drawing.Point(400, 430);
        this._ClientSizeLabel.Name = ResourceStringLoader.DecodeString(-151793629);
        this._ClientSizeLabel.Size = new System.Drawing.Size(54, 13);
        this._ClientSizeLabel.TabIndex = 17;
        this._ClientSizeLabel.Text = ResourceStringLoader.DecodeString(-151793611);
        this._ClientSizeLabel.Visible = false;
        // 
        // _AllCallersForm
        // 
        this._AllCallersForm.Controls.Add(this._SpecificProfileComboBox);
        this._AllCallersForm.Controls.Add(this._SpecificProfileLabel);
        this._AllCallersForm.Controls.Add(this._AllCallersHorizRule);
        this._AllCallersForm.Controls.Add(this._AllCloseTitleTextBox);
        this._AllCallersForm.Controls.Add(this._AllCloseTitleLabel);
        this._AllCallersForm.Location = new System.Drawing.Point(469, 25);
        this._AllCallersForm.Name = ResourceStringLoader.DecodeString(-151793467);
        this._AllCallersForm.Size = new System.Drawing.Size(290, 290);
        this._AllCallersForm.TabIndex = 18;
        // 
        // _SpecificProfileComboBox
        // 
        this._SpecificProfileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._SpecificProfileComboBox.FormattingEnabled = true;
        this._SpecificProfileComboBox.Location = new System.Drawing.Point(15, 68);
        this._SpecificProfileComboBox.Name = ResourceStringLoader.DecodeString(-151793451);
        this._SpecificProfileComboBox.Size = new System.Drawing.Size(231, 21);
        this._SpecificProfileComboBox.TabIndex = 26;
        // 
        // _SpecificProfileLabel
        // 
        this._SpecificProfileLabel.AutoSize = true;
        this._SpecificProfileLabel.Location = new System.Drawing.Point(12, 52);
        this._SpecificProfileLabel.Name = ResourceStringLoader.DecodeString(-151793416);
        this._SpecificProfileLabel.Size = new System.Drawing.Size(86, 13);
        this._SpecificProfileLabel.TabIndex = 25;
        this._SpecificProfileLabel.Text = ResourceStringLoader.DecodeString(-151793523);
        // 
        // _AllCallersHorizRule
        // 
        this._AllCallersHorizRule.Location = new System.Drawing.Point(13, 38);
        this._AllCallersHorizRule.Name = ResourceStringLoader.DecodeString(-151793516);
        this._AllCallersHorizRule.Size = new System.Drawing.Size(229, 2);
        this._AllCallersHorizRule.TabIndex = 24;
        // 
        // _AllCloseTitleTextBox
        // 
        this._AllCloseTitleTextBox.Location = new System.Drawing.Point(79, 9);
        this._AllCloseTitleTextBox.Name = ResourceStringLoader.DecodeString(-151793499);
        this._AllCloseTitleTextBox.Size = new System.Drawing.Size(167, 20);
        this._AllCloseTitleTextBox.TabIndex = 23;
        // 
        // _AllCloseTitleLabel
        // 
        this._AllCloseTitleLabel.AutoSize = true;
        this._AllCloseTitleLabel.Location = new System.Drawing.Point(12, 12);
        this._AllCloseTitleLabel.Name = ResourceStringLoader.DecodeString(-151793329);
        this._AllCloseTitleLabel.Size = new System.Drawing.Size(61, 13);
        this._AllCloseTitleLabel.TabIndex = 22;
        this._AllCloseTitleLabel.Text = ResourceStringLoader.DecodeString(-151793344);
        // 
        // _LocationForm
        // 
        this._LocationForm.Location = new System.Drawing.Point(110, 0);
        this._LocationForm.Name = ResourceStringLoader.DecodeString(-151793300);
        this._LocationForm.Size = new System.Drawing.Size(290, 290);
        this._LocationForm.TabIndex = 19;
        this._LocationForm.Visible = false;
        // 
        // SettingsForm
        // 
        this.AcceptButton = this._OKButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this._CancelButton;
        this.ClientSize = new System.Drawing.Size(869, 649);
        this.Controls.Add(this._SpecificCallersForm);
        this.Controls.Add(this._LocationForm);
        this.Controls.Add(this._AllCallersForm);
        this.Controls.Add(this._ClientSizeLabel);
        this.Controls.Add(this._HorizRule);
        this.Controls.Add(this._VertRule);
        this.Controls.Add(this._LocationListView);
        this.Controls.Add(this._CancelButton);
        this.Controls.Add(this._OKButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStringLoader.DecodeString(-151793285);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = ResourceStringLoader.DecodeString(-151793384);
        this.Load += new System.EventHandler((sender, e) =>
        {
            if (_SelectedAlertType >= 0 && _SelectedAlertType < _LocationListView.Items.Count)
                _LocationListView.Items[_SelectedAlertType].Selected = true;
            _LoadFormContents();
        });
        this._SpecificCallersForm.ResumeLayout(false);
        this._SpecificIncludedTagsGroupBox.ResumeLayout(false);
        this._SpecificIncludedTagsGroupBox.PerformLayout();
        this._AllIncludedTagsGroupBox.ResumeLayout(false);
        this._AllIncludedTagsGroupBox.PerformLayout();
        this._AllExcludedTagsGroupBox.ResumeLayout(false);
        this._AllExcludedTagsGroupBox.PerformLayout();
        this._AllCallersForm.ResumeLayout(false);
        this._AllCallersForm.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
