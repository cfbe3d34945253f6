/*
 * A preferences dialog for an MDI window's settings, with two pages: a general page for window
 * title and border and frame colours, and a display page with a mode selector and one section box
 * per mode. The constructor requires a settings object, builds the controls, hands both pages to
 * the base class and stacks the section boxes at one spot. On Load, LoadSettings copies the
 * settings into the controls and the changed flag is then cleared; each edit handler sets it
 * again. OK writes the controls back into the same settings object only when something changed,
 * while Cancel just closes. Fonts pass between ShowFont, the font dialogs and SaveSettings through
 * the Tag of the two font name labels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Gui;
using BosMon.Prefs;

/// <summary>
/// The base class shows the pages given to SetItems and raises OkButtonClick and CancelButtonClick,
/// which InitializeComponent wires to this class's handlers.
/// </summary>
internal sealed class WindowPreferencesDialog : BosMon.BosMonPreferencesDialog2
{
    /// <summary>
    /// Never null, which the constructor enforces; SaveSettings writes into this same object.
    /// </summary>
    private MdiFormSettings settings;

    /// <summary>
    /// Set by every edit handler in this class, cleared once after LoadSettings; OnOkButtonClick
    /// saves only while it is true.
    /// </summary>
    private bool changed;

    private IContainer components;

    private Panel displayPanel;

    private TextBox footerTextBox;

    private Label footerTextLabel;

    private TextBox titleTextBox;

    private Label titleTextLabel;

    private ImageList imageList;

    private Label footerFontLabel;

    private Label footerSizeCaptionLabel;

    private Button footerFontButton;

    private Label footerFontNameLabel;

    private Label footerFontSizeLabel;

    private Label titleFontLabel;

    private Label titleSizeCaptionLabel;

    private Button titleFontButton;

    private Label titleFontNameLabel;

    private Label titleFontSizeLabel;

    private Label displayModeLabel;

    private ComboBox displayModeComboBox;

    private Panel clockPreviewPanel;

    private Label clockDatePreviewLabel;

    private Label clockTimePreviewLabel;

    private Panel timePreviewPanel;

    private Label timePreviewLabel;

    private Label sectionAnchorLabel;

    private Panel generalPanel;

    private TextBox windowTitleTextBox;

    private global::System.Windows.Forms.Label windowTitleLabel;

    private global::ColorComboBox frameColorComboBox;

    private global::System.Windows.Forms.Label frameColorLabel;

    private global::ColorComboBox borderColorComboBox;

    private global::System.Windows.Forms.Label borderColorLabel;

    private global::BosMon.Gui.BosMonSectionBox textSectionBox;

    private global::BosMon.Gui.BosMonSectionBox timeSectionBox;

    private global::BosMon.Gui.BosMonSectionBox clockSectionBox;

    private global::BosMon.Gui.BosMonSectionBox colorSectionBox;

    public WindowPreferencesDialog(MdiFormSettings settings)
    {
        if (settings == null)
        {
            throw new global::BosMon.Exceptions.BosMonArgumentNullException(StringResources.aum(835307476));
        }

        this.settings = settings;

        // This must run before SetItems and the location line below, since both read panels and
        // section boxes created here.
        InitializeComponent();

        global::BosMon.Gui.HelpLink helpLinkFonts = global::BosMon.Gui.HelpLink.CreateFromIdentifier(StringResources.aum(835305511), StringResources.aum(835305480), StringResources.aum(835305478));

        // Both pages use the same help link.
        SetItems(new[]
            {
                new BosMon.BosMonPreferencesDialog2.PreferencesItem(StringResources.aum(835305490), ImageResources.amo(), generalPanel, helpLinkFonts),
                new BosMon.BosMonPreferencesDialog2.PreferencesItem(StringResources.aum(835305580), ImageResources.ams(), displayPanel, helpLinkFonts)
            });

        // The three section boxes share one spot; the display mode handler makes only one of them
        // visible at a time.
        clockSectionBox.Location = timeSectionBox.Location = textSectionBox.Location = sectionAnchorLabel.Location;
    }

    private void ShowFont(Label nameLabel, Label sizeLabel, Font font)
    {
        nameLabel.Text = font.Name;
        // ToString uses the current culture, so a size of 8.25 shows as 8,25 where the comma is
        // the decimal separator.
        sizeLabel.Text = font.Size.ToString();
        // The name label previews the family and style at the default size, so a large font can't
        // overflow the label. Tag keeps the real font, which SaveSettings and the font dialogs
        // read.
        nameLabel.Font = new global::System.Drawing.Font(font.FontFamily, Control.DefaultFont.Size, font.Style);
        nameLabel.Tag = font;
    }

    /// <summary>
    /// The Load handler clears changed right after this runs, because filling the text boxes and
    /// setting SelectedIndex below fire the same change events that user edits do.
    /// </summary>
    private void LoadSettings()
    {
        windowTitleTextBox.Text = settings.WindowTitle;

        // Items are cleared first so that loading again doesn't add the colour list twice.
        frameColorComboBox.Items.Clear();
        frameColorComboBox.AddColors(KnownColorTable.indexTable);
        // The selected index maps back through the same table in SaveSettings, so both sides must
        // use indexTable.
        frameColorComboBox.SelectedIndex = KnownColorTable.GetColorIndex(settings.GetFrameColor().ToKnownColor());

        borderColorComboBox.Items.Clear();
        borderColorComboBox.AddColors(KnownColorTable.indexTable);
        borderColorComboBox.SelectedIndex = KnownColorTable.GetColorIndex(settings.GetBorderColor().ToKnownColor());

        // The enum value is used directly as the list index, so the order of the display mode
        // items must match the enum and the visibility switch (0 time, 1 clock, 2 text). Setting
        // it here also shows the matching section box.
        displayModeComboBox.SelectedIndex = (int)settings.GetDisplayMode();

        // Fallback for either font slot when settings holds none for it.
        Font font = Control.DefaultFont;
        titleTextBox.Text = settings.GetTitleText();
        // When no font is stored, the default font goes into Tag, so SaveSettings later writes a
        // font here even if the user never picked one.
        ShowFont(titleFontNameLabel, titleFontSizeLabel, settings.GetMainFont() == null ? font : settings.GetMainFont());

        footerTextBox.Text = settings.GetFooterText();
        ShowFont(footerFontNameLabel, footerFontSizeLabel, settings.GetAltFont() == null ? font : settings.GetAltFont());
    }

    /// <summary>
    /// As written this always returns true, so the early return in OnOkButtonClick is never taken.
    /// </summary>
    private bool ValidateSettings()
    {
        return true;
    }

    /// <summary>
    /// Every value is written back, not only the edited ones, so a single edit also rewrites both
    /// colours, the mode and both fonts.
    /// </summary>
    private void SaveSettings()
    {
        settings.WindowTitle = windowTitleTextBox.Text;

        // Reverses LoadSettings: the list index goes back through KnownColorTable to a known
        // colour, then to a Color.
        settings.SetFrameColor(global::System.Drawing.Color.FromKnownColor(KnownColorTable.ToKnownColor(frameColorComboBox.SelectedIndex)));
        settings.SetBorderColor(global::System.Drawing.Color.FromKnownColor(KnownColorTable.ToKnownColor(borderColorComboBox.SelectedIndex)));
        // Reverses the cast in LoadSettings, so a mode chosen at list index 1 is stored as enum
        // value 1.
        settings.SetDisplayMode((MdiFormSettings.DisplayMode)displayModeComboBox.SelectedIndex);

        settings.SetTitleText(titleTextBox.Text);
        // Tag is always set here, because LoadSettings passes a font to ShowFont in both branches.
        settings.SetMainFont((System.Drawing.Font)titleFontNameLabel.Tag);

        settings.SetFooterText(footerTextBox.Text);
        settings.SetAltFont((System.Drawing.Font)footerFontNameLabel.Tag);
    }

    private void OnTitleFontButtonClick(object sender, System.EventArgs e)
    {
        FontDialog dialog = new FontDialog();
        // The dialog opens on the font currently held in Tag, not the one in settings.
        dialog.Font = (System.Drawing.Font)titleFontNameLabel.Tag;
        dialog.ShowColor = true;
        dialog.ShowEffects = false;
        dialog.ShowApply = false;

        if (dialog.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
        {
            ShowFont(titleFontNameLabel, titleFontSizeLabel, dialog.Font);
            // Closing the font dialog with Cancel leaves both Tag and changed as they were.
            changed = true;
        }
    }

    /// <summary>
    /// Bound to titleTextBox in InitializeComponent; the footer box uses an inline delegate doing
    /// the same.
    /// </summary>
    private void OnTitleTextChanged(object sender, System.EventArgs e)
    {
        changed = true;
    }

    /// <summary>
    /// Same flow as OnTitleFontButtonClick, but for the footer font labels and AltFont.
    /// </summary>
    private void OnFooterFontButtonClick(object sender, System.EventArgs e)
    {
        FontDialog dialog = new FontDialog();
        dialog.Font = (Font)footerFontNameLabel.Tag;
        dialog.ShowColor = true;
        dialog.ShowEffects = false;
        dialog.ShowApply = false;

        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            ShowFont(footerFontNameLabel, footerFontSizeLabel, dialog.Font);
            changed = true;
        }
    }

    /// <summary>
    /// Only the frame colour list uses this handler; the border list sets changed through its own
    /// delegate.
    /// </summary>
    private void OnFrameColorChanged(object sender, System.EventArgs e)
    {
        changed = true;
    }

    /// <summary>
    /// OK without any edit closes with OK but leaves the settings object untouched.
    /// </summary>
    private void OnOkButtonClick(object sender, System.EventArgs e)
    {
        // Without the flag the settings object is not touched, even though the dialog still
        // returns OK.
        if (changed)
        {
            // A false result keeps the dialog open with nothing saved.
            if (!ValidateSettings())
            {
                return;
            }

            SaveSettings();
        }

        // DialogResult is set before Close so that the caller of ShowDialog sees OK.
        DialogResult = System.Windows.Forms.DialogResult.OK;
        Close();
    }

    private void OnCancelButtonClick(object sender, System.EventArgs e)
    {
        // Edits made in the controls are dropped, because settings is only written by
        // SaveSettings.
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        // components owns the image list created in InitializeComponent, so disposing it also
        // releases those images.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and places all controls and wires their events. The display mode handler hides all
    /// three section boxes and then shows the one matching index 0, 1 or 2, so any other index
    /// leaves all three hidden. The Load delegate at the end runs LoadSettings and then resets
    /// changed, so the events fired while filling the controls do not count as edits.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        global::System.ComponentModel.ComponentResourceManager resources = new MissingResourceManager(typeof(WindowPreferencesDialog));
        displayPanel = new System.Windows.Forms.Panel();
        timeSectionBox = new global::BosMon.Gui.BosMonSectionBox();
        timePreviewPanel = new System.Windows.Forms.Panel();
        timePreviewLabel = new System.Windows.Forms.Label();
        clockSectionBox = new global::BosMon.Gui.BosMonSectionBox();
        clockPreviewPanel = new System.Windows.Forms.Panel();
        clockDatePreviewLabel = new System.Windows.Forms.Label();
        clockTimePreviewLabel = new System.Windows.Forms.Label();
        textSectionBox = new global::BosMon.Gui.BosMonSectionBox();
        titleTextBox = new System.Windows.Forms.TextBox();
        footerFontButton = new System.Windows.Forms.Button();
        titleFontLabel = new System.Windows.Forms.Label();
        titleFontNameLabel = new System.Windows.Forms.Label();
        footerTextLabel = new System.Windows.Forms.Label();
        titleFontSizeLabel = new System.Windows.Forms.Label();
        titleSizeCaptionLabel = new System.Windows.Forms.Label();
        footerFontNameLabel = new System.Windows.Forms.Label();
        footerTextBox = new System.Windows.Forms.TextBox();
        footerSizeCaptionLabel = new System.Windows.Forms.Label();
        footerFontSizeLabel = new System.Windows.Forms.Label();
        titleFontButton = new System.Windows.Forms.Button();
        footerFontLabel = new System.Windows.Forms.Label();
        displayModeLabel = new System.Windows.Forms.Label();
        displayModeComboBox = new System.Windows.Forms.ComboBox();
        sectionAnchorLabel = new System.Windows.Forms.Label();
        titleTextLabel = new System.Windows.Forms.Label();
        imageList = new System.Windows.Forms.ImageList(components);
        generalPanel = new System.Windows.Forms.Panel();
        borderColorComboBox = new global::ColorComboBox();
        borderColorLabel = new global::System.Windows.Forms.Label();
        frameColorComboBox = new global::ColorComboBox();
        frameColorLabel = new global::System.Windows.Forms.Label();
        windowTitleTextBox = new System.Windows.Forms.TextBox();
        windowTitleLabel = new global::System.Windows.Forms.Label();
        colorSectionBox = new global::BosMon.Gui.BosMonSectionBox();
        displayPanel.SuspendLayout();
        timeSectionBox.ContentsPanel.SuspendLayout();
        timeSectionBox.SuspendLayout();
        timePreviewPanel.SuspendLayout();
        clockSectionBox.ContentsPanel.SuspendLayout();
        clockSectionBox.SuspendLayout();
        clockPreviewPanel.SuspendLayout();
        textSectionBox.ContentsPanel.SuspendLayout();
        textSectionBox.SuspendLayout();
        generalPanel.SuspendLayout();
        colorSectionBox.ContentsPanel.SuspendLayout();
        colorSectionBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // displayPanel
        // 
        displayPanel.Controls.Add(timeSectionBox);
        displayPanel.Controls.Add(clockSectionBox);
        displayPanel.Controls.Add(textSectionBox);
        displayPanel.Controls.Add(displayModeLabel);
        displayPanel.Controls.Add(displayModeComboBox);
        displayPanel.Controls.Add(sectionAnchorLabel);
        displayPanel.Location = new System.Drawing.Point(7, 12);
        displayPanel.Name = StringResources.aum(835305596);
        displayPanel.Size = new System.Drawing.Size(610, 611);
        displayPanel.TabIndex = 7;
        displayPanel.Visible = false;
        // 
        // timeSectionBox
        // 
        timeSectionBox.Anchor = ((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
                    | global::System.Windows.Forms.AnchorStyles.Right);
        // 
        // timeSectionBox.ContentsPanel
        // 
        timeSectionBox.ContentsPanel.Controls.Add(timePreviewPanel);
        timeSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        timeSectionBox.ContentsPanel.Enabled = true;
        timeSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        timeSectionBox.ContentsPanel.Name = StringResources.aum(835305562);
        timeSectionBox.ContentsPanel.Size = new System.Drawing.Size(601, 120);
        timeSectionBox.ContentsPanel.TabIndex = 3;
        timeSectionBox.ContentsPanel.Visible = true;
        timeSectionBox.Location = new System.Drawing.Point(6, 293);
        timeSectionBox.Name = StringResources.aum(835305641);
        timeSectionBox.Size = new System.Drawing.Size(601, 148);
        timeSectionBox.TabIndex = 40;
        timeSectionBox.Title = StringResources.aum(835305648);
        // 
        // timePreviewPanel
        // 
        timePreviewPanel.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
        timePreviewPanel.Controls.Add(timePreviewLabel);
        timePreviewPanel.Location = new System.Drawing.Point(192, 16);
        timePreviewPanel.Name = StringResources.aum(835305603);
        timePreviewPanel.Size = new System.Drawing.Size(205, 85);
        timePreviewPanel.TabIndex = 34;
        // 
        // timePreviewLabel
        // 
        timePreviewLabel.AutoSize = true;
        timePreviewLabel.Font = new Font(StringResources.aum(835307214), 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        timePreviewLabel.Location = new System.Drawing.Point(26, 21);
        timePreviewLabel.Name = StringResources.aum(835305628);
        timePreviewLabel.Size = new System.Drawing.Size(128, 31);
        timePreviewLabel.TabIndex = 0;
        timePreviewLabel.Text = StringResources.aum(835305710);
        // 
        // clockSectionBox
        // 
        clockSectionBox.Anchor = ((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
                    | global::System.Windows.Forms.AnchorStyles.Right);
        // 
        // clockSectionBox.ContentsPanel
        // 
        clockSectionBox.ContentsPanel.Controls.Add(clockPreviewPanel);
        clockSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        clockSectionBox.ContentsPanel.Enabled = true;
        clockSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        clockSectionBox.ContentsPanel.Name = StringResources.aum(835305562);
        clockSectionBox.ContentsPanel.Size = new System.Drawing.Size(601, 120);
        clockSectionBox.ContentsPanel.TabIndex = 3;
        clockSectionBox.ContentsPanel.Visible = true;
        clockSectionBox.Location = new System.Drawing.Point(6, 447);
        clockSectionBox.Name = StringResources.aum(835305721);
        clockSectionBox.Size = new System.Drawing.Size(601, 148);
        clockSectionBox.TabIndex = 39;
        clockSectionBox.Title = StringResources.aum(835305648);
        // 
        // clockPreviewPanel
        // 
        clockPreviewPanel.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
        clockPreviewPanel.Controls.Add(clockDatePreviewLabel);
        clockPreviewPanel.Controls.Add(clockTimePreviewLabel);
        clockPreviewPanel.Location = new System.Drawing.Point(191, 15);
        clockPreviewPanel.Name = StringResources.aum(835305664);
        clockPreviewPanel.Size = new System.Drawing.Size(206, 85);
        clockPreviewPanel.TabIndex = 34;
        // 
        // clockDatePreviewLabel
        // 
        clockDatePreviewLabel.AutoSize = true;
        clockDatePreviewLabel.Location = new System.Drawing.Point(21, 53);
        clockDatePreviewLabel.Name = StringResources.aum(835305693);
        clockDatePreviewLabel.Size = new System.Drawing.Size(143, 13);
        clockDatePreviewLabel.TabIndex = 1;
        clockDatePreviewLabel.Text = StringResources.aum(835305774);
        // 
        // clockTimePreviewLabel
        // 
        clockTimePreviewLabel.AutoSize = true;
        clockTimePreviewLabel.Font = new Font(StringResources.aum(835307214), 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        clockTimePreviewLabel.Location = new System.Drawing.Point(28, 12);
        clockTimePreviewLabel.Name = StringResources.aum(835305743);
        clockTimePreviewLabel.Size = new System.Drawing.Size(128, 31);
        clockTimePreviewLabel.TabIndex = 0;
        clockTimePreviewLabel.Text = StringResources.aum(835305710);
        // 
        // textSectionBox
        // 
        textSectionBox.Anchor = ((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
                    | global::System.Windows.Forms.AnchorStyles.Right);
        // 
        // textSectionBox.ContentsPanel
        // 
        textSectionBox.ContentsPanel.Controls.Add(titleTextBox);
        textSectionBox.ContentsPanel.Controls.Add(footerFontButton);
        textSectionBox.ContentsPanel.Controls.Add(titleFontLabel);
        textSectionBox.ContentsPanel.Controls.Add(titleFontNameLabel);
        textSectionBox.ContentsPanel.Controls.Add(footerTextLabel);
        textSectionBox.ContentsPanel.Controls.Add(titleFontSizeLabel);
        textSectionBox.ContentsPanel.Controls.Add(titleSizeCaptionLabel);
        textSectionBox.ContentsPanel.Controls.Add(footerFontNameLabel);
        textSectionBox.ContentsPanel.Controls.Add(footerTextBox);
        textSectionBox.ContentsPanel.Controls.Add(footerSizeCaptionLabel);
        textSectionBox.ContentsPanel.Controls.Add(footerFontSizeLabel);
        textSectionBox.ContentsPanel.Controls.Add(titleFontButton);
        textSectionBox.ContentsPanel.Controls.Add(footerFontLabel);
        textSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        textSectionBox.ContentsPanel.Enabled = true;
        textSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        textSectionBox.ContentsPanel.Name = StringResources.aum(835305562);
        textSectionBox.ContentsPanel.Size = new System.Drawing.Size(601, 182);
        textSectionBox.ContentsPanel.TabIndex = 3;
        textSectionBox.ContentsPanel.Visible = true;
        textSectionBox.Location = new System.Drawing.Point(6, 76);
        textSectionBox.Name = StringResources.aum(835305752);
        textSectionBox.Size = new System.Drawing.Size(601, 210);
        textSectionBox.TabIndex = 38;
        textSectionBox.Title = StringResources.aum(835305828);
        // 
        // titleTextBox
        // 
        titleTextBox.Anchor = ((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
                    | global::System.Windows.Forms.AnchorStyles.Right);
        titleTextBox.Location = new System.Drawing.Point(72, 5);
        titleTextBox.Name = StringResources.aum(835305800);
        titleTextBox.Size = new System.Drawing.Size(524, 20);
        titleTextBox.TabIndex = 1;
        titleTextBox.TextChanged += new System.EventHandler(OnTitleTextChanged);
        // 
        // footerFontButton
        // 
        footerFontButton.Location = new System.Drawing.Point(255, 149);
        footerFontButton.Name = StringResources.aum(835305816);
        footerFontButton.Size = new System.Drawing.Size(75, 23);
        footerFontButton.TabIndex = 25;
        footerFontButton.Text = StringResources.aum(835305902);
        footerFontButton.UseVisualStyleBackColor = true;
        footerFontButton.Click += new System.EventHandler(OnFooterFontButtonClick);
        // 
        // titleFontLabel
        // 
        titleFontLabel.AutoSize = true;
        titleFontLabel.Location = new System.Drawing.Point(3, 36);
        titleFontLabel.Name = StringResources.aum(835305918);
        titleFontLabel.Size = new System.Drawing.Size(52, 13);
        titleFontLabel.TabIndex = 16;
        titleFontLabel.Text = StringResources.aum(835305864);
        // 
        // titleFontNameLabel
        // 
        titleFontNameLabel.BackColor = global::System.Drawing.Color.White;
        titleFontNameLabel.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
        titleFontNameLabel.Location = new System.Drawing.Point(72, 33);
        titleFontNameLabel.Name = StringResources.aum(835305886);
        titleFontNameLabel.Size = new System.Drawing.Size(158, 18);
        titleFontNameLabel.TabIndex = 17;
        titleFontNameLabel.Text = StringResources.aum(835307423);
        titleFontNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // footerTextLabel
        // 
        footerTextLabel.AutoSize = true;
        footerTextLabel.Location = new System.Drawing.Point(14, 97);
        footerTextLabel.Name = StringResources.aum(835307415);
        footerTextLabel.Size = new System.Drawing.Size(42, 13);
        footerTextLabel.TabIndex = 2;
        footerTextLabel.Text = StringResources.aum(835305965);
        // 
        // titleFontSizeLabel
        // 
        titleFontSizeLabel.BackColor = global::System.Drawing.Color.White;
        titleFontSizeLabel.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
        titleFontSizeLabel.Location = new System.Drawing.Point(295, 33);
        titleFontSizeLabel.Name = StringResources.aum(835305980);
        titleFontSizeLabel.Size = new System.Drawing.Size(35, 18);
        titleFontSizeLabel.TabIndex = 19;
        titleFontSizeLabel.Text = StringResources.aum(835307423);
        titleFontSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // titleSizeCaptionLabel
        // 
        titleSizeCaptionLabel.AutoSize = true;
        titleSizeCaptionLabel.Location = new System.Drawing.Point(245, 36);
        titleSizeCaptionLabel.Name = StringResources.aum(835305923);
        titleSizeCaptionLabel.Size = new System.Drawing.Size(39, 13);
        titleSizeCaptionLabel.TabIndex = 18;
        titleSizeCaptionLabel.Text = StringResources.aum(835305948);
        // 
        // footerFontNameLabel
        // 
        footerFontNameLabel.BackColor = global::System.Drawing.Color.White;
        footerFontNameLabel.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
        footerFontNameLabel.Location = new System.Drawing.Point(72, 121);
        footerFontNameLabel.Name = StringResources.aum(835306025);
        footerFontNameLabel.Size = new System.Drawing.Size(121, 18);
        footerFontNameLabel.TabIndex = 22;
        footerFontNameLabel.Text = StringResources.aum(835307423);
        footerFontNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // footerTextBox
        // 
        footerTextBox.Anchor = ((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
                    | global::System.Windows.Forms.AnchorStyles.Right);
        footerTextBox.Location = new System.Drawing.Point(72, 94);
        footerTextBox.Name = StringResources.aum(835306044);
        footerTextBox.Size = new System.Drawing.Size(524, 20);
        footerTextBox.TabIndex = 4;
        footerTextBox.TextChanged += delegate (object sender, global::System.EventArgs e) { changed = true; };
        // 
        // footerSizeCaptionLabel
        // 
        footerSizeCaptionLabel.AutoSize = true;
        footerSizeCaptionLabel.Location = new System.Drawing.Point(245, 124);
        footerSizeCaptionLabel.Name = StringResources.aum(835305996);
        footerSizeCaptionLabel.Size = new System.Drawing.Size(39, 13);
        footerSizeCaptionLabel.TabIndex = 23;
        footerSizeCaptionLabel.Text = StringResources.aum(835305948);
        // 
        // footerFontSizeLabel
        // 
        footerFontSizeLabel.BackColor = global::System.Drawing.Color.White;
        footerFontSizeLabel.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
        footerFontSizeLabel.Location = new System.Drawing.Point(295, 121);
        footerFontSizeLabel.Name = StringResources.aum(835306009);
        footerFontSizeLabel.Size = new System.Drawing.Size(35, 18);
        footerFontSizeLabel.TabIndex = 24;
        footerFontSizeLabel.Text = StringResources.aum(835307423);
        footerFontSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // titleFontButton
        // 
        titleFontButton.Location = new System.Drawing.Point(255, 62);
        titleFontButton.Name = StringResources.aum(835306092);
        titleFontButton.Size = new System.Drawing.Size(75, 23);
        titleFontButton.TabIndex = 20;
        titleFontButton.Text = StringResources.aum(835305902);
        titleFontButton.UseVisualStyleBackColor = true;
        titleFontButton.Click += new System.EventHandler(OnTitleFontButtonClick);
        // 
        // footerFontLabel
        // 
        footerFontLabel.AutoSize = true;
        footerFontLabel.Location = new System.Drawing.Point(3, 124);
        footerFontLabel.Name = StringResources.aum(835306098);
        footerFontLabel.Size = new System.Drawing.Size(52, 13);
        footerFontLabel.TabIndex = 21;
        footerFontLabel.Text = StringResources.aum(835305864);
        // 
        // displayModeLabel
        // 
        displayModeLabel.AutoSize = true;
        displayModeLabel.Location = new System.Drawing.Point(3, 9);
        displayModeLabel.Name = StringResources.aum(835306063);
        displayModeLabel.Size = new System.Drawing.Size(63, 13);
        displayModeLabel.TabIndex = 33;
        displayModeLabel.Text = StringResources.aum(835306073);
        // 
        // displayModeComboBox
        // 
        displayModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        displayModeComboBox.FormattingEnabled = true;
        displayModeComboBox.Items.AddRange(new object[] { StringResources.aum(835306156), StringResources.aum(835306174), StringResources.aum(835306112) });
        displayModeComboBox.Location = new System.Drawing.Point(79, 6);
        displayModeComboBox.Name = StringResources.aum(835306223);
        displayModeComboBox.Size = new System.Drawing.Size(203, 21);
        displayModeComboBox.TabIndex = 32;
        displayModeComboBox.SelectedIndexChanged += new System.EventHandler((object sender, System.EventArgs e) =>
                {
                    clockSectionBox.Visible = false;
                    timeSectionBox.Visible = false;
                    textSectionBox.Visible = false;

                    switch (displayModeComboBox.SelectedIndex)
                    {
                        case 0:
                            {
                                timeSectionBox.Visible = true;
                                break;
                            }
                        case 1:
                            {
                                clockSectionBox.Visible = true;
                                break;
                            }
                        case 2:
                            {
                                textSectionBox.Visible = true;
                                break;
                            }
                    }

                    changed = true;
                });
        // 
        // sectionAnchorLabel
        // 
        sectionAnchorLabel.AutoSize = true;
        sectionAnchorLabel.Location = new System.Drawing.Point(3, 45);
        sectionAnchorLabel.Name = StringResources.aum(835306229);
        sectionAnchorLabel.Size = new System.Drawing.Size(75, 13);
        sectionAnchorLabel.TabIndex = 34;
        sectionAnchorLabel.Text = StringResources.aum(835306229);
        sectionAnchorLabel.Visible = false;
        // 
        // titleTextLabel
        // 
        titleTextLabel.AutoSize = true;
        titleTextLabel.Location = new System.Drawing.Point(14, 8);
        titleTextLabel.Name = StringResources.aum(835307394);
        titleTextLabel.Size = new System.Drawing.Size(42, 13);
        titleTextLabel.TabIndex = 0;
        titleTextLabel.Text = StringResources.aum(835306206);
        // 
        // imageList
        // 
        imageList.Images.AddRange(ImageResources.Blanks(2)); // the image stream of the missing .resx: blank images
        imageList.TransparentColor = System.Drawing.Color.Transparent;
        imageList.Images.SetKeyName(0, StringResources.aum(835306293));
        imageList.Images.SetKeyName(1, StringResources.aum(835306267));
        // 
        // generalPanel
        // 
        generalPanel.Controls.Add(colorSectionBox);
        generalPanel.Controls.Add(windowTitleTextBox);
        generalPanel.Controls.Add(windowTitleLabel);
        generalPanel.Location = new System.Drawing.Point(100, 57);
        generalPanel.Name = StringResources.aum(835306347);
        generalPanel.Size = new System.Drawing.Size(610, 455);
        generalPanel.TabIndex = 8;
        // 
        // borderColorComboBox
        // 
        borderColorComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        borderColorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        borderColorComboBox.FormattingEnabled = true;
        borderColorComboBox.Location = new System.Drawing.Point(102, 5);
        borderColorComboBox.Name = StringResources.aum(835306364);
        borderColorComboBox.Size = new System.Drawing.Size(149, 21);
        borderColorComboBox.TabIndex = 35;
        borderColorComboBox.SelectedIndexChanged += delegate (object sender, global::System.EventArgs e) { this.changed = true; };
        // 
        // borderColorLabel
        // 
        borderColorLabel.AutoSize = true;
        borderColorLabel.Location = new System.Drawing.Point(7, 8);
        borderColorLabel.Name = StringResources.aum(835306308);
        borderColorLabel.Size = new System.Drawing.Size(55, 13);
        borderColorLabel.TabIndex = 34;
        borderColorLabel.Text = StringResources.aum(835306321);
        // 
        // frameColorComboBox
        // 
        frameColorComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        frameColorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        frameColorComboBox.FormattingEnabled = true;
        frameColorComboBox.Location = new System.Drawing.Point(102, 40);
        frameColorComboBox.Name = StringResources.aum(835306406);
        frameColorComboBox.Size = new System.Drawing.Size(149, 21);
        frameColorComboBox.TabIndex = 33;
        frameColorComboBox.SelectedIndexChanged += new System.EventHandler(OnFrameColorChanged);
        // 
        // frameColorLabel
        // 
        frameColorLabel.AutoSize = true;
        frameColorLabel.Location = new System.Drawing.Point(7, 43);
        frameColorLabel.Name = StringResources.aum(835306380);
        frameColorLabel.Size = new System.Drawing.Size(89, 13);
        frameColorLabel.TabIndex = 32;
        frameColorLabel.Text = StringResources.aum(835306398);
        // 
        // windowTitleTextBox
        // 
        windowTitleTextBox.Location = new System.Drawing.Point(50, 17);
        windowTitleTextBox.Name = StringResources.aum(835306470);
        windowTitleTextBox.Size = new System.Drawing.Size(228, 20);
        windowTitleTextBox.TabIndex = 1;
        windowTitleTextBox.TextChanged += delegate (object sender, global::System.EventArgs e) { this.changed = true; };
        // 
        // windowTitleLabel
        // 
        windowTitleLabel.AutoSize = true;
        windowTitleLabel.Location = new System.Drawing.Point(10, 20);
        windowTitleLabel.Name = StringResources.aum(835306486);
        windowTitleLabel.Size = new System.Drawing.Size(30, 13);
        windowTitleLabel.TabIndex = 0;
        windowTitleLabel.Text = StringResources.aum(835306435);
        // 
        // colorSectionBox
        // 
        colorSectionBox.Anchor = ((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
                    | global::System.Windows.Forms.AnchorStyles.Right);
        // 
        // colorSectionBox.ContentsPanel
        // 
        colorSectionBox.ContentsPanel.Controls.Add(borderColorLabel);
        colorSectionBox.ContentsPanel.Controls.Add(borderColorComboBox);
        colorSectionBox.ContentsPanel.Controls.Add(frameColorLabel);
        colorSectionBox.ContentsPanel.Controls.Add(frameColorComboBox);
        colorSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        colorSectionBox.ContentsPanel.Enabled = true;
        colorSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        colorSectionBox.ContentsPanel.Name = StringResources.aum(835305562);
        colorSectionBox.ContentsPanel.Size = new System.Drawing.Size(604, 73);
        colorSectionBox.ContentsPanel.TabIndex = 3;
        colorSectionBox.ContentsPanel.Visible = true;
        colorSectionBox.Location = new System.Drawing.Point(3, 43);
        colorSectionBox.Name = StringResources.aum(835306460);
        colorSectionBox.Size = new System.Drawing.Size(604, 101);
        colorSectionBox.TabIndex = 36;
        colorSectionBox.Title = StringResources.aum(835308580);
        // 
        // WindowPreferencesDialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(784, 541);
        this.Controls.Add(generalPanel);
        this.Controls.Add(displayPanel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = StringResources.aum(835308593);
        this.OkButtonClick += new System.EventHandler(OnOkButtonClick);
        this.CancelButtonClick += new System.EventHandler(OnCancelButtonClick);
        this.Load += delegate (object sender, global::System.EventArgs e)
            {
                LoadSettings();
                this.changed = false;
            };
        this.Controls.SetChildIndex(this.displayPanel, 0);
        this.Controls.SetChildIndex(this.generalPanel, 0);
        displayPanel.ResumeLayout(false);
        displayPanel.PerformLayout();
        timeSectionBox.ContentsPanel.ResumeLayout(false);
        timeSectionBox.ResumeLayout(false);
        timePreviewPanel.ResumeLayout(false);
        timePreviewPanel.PerformLayout();
        clockSectionBox.ContentsPanel.ResumeLayout(false);
        clockSectionBox.ResumeLayout(false);
        clockPreviewPanel.ResumeLayout(false);
        clockPreviewPanel.PerformLayout();
        textSectionBox.ContentsPanel.ResumeLayout(false);
        textSectionBox.ContentsPanel.PerformLayout();
        textSectionBox.ResumeLayout(false);
        generalPanel.ResumeLayout(false);
        generalPanel.PerformLayout();
        colorSectionBox.ContentsPanel.ResumeLayout(false);
        colorSectionBox.ContentsPanel.PerformLayout();
        colorSectionBox.ResumeLayout(false);
        this.ResumeLayout(false);

    }
}
