/*
 * A two-page preferences dialog edits an AlertSettings object: the first page holds the radio
 * name, the second holds the vehicle display mode, the vehicle list, tags, the new-status mode and
 * a filter list. When the form loads, UpdateUI copies the settings into the controls. Edits stay
 * in the controls until OK, which writes them back through SaveRadioName, ApplySettings and
 * ApplyGeneralSettings in that order; Cancel closes without writing. The filterListModified flag,
 * set by filter edits, changes what FillVehiclesList shows in "all vehicles" mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.UserManagement;
using TelegramFilter.Filter;
using TelegramFilter.Gui;

internal sealed class FilterAccessPreferencesDialog : BosMonPreferencesDialog2
{
    private bool filterListModified;
    private readonly AlertSettings settings;

    private IContainer components = null;
    private Label radioNameLabel;
    private TextBox tbRadioName;
    private Button addButton;
    private ListBox vehicleLists;
    private TextBox addTextBox;
    private Button moveDownButton;
    private Button moveUpButton;
    private RadioButton radioSelectedVehicles;
    private RadioButton radioShowAllVehicles;
    private EditFilterListControl filterListControl;
    private CheckBox CheckBoxMode3_DetailCars;
    private Panel panelVehiclesSelection;
    private Panel panelOthers;
    private CheckBox CheckBoxMode3_WithoutFilters;
    private BosMonSectionBox panelMode;
    private BosMonSectionBox panelMode2;
    private BosMonSectionBox panelMode3;
    private Button removeButton;
    private Label addLabel;
    private GroupBox tagsGroupBox;
    private Button tagBtnEdit;
    private TagsControl tagsControl;
    private ComboBox cmbStatusNew;
    private Label statusNewLabel;

    public FilterAccessPreferencesDialog(AlertSettings settings)
    {
        this.settings = settings ?? throw new BosMonArgumentNullException(nameof(settings));

        InitializeComponent();

        HelpLink helpLink = HelpLink.CreateFromIdentifier(
            @"https://docs.example/vehicles-window-help",
            "Návod k tomuto modulu.", "Nápověda");
        SetItems(new List<PreferencesItem>
        {
            new PreferencesItem("Ostatní", ImageResources.GetBitmap1(), panelOthers, helpLink),
            new PreferencesItem("Seznam vozidel", ImageResources.GetBitmap4(), panelVehiclesSelection, helpLink)
        });

        // Both section boxes take panelMode's width, and panelMode2 moves onto panelMode3's
        // position so they overlap; SelectFilterListPanel then shows only one of them.
        panelMode2.Size = new Size(panelMode.Width, panelMode2.Height);
        panelMode3.Size = new Size(panelMode.Width, panelMode3.Height);
        panelMode2.Location = panelMode3.Location;
    }

    /// <summary>
    /// Enables the move and remove buttons from the list position. For three items with index 0
    /// selected, up is off and down is on (1 &lt; 3). For a single item, both are off. Remove is
    /// only enabled in selected-list mode.
    /// </summary>
    private void UpdateVehiclesListSelection()
    {
        UpdateControllersButtons();

        if (vehicleLists.SelectedIndex < 0)
        {
            removeButton.Enabled = moveUpButton.Enabled = moveDownButton.Enabled = false;
            return;
        }

        if (vehicleLists.SelectedIndex == 0)
        {
            moveUpButton.Enabled = false;
            moveDownButton.Enabled = vehicleLists.SelectedIndex + 1 < vehicleLists.Items.Count;
            removeButton.Enabled = radioSelectedVehicles.Checked;
            return;
        }

        if (vehicleLists.SelectedIndex == vehicleLists.Items.Count - 1)
        {
            moveDownButton.Enabled = false;
            moveUpButton.Enabled = vehicleLists.SelectedIndex > 0;
            removeButton.Enabled = radioSelectedVehicles.Checked;
            return;
        }

        moveUpButton.Enabled = moveDownButton.Enabled = true;
        removeButton.Enabled = radioSelectedVehicles.Checked;
    }

    private void SelectFilterListPanel()
    {
        if (radioShowAllVehicles.Checked)
        {
            panelMode3.Visible = false;
            panelMode2.Visible = true;
        }
        else
        {
            panelMode3.Visible = true;
            panelMode2.Visible = false;
        }
    }

    private void LoadRadioName()
    {
        tbRadioName.Text = settings.RadioName;
    }

    private void SaveRadioName()
    {
        settings.RadioName = tbRadioName.Text;
    }

    /// <summary>
    /// A mode other than SelectedList or All leaves both radios as they were.
    /// </summary>
    private void UpdateSettingsControls()
    {
        AlertSettings.AlertMode mode = settings.Mode;
        if (mode == AlertSettings.AlertMode.SelectedList)
        {
            radioSelectedVehicles.Checked = true;
        }
        else if (mode == AlertSettings.AlertMode.All)
        {
            radioShowAllVehicles.Checked = true;
        }

        // The enum's numeric value is used as the combo index, so it must fall within 0–3 to match
        // the four entries.
        cmbStatusNew.SelectedIndex = (int) settings.NewStatusPickMode;
        CheckBoxMode3_DetailCars.Checked = settings.ShowDetailVehicles;
        CheckBoxMode3_WithoutFilters.Checked = settings.ShowWithoutFilters;
    }

    /// <summary>
    /// Writes the mode, the check boxes, the edited filter list, the tags taken from each tag
    /// item's Tag, and the combo index cast back to OrderMode.
    /// </summary>
    private void ApplySettings()
    {
        AlertSettings.AlertMode vehiclesMode;
        if (radioSelectedVehicles.Checked)
            vehiclesMode = AlertSettings.AlertMode.SelectedList;
        else
            vehiclesMode = AlertSettings.AlertMode.All;

        settings.SetMode(vehiclesMode);
        settings.ShowDetailVehicles = CheckBoxMode3_DetailCars.Checked;
        settings.ShowWithoutFilters = CheckBoxMode3_WithoutFilters.Checked;

        settings.FilterList.Import(filterListControl.FilterList);
        var tags = tagsControl.Items;
        settings.SetTags(tags.Select(x => (IAccountTag) x.Tag).ToArray());
        settings.SetNewStatusPickMode((OrderMode) cmbStatusNew.SelectedIndex);
    }

    /// <summary>
    /// Rebuilds the list from settings.Controllers, not from the current list box, so additions not
    /// yet saved are lost whenever it runs. In "all" mode, after a filter edit, it shows a single
    /// LabelItem instead.
    /// </summary>
    private void FillVehiclesList()
    {
        vehicleLists.Items.Clear();
        if (radioShowAllVehicles.Checked && filterListModified)
        {
            vehicleLists.Items.Add(new LabelItem("Seznam vozidel je určen filtry."));
        }
        else
        {
            foreach (string vehicle in settings.Controllers)
            {
                vehicleLists.Items.Add(vehicle);
            }
        }

        UpdateVehiclesListSelection();
    }

    /// <summary>
    /// The filter control gets the result of Clone() rather than settings.FilterList itself;
    /// ApplySettings imports it back on OK. The FilterModified handler is attached last, after that
    /// assignment.
    /// </summary>
    private void UpdateUI()
    {
        LoadRadioName();
        UpdateSettingsControls();
        FillVehiclesList();
        UpdateTagsItems(tagsControl, settings.Tags);

        // Stuff from settings.
        if (settings != null)
        {
            filterListControl.FilterList = (FilterList) settings.FilterList.Clone();
        }
        else
        {
            filterListControl.FilterList = new FilterList();
        }

        filterListControl.FilterModified += FilterModified;
    }

    private void FilterModified(object sender, EventArgs e)
    {
        filterListModified = true;
        FillVehiclesList();
    }

    /// <summary>
    /// Swaps the items at positions indFrom and indTo.
    /// </summary>
    private void MoveItemInListBox(int indFrom, int indTo)
    {
        object objectFrom = vehicleLists.Items[indFrom];
        vehicleLists.Items[indFrom] = vehicleLists.Items[indTo];
        vehicleLists.Items[indTo] = objectFrom;
    }

    /// <summary>
    /// Handlers are detached from the old items before Clear, so discarded items no longer call
    /// back into this dialog. A null array leaves the control empty.
    /// </summary>
    private void UpdateTagsItems(TagsControl control, IAccountTag[] tags)
    {
        using (new SuspendResumeLayoutHelper(control, false))
        {
            foreach (TagControlItem item in control.Items)
            {
                item.CloseClick -= tagItem_CloseClick;
            }

            control.Clear();
            if (tags != null)
            {
                foreach (IAccountTag tag in tags)
                {
                    var item = new TagControlItem(tag.Name) { Tag = tag };
                    item.CloseClick += tagItem_CloseClick;
                    control.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Keeps every item except the clicked one by reference, so another tag with the same name
    /// survives, then rebuilds the control from that array.
    /// </summary>
    private void tagItem_CloseClick(object sender, EventArgs e)
    {
        var closedItem = (TagControlItem) sender;
        IAccountTag[] tags = tagsControl.Items
            .Where(x => !ReferenceEquals(x, closedItem))
            .Select(x => (IAccountTag) x.Tag)
            .ToArray();
        UpdateTagsItems(tagsControl, tags);
    }

    /// <summary>
    /// No duplicate check is made, so the same vehicle can be added more than once.
    /// </summary>
    private void butAdd_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(addTextBox.Text))
        {
            vehicleLists.Items.Add(addTextBox.Text);
        }
    }

    /// <summary>
    /// The removed text goes back into the add box so it can be edited and re-added. This only runs
    /// when a string item is selected, because Remove is disabled otherwise.
    /// </summary>
    private void butRemove_Click(object sender, EventArgs e)
    {
        addTextBox.Text = (string) vehicleLists.SelectedItem;
        vehicleLists.Items.RemoveAt(vehicleLists.SelectedIndex);
    }

    private void butUp_Click(object sender, EventArgs e)
    {
        // The index is captured before the swap, and the selection follows the moved item. For
        // example, an item at 2 moves to 1 and selection becomes 1.
        int tempSelectedIndex = vehicleLists.SelectedIndex;
        MoveItemInListBox(vehicleLists.SelectedIndex, vehicleLists.SelectedIndex - 1);
        vehicleLists.SelectedIndex = tempSelectedIndex - 1;
    }

    private void addTextBox_TextChanged(object sender, EventArgs e)
    {
        UpdateControllersButtons();
    }

    #region private

    private void butDown_Click(object sender, EventArgs e)
    {
        MoveItemInListBox(vehicleLists.SelectedIndex, vehicleLists.SelectedIndex + 1);
        vehicleLists.SelectedIndex += 1;
    }

    private void butCancel1_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void Preferences_Load(object sender, EventArgs e)
    {
        UpdateUI();
    }

    #endregion

    /// <summary>
    /// Toggling the radios raises CheckedChanged on both buttons, so this handler and the next one
    /// each run once per switch.
    /// </summary>
    private void RadioShowVehicleModeMode_CheckedChanged(object sender, EventArgs e)
    {
        SelectFilterListPanel();
        UpdateControllersButtons();
        FillVehiclesList();
    }

    private void RadioShowVehicleListMode_CheckedChanged(object sender, EventArgs e)
    {
        SelectFilterListPanel();
        UpdateControllersButtons();
        FillVehiclesList();
    }

    private void vehicleLists_SelectedIndexChanged(object sender, EventArgs e)
    {
        UpdateVehiclesListSelection();
    }

    private void UpdateControllersButtons()
    {
        if (String.IsNullOrEmpty(addTextBox.Text))
        {
            addButton.Enabled = false;
        }
        else
        {
            addButton.Enabled = true;
        }
    }

    /// <summary>
    /// The order matters: ApplyGeneralSettings reads the list box last, after the mode and filters
    /// are stored.
    /// </summary>
    private void okButton_Click(object sender, EventArgs e)
    {
        SaveRadioName();
        ApplySettings();
        ApplyGeneralSettings();
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// Only non-empty strings are kept, so LabelItem entries are skipped. Saving while only the
    /// label is shown leaves Controllers empty.
    /// </summary>
    private void ApplyGeneralSettings()
    {
        settings.Controllers.Clear();
        foreach (object item in vehicleLists.Items)
        {
            string vehicle = item as string;
            if (!string.IsNullOrEmpty(vehicle))
            {
                settings.Controllers.Add(vehicle);
            }
        }
    }

    private void VehiclesSelectionCheckBox_CheckedChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// A non-string list entry whose ToString supplies the display text, which keeps it distinct
    /// from vehicle names when the list is saved.
    /// </summary>
    private sealed class LabelItem
    {
        private readonly string text;

        public LabelItem(string text)
        {
            this.text = text ?? throw new BosMonArgumentNullException(nameof(text));
        }

        public override string ToString()
        {
            return text;
        }
    }

    private void tagBtnEdit_Click(object sender, EventArgs e)
    {
        IReadOnlyList<IAccountTag> tags = AccessManager.GetInstance().AccountTags;

        // The current items are cast to the concrete AccountTag type. If the dialog returns OK,
        // its Tags replace the whole set.
        var dlg = new EditTagsDlg
        {
            Tags = tagsControl.Items.Select(x => (AccountTag) x.Tag).ToArray()
        };
        if (dlg.ShowDialog() == DialogResult.OK)
        {
            UpdateTagsItems(tagsControl, dlg.Tags);
        }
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
    /// Builds the layout: panelMode holds the two mode radios, panelMode2 holds the status combo,
    /// tags, check boxes and filter list, and panelMode3 holds the vehicle editor, whose move and
    /// remove buttons start disabled.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new MissingResourceManager(typeof(FilterAccessPreferencesDialog));
        radioNameLabel = new Label();
        tbRadioName = new TextBox();
        addTextBox = new TextBox();
        addButton = new Button();
        vehicleLists = new ListBox();
        radioSelectedVehicles = new RadioButton();
        radioShowAllVehicles = new RadioButton();
        CheckBoxMode3_WithoutFilters = new CheckBox();
        CheckBoxMode3_DetailCars = new CheckBox();
        panelVehiclesSelection = new Panel();
        panelMode2 = new BosMonSectionBox();
        cmbStatusNew = new ComboBox();
        statusNewLabel = new Label();
        tagsGroupBox = new GroupBox();
        tagBtnEdit = new Button();
        tagsControl = new TagsControl();
        filterListControl = new EditFilterListControl();
        panelMode3 = new BosMonSectionBox();
        addLabel = new Label();
        removeButton = new Button();
        moveDownButton = new Button();
        moveUpButton = new Button();
        panelMode = new BosMonSectionBox();
        panelOthers = new Panel();
        panelVehiclesSelection.SuspendLayout();
        panelMode2.ContentsPanel.SuspendLayout();
        panelMode2.SuspendLayout();
        tagsGroupBox.SuspendLayout();
        panelMode3.ContentsPanel.SuspendLayout();
        panelMode3.SuspendLayout();
        panelMode.ContentsPanel.SuspendLayout();
        panelMode.SuspendLayout();
        panelOthers.SuspendLayout();
        SuspendLayout();
        // 
        // radioNameLabel
        // 
        radioNameLabel.AutoSize = true;
        radioNameLabel.Location = new Point(3, 16);
        radioNameLabel.Name = "radioNameLabel";
        radioNameLabel.Size = new Size(85, 15);
        radioNameLabel.TabIndex = 2;
        radioNameLabel.Text = "Název rádia:";
        // 
        // tbRadioName
        // 
        tbRadioName.Location = new Point(94, 13);
        tbRadioName.Name = "tbRadioName";
        tbRadioName.Size = new Size(237, 20);
        tbRadioName.TabIndex = 3;
        // 
        // addTextBox
        // 
        addTextBox.Location = new Point(63, 4);
        addTextBox.Name = "addTextBox";
        addTextBox.Size = new Size(469, 20);
        addTextBox.TabIndex = 8;
        addTextBox.TextChanged += addTextBox_TextChanged;
        // 
        // addButton
        // 
        addButton.Location = new Point(538, 2);
        addButton.Name = "addButton";
        addButton.Size = new Size(62, 23);
        addButton.TabIndex = 9;
        addButton.Text = "Přidat";
        addButton.UseVisualStyleBackColor = true;
        addButton.Click += butAdd_Click;
        // 
        // vehicleLists
        // 
        vehicleLists.FormattingEnabled = true;
        vehicleLists.Location = new Point(3, 31);
        vehicleLists.Name = "vehicleLists";
        vehicleLists.Size = new Size(529, 290);
        vehicleLists.TabIndex = 10;
        vehicleLists.SelectedIndexChanged += vehicleLists_SelectedIndexChanged;
        // 
        // radioSelectedVehicles
        // 
        radioSelectedVehicles.AutoSize = true;
        radioSelectedVehicles.Location = new Point(3, -1);
        radioSelectedVehicles.Name = "radioSelectedVehicles";
        radioSelectedVehicles.Size = new Size(199, 19);
        radioSelectedVehicles.TabIndex = 4;
        radioSelectedVehicles.TabStop = true;
        radioSelectedVehicles.Text = "Zobrazit vybraná vozidla";
        radioSelectedVehicles.UseVisualStyleBackColor = true;
        radioSelectedVehicles.CheckedChanged += RadioShowVehicleModeMode_CheckedChanged;
        // 
        // radioShowAllVehicles
        // 
        radioShowAllVehicles.AutoSize = true;
        radioShowAllVehicles.Location = new Point(3, 22);
        radioShowAllVehicles.Name = "radioShowAllVehicles";
        radioShowAllVehicles.Size = new Size(221, 19);
        radioShowAllVehicles.TabIndex = 5;
        radioShowAllVehicles.TabStop = true;
        radioShowAllVehicles.Text = "Zobrazit všechna vozidla";
        radioShowAllVehicles.UseVisualStyleBackColor = true;
        radioShowAllVehicles.CheckedChanged += RadioShowVehicleListMode_CheckedChanged;
        // 
        // CheckBoxMode3_WithoutFilters
        // 
        CheckBoxMode3_WithoutFilters.AutoSize = true;
        CheckBoxMode3_WithoutFilters.Location = new Point(6, 25);
        CheckBoxMode3_WithoutFilters.Name = "CheckBoxMode3_WithoutFilters";
        CheckBoxMode3_WithoutFilters.Size = new Size(292, 19);
        CheckBoxMode3_WithoutFilters.TabIndex = 8;
        CheckBoxMode3_WithoutFilters.Text = "Zobrazit vše bez filtrů";
        CheckBoxMode3_WithoutFilters.UseVisualStyleBackColor = true;
        CheckBoxMode3_WithoutFilters.CheckedChanged += VehiclesSelectionCheckBox_CheckedChanged;
        // 
        // CheckBoxMode3_DetailCars
        // 
        CheckBoxMode3_DetailCars.AutoSize = true;
        CheckBoxMode3_DetailCars.Location = new Point(6, 2);
        CheckBoxMode3_DetailCars.Name = "CheckBoxMode3_DetailCars";
        CheckBoxMode3_DetailCars.Size = new Size(169, 19);
        CheckBoxMode3_DetailCars.TabIndex = 6;
        CheckBoxMode3_DetailCars.Text = "Podrobný popis vozidel";
        CheckBoxMode3_DetailCars.UseVisualStyleBackColor = true;
        // 
        // panelVehiclesSelection
        // 
        panelVehiclesSelection.Controls.Add(panelMode2);
        panelVehiclesSelection.Controls.Add(panelMode3);
        panelVehiclesSelection.Controls.Add(panelMode);
        panelVehiclesSelection.Location = new Point(22, 69);
        panelVehiclesSelection.Name = "panelVehiclesSelection";
        panelVehiclesSelection.Size = new Size(1240, 455);
        panelVehiclesSelection.TabIndex = 29;
        panelVehiclesSelection.Visible = false;
        // 
        // panelMode2
        // 
        panelMode2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        // 
        // panelMode2.ContentsPanel
        // 
        panelMode2.ContentsPanel.Controls.Add(cmbStatusNew);
        panelMode2.ContentsPanel.Controls.Add(statusNewLabel);
        panelMode2.ContentsPanel.Controls.Add(tagsGroupBox);
        panelMode2.ContentsPanel.Controls.Add(CheckBoxMode3_WithoutFilters);
        panelMode2.ContentsPanel.Controls.Add(CheckBoxMode3_DetailCars);
        panelMode2.ContentsPanel.Controls.Add(filterListControl);
        panelMode2.ContentsPanel.Dock = DockStyle.Fill;
        panelMode2.ContentsPanel.Enabled = true;
        panelMode2.ContentsPanel.Location = new Point(0, 28);
        panelMode2.ContentsPanel.Name = "ContentsPanel";
        panelMode2.ContentsPanel.Size = new Size(603, 327);
        panelMode2.ContentsPanel.TabIndex = 3;
        panelMode2.ContentsPanel.Visible = true;
        panelMode2.Location = new Point(609, 105);
        panelMode2.Name = "panelMode2";
        panelMode2.Size = new Size(603, 355);
        panelMode2.TabIndex = 34;
        panelMode2.Title = "Vozidla";
        // 
        // cmbStatusNew
        // 
        cmbStatusNew.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbStatusNew.FormattingEnabled = true;
        cmbStatusNew.Items.AddRange(new object[]
        {
            "Režim 1",
            "Režim 2",
            "Režim 3",
            "Režim 4"
        });
        cmbStatusNew.Location = new Point(76, 46);
        cmbStatusNew.Name = "cmbStatusNew";
        cmbStatusNew.Size = new Size(121, 21);
        cmbStatusNew.TabIndex = 14;
        // 
        // statusNewLabel
        // 
        statusNewLabel.AutoSize = true;
        statusNewLabel.Location = new Point(6, 49);
        statusNewLabel.Name = "statusNewLabel";
        statusNewLabel.Size = new Size(67, 15);
        statusNewLabel.TabIndex = 13;
        statusNewLabel.Text = "Nový status:";
        // 
        // tagsGroupBox
        // 
        tagsGroupBox.Controls.Add(tagBtnEdit);
        tagsGroupBox.Controls.Add(tagsControl);
        tagsGroupBox.Location = new Point(0, 73);
        tagsGroupBox.Name = "tagsGroupBox";
        tagsGroupBox.Size = new Size(600, 111);
        tagsGroupBox.TabIndex = 12;
        tagsGroupBox.TabStop = false;
        tagsGroupBox.Text = "Štítky";
        // 
        // tagBtnEdit
        // 
        tagBtnEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        tagBtnEdit.Image = ImageResources.GetBitmap3();
        tagBtnEdit.ImageAlign = ContentAlignment.MiddleLeft;
        tagBtnEdit.Location = new Point(460, 82);
        tagBtnEdit.Name = "tagBtnEdit";
        tagBtnEdit.Size = new Size(101, 23);
        tagBtnEdit.TabIndex = 10;
        tagBtnEdit.Text = "Upravit...";
        tagBtnEdit.TextImageRelation = TextImageRelation.ImageBeforeText;
        tagBtnEdit.UseVisualStyleBackColor = true;
        tagBtnEdit.Click += tagBtnEdit_Click;
        // 
        // tagsControl
        // 
        tagsControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        tagsControl.BorderStyle = BorderStyle.FixedSingle;
        tagsControl.Location = new Point(5, 19);
        tagsControl.Name = "tagsControl";
        tagsControl.Size = new Size(556, 57);
        tagsControl.TabIndex = 9;
        // 
        // filterListControl
        // 
        filterListControl.FilterList = null;
        filterListControl.GridLines = false;
        filterListControl.Location = new Point(0, 190);
        filterListControl.Name = "filterListControl";
        filterListControl.Size = new Size(600, 134);
        filterListControl.TabIndex = 7;
        // 
        // panelMode3
        // 
        panelMode3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        // 
        // panelMode3.ContentsPanel
        // 
        panelMode3.ContentsPanel.Controls.Add(addLabel);
        panelMode3.ContentsPanel.Controls.Add(removeButton);
        panelMode3.ContentsPanel.Controls.Add(addTextBox);
        panelMode3.ContentsPanel.Controls.Add(moveDownButton);
        panelMode3.ContentsPanel.Controls.Add(addButton);
        panelMode3.ContentsPanel.Controls.Add(moveUpButton);
        panelMode3.ContentsPanel.Controls.Add(vehicleLists);
        panelMode3.ContentsPanel.Dock = DockStyle.Fill;
        panelMode3.ContentsPanel.Enabled = true;
        panelMode3.ContentsPanel.Location = new Point(0, 28);
        panelMode3.ContentsPanel.Name = "ContentsPanel";
        panelMode3.ContentsPanel.Size = new Size(603, 327);
        panelMode3.ContentsPanel.TabIndex = 3;
        panelMode3.ContentsPanel.Visible = true;
        panelMode3.Location = new Point(3, 97);
        panelMode3.Name = "panelMode3";
        panelMode3.Size = new Size(603, 355);
        panelMode3.TabIndex = 35;
        panelMode3.Title = "Vozidla";
        // 
        // addLabel
        // 
        addLabel.AutoSize = true;
        addLabel.Location = new Point(3, 7);
        addLabel.Name = "addLabel";
        addLabel.Size = new Size(54, 15);
        addLabel.TabIndex = 14;
        addLabel.Text = "Vozidlo:";
        // 
        // removeButton
        // 
        removeButton.Enabled = false;
        removeButton.Location = new Point(538, 298);
        removeButton.Name = "removeButton";
        removeButton.Size = new Size(62, 23);
        removeButton.TabIndex = 13;
        removeButton.Text = "Odebrat";
        removeButton.UseVisualStyleBackColor = true;
        removeButton.Click += butRemove_Click;
        // 
        // moveDownButton
        // 
        moveDownButton.Enabled = false;
        moveDownButton.Image = (Image) resources.GetObject("moveDownButton.Image");
        moveDownButton.Location = new Point(572, 31);
        moveDownButton.Name = "moveDownButton";
        moveDownButton.Size = new Size(28, 23);
        moveDownButton.TabIndex = 12;
        moveDownButton.UseVisualStyleBackColor = true;
        moveDownButton.Click += butDown_Click;
        // 
        // moveUpButton
        // 
        moveUpButton.Enabled = false;
        moveUpButton.Image = (Image) resources.GetObject("moveUpButton.Image");
        moveUpButton.Location = new Point(538, 31);
        moveUpButton.Name = "moveUpButton";
        moveUpButton.Size = new Size(28, 23);
        moveUpButton.TabIndex = 11;
        moveUpButton.UseVisualStyleBackColor = true;
        moveUpButton.Click += butUp_Click;
        // 
        // panelMode
        // 
        panelMode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        // 
        // panelMode.ContentsPanel
        // 
        panelMode.ContentsPanel.Controls.Add(radioShowAllVehicles);
        panelMode.ContentsPanel.Controls.Add(radioSelectedVehicles);
        panelMode.ContentsPanel.Dock = DockStyle.Fill;
        panelMode.ContentsPanel.Enabled = true;
        panelMode.ContentsPanel.Location = new Point(0, 28);
        panelMode.ContentsPanel.Name = "ContentsPanel";
        panelMode.ContentsPanel.Size = new Size(1234, 53);
        panelMode.ContentsPanel.TabIndex = 3;
        panelMode.ContentsPanel.Visible = true;
        panelMode.Location = new Point(3, 3);
        panelMode.Name = "panelMode";
        panelMode.Size = new Size(1234, 81);
        panelMode.TabIndex = 27;
        panelMode.Title = "Režim zobrazení";
        // 
        // panelOthers
        // 
        panelOthers.Controls.Add(radioNameLabel);
        panelOthers.Controls.Add(tbRadioName);
        panelOthers.Location = new Point(248, 517);
        panelOthers.Name = "panelOthers";
        panelOthers.Size = new Size(610, 455);
        panelOthers.TabIndex = 30;
        panelOthers.Visible = false;
        // 
        // FilterAccessPreferencesDialog
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(784, 541);
        Controls.Add(panelVehiclesSelection);
        Controls.Add(panelOthers);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Name = "FilterAccessPreferencesDialog";
        Text = "Nastavení";
        OkButtonClick += okButton_Click;
        CancelButtonClick += butCancel1_Click;
        Load += Preferences_Load;
        Controls.SetChildIndex(panelOthers, 0);
        Controls.SetChildIndex(panelVehiclesSelection, 0);
        panelVehiclesSelection.ResumeLayout(false);
        panelMode2.ContentsPanel.ResumeLayout(false);
        panelMode2.ContentsPanel.PerformLayout();
        panelMode2.ResumeLayout(false);
        tagsGroupBox.ResumeLayout(false);
        panelMode3.ContentsPanel.ResumeLayout(false);
        panelMode3.ContentsPanel.PerformLayout();
        panelMode3.ResumeLayout(false);
        panelMode.ContentsPanel.ResumeLayout(false);
        panelMode.ContentsPanel.PerformLayout();
        panelMode.ResumeLayout(false);
        panelOthers.ResumeLayout(false);
        panelOthers.PerformLayout();
        ResumeLayout(false);
    }
}
