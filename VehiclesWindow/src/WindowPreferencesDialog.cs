/*
 * Lets the user edit one MdiFormSettings object in place. On Load it copies window, channel-colour
 * and display values into the designer-built controls. OK writes them back in the order channel
 * colours, window settings, display settings. Cancel only closes, but a font chosen in the font
 * dialog has already been written to the settings. Three layout buttons hold option texts that
 * their TextChanged handlers keep consistent, and those texts are packed into a five-bit flags
 * value. Channel colours are edited on ColoredStatusItem entries in the list box, and a static
 * snapshot of them can be restored in any later instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;

/// <summary>
/// Provides UI for users to edit <see cref="MdiFormSettings"/> objects.
/// </summary>
internal sealed partial class WindowPreferencesDialog : BosMonPreferencesDialog2
{
    /// <summary>
    /// The caller's settings object. Every Save method writes into it directly, so the caller sees
    /// the changes through its own reference.
    /// </summary>
    private MdiFormSettings settings;

    /// <summary>
    /// Static, so a snapshot taken by the save-colours button survives this dialog and is offered
    /// by the restore button of any later instance. Entries are matched to list box items by
    /// position.
    /// </summary>
    private static SavedColorPair[] savedColors;

    /// <summary>
    /// Twelve entries whose positions equal the ROWS values that SelectRow and GetSelectedRow
    /// convert to and from combo box indices.
    /// </summary>
    private string[] primaryRowItems = new string[] {
        ResourceStrings.Get(-1305861467),
        ResourceStrings.Get(-1305861461),
        ResourceStrings.Get(-1305861483),
        ResourceStrings.Get(-1305861513),
        ResourceStrings.Get(-1305861511),
        ResourceStrings.Get(-1305861554),
        ResourceStrings.Get(-1305860195),
        ResourceStrings.Get(-1305861593),
        ResourceStrings.Get(-1305861590),
        ResourceStrings.Get(-1305861622),
        ResourceStrings.Get(-1305858592),
        ResourceStrings.Get(-1305858574)};

    /// <summary>
    /// The same twelve entries as primaryRowItems plus a thirteenth at index 12. SelectRow falls
    /// back to index 12 for out-of-range values.
    /// </summary>
    private string[] secondaryRowItems = new string[] {
        ResourceStrings.Get(-1305861467),
        ResourceStrings.Get(-1305861461),
        ResourceStrings.Get(-1305861483),
        ResourceStrings.Get(-1305861513),
        ResourceStrings.Get(-1305861511),
        ResourceStrings.Get(-1305861554),
        ResourceStrings.Get(-1305860195),
        ResourceStrings.Get(-1305861593),
        ResourceStrings.Get(-1305861590),
        ResourceStrings.Get(-1305861622),
        ResourceStrings.Get(-1305858592),
        ResourceStrings.Get(-1305858574),
        ResourceStrings.Get(-1305858624)};

    /// <summary>
    /// Initializes a new <see cref="WindowPreferencesDialog"/> object.
    /// </summary>
    /// <exception cref="BosMonArgumentNullException"><paramref name="settings"/> is <see langword="null"/></exception>
    public WindowPreferencesDialog(MdiFormSettings settings)
    {
        // The null check runs before InitializeComponent, so a null argument throws before any
        // controls are created.
        this.settings = settings ?? throw new BosMonArgumentNullException(ResourceStrings.Get(-1305860311));
        this.InitializeComponent();

        // A single help link is built once and shared by both pages registered below.
        HelpLink helpLink = HelpLink.CreateFromIdentifier(
           ResourceStrings.Get(-1305858604),
           ResourceStrings.Get(-1305858653),
           ResourceStrings.Get(-1305858635));

        // Registers two pages, each pairing a title and an icon with one of the designer panels:
        // the table view panel first, then the display panel.
        this.SetItems(new PreferencesItem[]
        {
            new PreferencesItem(
                    ResourceStrings.Get(-1305858631),
                    ImageResources.GetBitmap1(),
                    this.tableViewPanel,
                    helpLink),

            new PreferencesItem(
                    ResourceStrings.Get(-1305858673),
                    ImageResources.GetBitmap5(),
                    this.displayPanel,
                    helpLink),
        });

        // Owner drawing makes each channel row paint through OnChannelsListBoxDrawItem in its own
        // colours instead of as plain text.
        this.channelsListBox.DrawMode = DrawMode.OwnerDrawFixed;
        this.channelsListBox.DrawItem += this.OnChannelsListBoxDrawItem;
    }

    private void SelectRow(ComboBox comboBox, MdiFormSettings.ROWS row)
    {
        // The cast to uint also catches negative values. For example, a row of -1 becomes
        // 4294967295, which is greater than 12, so index 12 is selected just as it would be for
        // 13.
        if ((uint)row > 12u)
        {
            comboBox.SelectedIndex = 12;
        }
        else
        {
            comboBox.SelectedIndex = (int)row;
        }
    }

    private MdiFormSettings.ROWS GetSelectedRow(ComboBox comboBox)
    {
        // The combo box index is used directly as the enum value. Any index that is not a defined
        // ROWS value, such as -1 when nothing is selected, maps to None.
        if (Enum.IsDefined(typeof(MdiFormSettings.ROWS), comboBox.SelectedIndex))
        {
            return (MdiFormSettings.ROWS)comboBox.SelectedIndex;
        }

        return MdiFormSettings.ROWS.None;
    }

    private void LoadWindowSettings()
    {
        // The title is read through the BosMonFormConfiguration view of the settings, and
        // SaveWindowSettings writes it back the same way.
        this.windowTitleText.Text = ((BosMonFormConfiguration)this.settings).WindowTitle;
        // The items are cleared before the colour list is added, so running the load twice does
        // not duplicate entries. SelectedIndex can only be set once the items exist.
        this.backColorEditor.Items.Clear();
        this.backColorEditor.AddColorItems(ColorNameTable.ColorIndexTable);
        this.backColorEditor.SelectedIndex = ColorNameTable.GetIndexOfColor(this.settings.GetBackColor().ToKnownColor());

        FlowDirection flowDirection = this.settings.GetFlowDirection();
        // The positions 0 to 3 must match the designer's item order in displayLayoutLayoutControl
        // and the reverse switch in SaveDisplaySettings. Any other FlowDirection leaves the
        // selection unchanged.
        switch (flowDirection)
        {
            case FlowDirection.TopDown:
                this.displayLayoutLayoutControl.SelectedIndex = 0;
                break;
            case FlowDirection.BottomUp:
                this.displayLayoutLayoutControl.SelectedIndex = 1;
                break;
            case FlowDirection.LeftToRight:
                this.displayLayoutLayoutControl.SelectedIndex = 2;
                break;
            case FlowDirection.RightToLeft:
                this.displayLayoutLayoutControl.SelectedIndex = 3;
                break;
        }

        this.startMaximizedCheckBox.Checked = this.settings.GetStartMaximized();

        // Width and height go into separate text boxes as plain integers. SaveWindowSettings
        // parses them back one at a time.
        this.windowHeightEditor.Text = this.settings.GetWindowSize().Height.ToString();
        this.windowWidthEditor.Text = this.settings.GetWindowSize().Width.ToString();

        this.timeFormatEditor.Text = this.settings.GetTimeFormat();
    }

    private void LoadDisplaySettings()
    {
        // Both combo boxes are refilled before SelectRow runs, because SelectRow sets
        // SelectedIndex, which needs the items to be present.
        this.primaryRowEditor.Items.Clear();
        this.primaryRowEditor.Items.AddRange(this.primaryRowItems);
        this.secondaryRowEditor.Items.Clear();
        this.secondaryRowEditor.Items.AddRange(this.secondaryRowItems);

        this.fontNameValueLabel.Text = this.settings.GetFont().FontFamily.Name;
        // Shows the font's family and style at the default control size. The real point size
        // appears separately in fontSizeValueLabel.
        this.fontNameValueLabel.Font = new Font(
            this.settings.GetFont().FontFamily,
            Control.DefaultFont.Size,
            this.settings.GetFont().Style);
        this.fontSizeValueLabel.Text = this.settings.GetFont().Size.ToString();

        this.maxRowsEditor.Text = this.settings.GetMaxRows().ToString();
        this.maxPagesEditor.Text = this.settings.GetMaxPages().ToString();

        this.SelectRow(this.primaryRowEditor, this.settings.GetPrimaryRow());
        this.SelectRow(this.secondaryRowEditor, this.settings.GetSecondaryRow());

        // Bit 0 chooses the top-left text: 0 gives the first option and 1 gives the second.
        // Setting a layout button's Text raises its TextChanged handler, which may rewrite the
        // other two buttons, so the order top-left, top-right, bottom-left matters here.
        if ((this.settings.GetFlags() & 1) == 0)
        {
            this.layoutTopLeftButton.Text = ResourceStrings.Get(-1305858659);
        }
        else
        {
            this.layoutTopLeftButton.Text = ResourceStrings.Get(-1305858713);
        }

        // Bits 1 and 2 hold the top-right state: 0 means empty, 1 the first option, 2 the second.
        // A value of 3 matches no case and leaves the text as it was. For example, flags 13
        // (binary 01101) gives (13 >> 1) & 3 = 2, the second option.
        switch (this.settings.GetFlags() >> 1 & 3)
        {
            case 0:
                this.layoutTopRightButton.Text = string.Empty;
                break;
            case 1:
                this.layoutTopRightButton.Text = ResourceStrings.Get(-1305858659);
                break;
            case 2:
                this.layoutTopRightButton.Text = ResourceStrings.Get(-1305858713);
                break;
        }

        // Bits 3 and 4 hold the bottom-left state with the same encoding. For flags 13, (13 >> 3)
        // & 3 = 1, the first option.
        switch (this.settings.GetFlags() >> 3 & 3)
        {
            case 0:
                this.layoutBottomLeftButton.Text = string.Empty;
                break;
            case 1:
                this.layoutBottomLeftButton.Text = ResourceStrings.Get(-1305858659);
                break;
            case 2:
                this.layoutBottomLeftButton.Text = ResourceStrings.Get(-1305858713);
                break;
        }

        this.autoScrollSectionCheckBox.Checked = this.settings.GetAutoScroll();
        this.foreColorEditor.Items.Clear();
        this.foreColorEditor.AddColorItems(ColorNameTable.ColorIndexTable);
        this.foreColorEditor.SelectedIndex = ColorNameTable.GetIndexOfColor(this.settings.GetForeColor().ToKnownColor());
    }

    private void SaveDisplaySettings()
    {
        int value;
        // If a text box does not parse as an integer, the stored value is kept unchanged rather
        // than replaced by a default.
        if (int.TryParse(this.maxRowsEditor.Text, out value))
        {
            this.settings.SetMaxRows(value);
        }
        if (int.TryParse(this.maxPagesEditor.Text, out value))
        {
            this.settings.SetMaxPages(value);
        }

        this.settings.SetPrimaryRow(this.GetSelectedRow(this.primaryRowEditor));
        this.settings.SetSecondaryRow(this.GetSelectedRow(this.secondaryRowEditor));

        // A SelectedIndex of -1 or anything above 3 matches no case, so the stored flow direction
        // stays as it was.
        switch (this.displayLayoutLayoutControl.SelectedIndex)
        {
            case 0:
                this.settings.SetFlowDirection(FlowDirection.TopDown);
                break;
            case 1:
                this.settings.SetFlowDirection(FlowDirection.BottomUp);
                break;
            case 2:
                this.settings.SetFlowDirection(FlowDirection.LeftToRight);
                break;
            case 3:
                this.settings.SetFlowDirection(FlowDirection.RightToLeft);
                break;
        }

        // Rebuilds the bit layout that LoadDisplaySettings decodes. Top-left showing the second
        // option sets 1, top-right sets 2 or 4, bottom-left sets 8 or 16. For example, second,
        // second, first gives 1 + 4 + 8 = 13, which loads back to the same three texts.
        int flags = 0;
        if (this.layoutTopLeftButton.Text == ResourceStrings.Get(-1305858713))
        {
            flags |= 1;
        }
        if (this.layoutTopRightButton.Text == ResourceStrings.Get(-1305858659))
        {
            flags |= 2;
        }
        if (this.layoutTopRightButton.Text == ResourceStrings.Get(-1305858713))
        {
            flags |= 4;
        }
        if (this.layoutBottomLeftButton.Text == ResourceStrings.Get(-1305858659))
        {
            flags |= 8;
        }
        if (this.layoutBottomLeftButton.Text == ResourceStrings.Get(-1305858713))
        {
            flags |= 16;
        }
        this.settings.SetFlags(flags);

        this.settings.SetAutoScroll(this.autoScrollSectionCheckBox.Checked);
        this.settings.SetForeColor(Color.FromKnownColor(ColorNameTable.GetKnownColorAt(this.foreColorEditor.SelectedIndex)));
    }

    private void SaveWindowSettings()
    {
        ((BosMonFormConfiguration)this.settings).WindowTitle = this.windowTitleText.Text;

        this.settings.SetBackColor(Color.FromKnownColor(ColorNameTable.GetKnownColorAt(this.backColorEditor.SelectedIndex)));

        this.settings.SetStartMaximized(this.startMaximizedCheckBox.Checked);

        // Each dimension falls back on its own. For example, height "abc" and width "800" with a
        // stored size of 600×400 produce new Size(800, 400).
        Size windowSize = this.settings.GetWindowSize();
        int height;
        if (!int.TryParse(this.windowHeightEditor.Text, out height))
        {
            height = windowSize.Height;
        }
        int width;
        if (!int.TryParse(this.windowWidthEditor.Text, out width))
        {
            width = windowSize.Width;
        }

        this.settings.SetWindowSize(new Size(width, height));

        this.settings.SetTimeFormat(this.timeFormatEditor.Text);
    }

    private void LoadChannelColors()
    {
        // Adds one list item per channel section, named by a prefix plus the formatted index. The
        // section itself is kept in Value so that OnResetColorsButtonClick can reach its defaults.
        for (int index = 0; index < this.settings.GetChannelSections().Length; index++)
        {
            ColoredStatusItem item = new ColoredStatusItem(
                ResourceStrings.Get(-1305858711) + index.ToString(ResourceStrings.Get(-1305858689)),
                this.settings.GetChannelSections()[index].GetForeColor(),
                this.settings.GetChannelSections()[index].GetBackColor());
            item.Value = this.settings.GetChannelSections()[index];
            this.channelsListBox.Items.Add(item);
        }

        // The colour editors are filled before the first channel is selected below. Selecting it
        // raises the designer's SelectedIndexChanged handler, which sets both editors'
        // SelectedIndex and needs the items to be present.
        this.channelBackColorEditor.AddColorItems(ColorNameTable.ColorIndexTable);
        this.channelForeColorEditor.AddColorItems(ColorNameTable.ColorIndexTable);

        if (this.settings.GetChannelSections().Length != 0)
        {
            this.channelsListBox.SelectedIndex = 0;
        }

        // Restore is offered only once some instance has stored a snapshot in the static
        // savedColors.
        this.restoreColorsButton.Enabled = savedColors != null;
    }

    private void SaveChannelColors()
    {
        // Items and sections are paired by position. The loop stops at the shorter of the two
        // lists.
        for (int index = 0; index < this.settings.GetChannelSections().Length && index < this.channelsListBox.Items.Count; index++)
        {
            ColoredStatusItem item = (ColoredStatusItem)this.channelsListBox.Items[index];
            this.settings.GetChannelSections()[index].SetForeColor(item.GetBackColor());
            this.settings.GetChannelSections()[index].SetBackColor(item.GetForeColor());
        }
    }

    private void UpdateEnableState()
    {
        // Both buttons are enabled only when the selected index is greater than 0, so the first
        // row and an empty selection disable them.
        this.removeColumnButton.Enabled = (this.columnsListBox.SelectedIndex > 0);
        this.restoreOriginalColumnsButton.Enabled = (this.columnsListBox.SelectedIndex > 0);
    }

    private void OnDialogLoad(object sender, EventArgs e)
    {
        // Window settings load first, then channel colours, then display settings. The display
        // load sets the layout button texts, which triggers their TextChanged handlers.
        this.LoadWindowSettings();
        this.LoadChannelColors();
        this.LoadDisplaySettings();
    }

    protected void OnChannelsListBoxDrawItem(object sender, DrawItemEventArgs e)
    {
        try
        {
            // An index of -1 arrives when there is no item to paint, so the method returns without
            // drawing.
            if (e.Index == -1)
            {
                return;
            }

            // Draws the standard background first. Only unselected coloured items are then filled
            // with their own colour.
            e.DrawBackground();

            ColoredStatusItem item = this.channelsListBox.Items[e.Index] as ColoredStatusItem;
            if (item == null)
            {
                // An entry that is not a ColoredStatusItem is drawn as plain text in the system
                // colour.
                e.Graphics.DrawString(this.channelsListBox.Items[e.Index].ToString(), this.Font, new SolidBrush(e.ForeColor), e.Bounds.Location);
            }
            else
            {
                SolidBrush itemBackColorBrush = new SolidBrush(item.GetBackColor());
                SolidBrush itemForeColorBrush = new SolidBrush(item.GetForeColor());

                // A selected row is drawn with the system selection colours so the highlight stays
                // visible. Unselected rows use the item's own colours.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    e.Graphics.DrawString(this.channelsListBox.Items[e.Index].ToString(), e.Font, new SolidBrush(e.ForeColor), e.Bounds.Location);
                }
                else
                {
                    e.Graphics.FillRectangle(itemForeColorBrush, e.Bounds);
                    e.Graphics.DrawString(this.channelsListBox.Items[e.Index].ToString(), e.Font, itemBackColorBrush, e.Bounds.Location);
                }
            }

            e.DrawFocusRectangle();
        }
        catch (Exception)
        {
        }
    }

    private void OnChannelBackColorChanged(object sender, EventArgs e)
    {
        if (this.channelsListBox.SelectedIndex >= 0)
        {
            ColoredStatusItem item = (ColoredStatusItem)this.channelsListBox.SelectedItem;
            if (this.channelBackColorEditor.SelectedIndex >= 0)
            {
                // The editor's position is turned into a KnownColor through ColorIndexTable, the
                // same table used to fill the editor. Nothing changes unless both a channel and a
                // colour are selected.
                byte colorIndex = ColorNameTable.ColorIndexTable[this.channelBackColorEditor.SelectedIndex];
                item.SetBackColor(Color.FromKnownColor((KnownColor)colorIndex));
            }
        }
    }

    private void OnChannelForeColorChanged(object sender, EventArgs e)
    {
        if (this.channelsListBox.SelectedIndex >= 0)
        {
            ColoredStatusItem item = (ColoredStatusItem)this.channelsListBox.SelectedItem;
            if (this.channelForeColorEditor.SelectedIndex >= 0)
            {
                byte colorIndex = ColorNameTable.ColorIndexTable[this.channelForeColorEditor.SelectedIndex];
                item.SetForeColor(Color.FromKnownColor((KnownColor)colorIndex));
            }
        }
    }

    private void OnColumnsListBoxSelectedIndexChanged(object sender, EventArgs e)
    {
        this.UpdateEnableState();
    }

    private void OnFontSelectButtonClick(object sender, EventArgs e)
    {
        // The font is written into the settings as soon as the font dialog returns OK, not when
        // this dialog's OK is pressed. The labels are then refreshed the same way as in
        // LoadDisplaySettings.
        FontDialog fontDialog1 = new FontDialog();
        fontDialog1.Font = this.settings.GetFont();
        fontDialog1.ShowColor = false;
        fontDialog1.ShowEffects = false;
        fontDialog1.ShowApply = false;
        if (fontDialog1.ShowDialog() == DialogResult.OK)
        {
            this.settings.SetFont(fontDialog1.Font);
            this.fontNameValueLabel.Text = this.settings.GetFont().FontFamily.Name;
            this.fontNameValueLabel.Font = new Font(
                this.settings.GetFont().FontFamily,
                Control.DefaultFont.Size,
                this.settings.GetFont().Style);
            this.fontSizeValueLabel.Text = this.settings.GetFont().Size.ToString();
        }
    }

    private void OnLayoutTopLeftButtonClick(object sender, EventArgs e)
    {
        Control control = sender as Control;
        if (control != null)
        {
            // Opens the button's designer-assigned context menu just below it. The point (0,
            // Height) is in the button's own coordinates.
            control.ContextMenuStrip.Show(control, new Point(0, control.Height));
        }
    }

    private void OnLayoutBottomLeftButtonClick(object sender, EventArgs e)
    {
        Control control = sender as Control;
        if (control != null)
        {
            control.ContextMenuStrip.Show(control, new Point(0, control.Height));
        }
    }

    private void OnLayoutTopRightButtonClick(object sender, EventArgs e)
    {
        Control control = sender as Control;
        if (control != null)
        {
            control.ContextMenuStrip.Show(control, new Point(0, control.Height));
        }
    }

    /// <summary>
    /// Copies the clicked item's text onto the button that opened the menu. This menu has no empty
    /// choice, so the top-left button always keeps one of the two option texts.
    /// </summary>
    private void OnPrimaryLayoutMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        ContextMenuStrip menuStrip = sender as ContextMenuStrip;
        if ((menuStrip != null) && (menuStrip.SourceControl != null))
        {
            menuStrip.SourceControl.Text = e.ClickedItem.Text;
        }
    }

    /// <summary>
    /// Shared by the top-right and bottom-left buttons. Each passes itself, and the other one of
    /// the pair becomes otherButton.
    /// </summary>
    private void UpdateLayoutButtons(Button button)
    {
        Button otherButton;
        if (button == this.layoutTopRightButton)
        {
            otherButton = this.layoutBottomLeftButton;
        }
        else
        {
            otherButton = this.layoutTopRightButton;
        }

        // When the changed button gets an option, the other button of the pair is cleared, so at
        // most one of them shows an option. If the changed button now matches top-left, top-left
        // switches to the other option. For example, top-right set to the first option while
        // top-left shows the first option leaves bottom-left empty and top-left on the second
        // option.
        if (button.Text != string.Empty)
        {
            string alternativeText;
            if (button.Text == ResourceStrings.Get(-1305858659))
            {
                alternativeText = ResourceStrings.Get(-1305858713);
            }
            else
            {
                alternativeText = ResourceStrings.Get(-1305858659);
            }

            if (otherButton.Text != string.Empty)
            {
                otherButton.Text = string.Empty;
            }

            if (button.Text == this.layoutTopLeftButton.Text)
            {
                this.layoutTopLeftButton.Text = alternativeText;
            }

            otherButton.Text = string.Empty;
            return;
        }

        // When the changed button was cleared, top-left is forced back to the first option if no
        // button shows it. This keeps the first option on screen somewhere.
        if (this.layoutTopLeftButton.Text != ResourceStrings.Get(-1305858659) &&
            this.layoutTopRightButton.Text != ResourceStrings.Get(-1305858659) &&
            this.layoutBottomLeftButton.Text != ResourceStrings.Get(-1305858659))
        {
            this.layoutTopLeftButton.Text = ResourceStrings.Get(-1305858659);
        }
    }

    private void OnLayoutTopLeftButtonTextChanged(object sender, EventArgs e)
    {
        // If none of the three buttons shows the first option, the user is told and top-left is
        // set back to it. That assignment raises this handler again.
        if (this.layoutTopLeftButton.Text != ResourceStrings.Get(-1305858659) &&
            this.layoutTopRightButton.Text != ResourceStrings.Get(-1305858659) &&
            this.layoutBottomLeftButton.Text != ResourceStrings.Get(-1305858659))
        {
            MessageBox.Show(ResourceStrings.Get(-1305858744));
            this.layoutTopLeftButton.Text = ResourceStrings.Get(-1305858659);
        }

        string alternativeText;
        if (this.layoutTopLeftButton.Text == ResourceStrings.Get(-1305858659))
        {
            alternativeText = ResourceStrings.Get(-1305858713);
        }
        else
        {
            alternativeText = ResourceStrings.Get(-1305858659);
        }

        // Any other button matching top-left gets the other option, so top-left's option is never
        // repeated. For example, if top-left becomes the second option while top-right already
        // shows it, top-right switches to the first option.
        if (this.layoutTopRightButton.Text == this.layoutTopLeftButton.Text)
        {
            this.layoutTopRightButton.Text = alternativeText;
        }

        if (this.layoutBottomLeftButton.Text == this.layoutTopLeftButton.Text)
        {
            this.layoutBottomLeftButton.Text = alternativeText;
        }
    }

    private void OnLayoutTopRightButtonTextChanged(object sender, EventArgs e)
    {
        this.UpdateLayoutButtons(this.layoutTopRightButton);
    }

    private void OnLayoutBottomLeftButtonTextChanged(object sender, EventArgs e)
    {
        this.UpdateLayoutButtons(this.layoutBottomLeftButton);
    }

    private void OnResetColorsButtonClick(object sender, EventArgs e)
    {
        // Only items whose Value is a ColorTemplate get their default colours. Other items are
        // skipped unchanged.
        foreach (ColoredStatusItem item in this.channelsListBox.Items)
        {
            ColorTemplate template = item.Value as ColorTemplate;
            if (template == null)
            {
                continue;
            }

            item.SetBackColor(template.GetDefaultForeColor());
            item.SetForeColor(template.GetDefaultBackColor());
        }
    }

    private void OnRestoreColorsButtonClick(object sender, EventArgs e)
    {
        // Asks for confirmation before overwriting the current colours. Entries are applied by
        // position up to the shorter of the snapshot and the list.
        if (savedColors != null &&
            BosMonMessageBox.Show(ResourceStrings.Get(-1305858846), ResourceStrings.Get(-1305858903), MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
            for (int index = 0; index < savedColors.Length && index < this.channelsListBox.Items.Count; index++)
            {
                SavedColorPair pair = savedColors[index];
                ColoredStatusItem item = (ColoredStatusItem)this.channelsListBox.Items[index];
                item.SetBackColor(pair.BackColor);
                item.SetForeColor(pair.ForeColor);
            }

            // Invalidate repaints the list, because changing an item's colours does not redraw it
            // by itself.
            this.channelsListBox.Invalidate();
        }
    }

    private void OnCancelButtonClick(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;

        this.Close();
    }

    private void OnOkButtonClick(object sender, EventArgs e)
    {
        // Only the OK path writes to the settings object. Each Save method reads the current
        // control state.
        this.SaveChannelColors();
        this.SaveWindowSettings();
        this.SaveDisplaySettings();

        this.DialogResult = DialogResult.OK;

        this.Close();
    }

    private void OnDialogKeyDown(object sender, KeyEventArgs e)
    {
        // Ctrl+Alt+S shows a message built from a format string and ProductInfo.GetVersionText().
        if ((e.Control) && (e.Alt) && (e.KeyCode == Keys.S))
        {
            BosMonMessageBox.Show(string.Format(ResourceStrings.Get(-1305858885), ProductInfo.GetVersionText()), ResourceStrings.Get(-1305858919));
        }
    }

    /// <summary>
    /// A snapshot of one channel's two colours, filled by the save-colours button and read back by
    /// OnRestoreColorsButtonClick.
    /// </summary>
    private sealed class SavedColorPair
    {
        public Color BackColor;

        public Color ForeColor;

        public SavedColorPair(Color backColor, Color foreColor)
        {
            this.BackColor = backColor;
            this.ForeColor = foreColor;
        }
    }
}
