/*
 * Lets the user edit one telegram filter item: whether it is active, which telegram source it
 * listens to, and a sample FMS, POCSAG or ZVEI/DTMF telegram. On load, the source list is filled
 * from the telegram event processor and the item's values are copied into the controls. On OK, the
 * controls are copied back into the same item object. Only one of three stacked input panels is
 * visible at a time, chosen by the type combo box. Errors in load, OK and other handlers go to an
 * error box, and the dialog stays open.
 */
using System;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;

/// <summary>
/// The dialog changes the item passed to the constructor in place, so the caller sees the edits
/// through its own reference. DialogResult tells the caller whether OK completed.
/// </summary>
internal sealed class TelegramEditDialog : Form
{
    /// <summary>
    /// Combo box item pairing a source id with its text. The combo box shows the result of
    /// ToString, so the description is what the user sees while the id is what gets stored.
    /// </summary>
    private sealed class SourceEntry
    {
        public readonly string Description;
        public readonly int SourceId;
        
        public SourceEntry(string description, int sourceId)
        {
            Description = description;
            SourceId = sourceId;
        }

        public override string ToString()
        {
            return Description;
        }
    };

    /// <summary>
    /// Item read by UpdateForm at load and written by UpdateFilterItem on OK.
    /// </summary>
    private ObservableTelegramItem m_FilterItem;
    private TelegramGenerationActionProvider m_ActionProvider;

    public TelegramEditDialog(TelegramGenerationActionProvider actionProvider, ObservableTelegramItem item)
    {
        // Resources
        InitializeComponent();
        
        // Members
        m_FilterItem = item;
        m_ActionProvider = actionProvider;
        
        // Properties
        Size = new System.Drawing.Size(SizePanel.Location.X, SizePanel.Location.Y); 
        
        // Fix Panel
        FmsPanel.Parent.Controls.Remove(FmsPanel);
        PocsagPanel.Parent.Controls.Remove(PocsagPanel);
        ZveiDtmfPanel.Parent.Controls.Remove(ZveiDtmfPanel);
        
        HelpPanel.Parent.Controls.Add(FmsPanel);
        HelpPanel.Parent.Controls.Add(PocsagPanel);
        HelpPanel.Parent.Controls.Add(ZveiDtmfPanel);
        
        FmsPanel.Location = HelpPanel.Location;
        PocsagPanel.Location = HelpPanel.Location;
        ZveiDtmfPanel.Location = HelpPanel.Location;
        
        // Finish
        DialogResult = DialogResult.Cancel;
    }

    // Helper Functions
    private void UpdateForm()
    {
        // If no source id matches, the selection stays as OnFormLoad left it (index 0 when the
        // list is not empty).
        ActivateCheckBox.Checked = m_FilterItem.Enabled;
        
        for (int i = 0; i < SourceComboBox.Items.Count; i++)
        {
            if (((SourceEntry) SourceComboBox.Items[i]).SourceId == m_FilterItem.SourceTelegram)
            {
                SourceComboBox.SelectedIndex = i;
                break;
            }
        }

        UpdateTelegramInput(); 
    }
        
    /// <summary>
    /// Enabled and SourceTelegram are written before UpdateFilterInput checks the address. So when
    /// that check throws, those two values are already on the item while the dialog stays open.
    /// </summary>
    private void UpdateFilterItem()
    {
        m_FilterItem.Enabled = ActivateCheckBox.Checked;

        // With nothing selected, the item keeps its previous source id.
        if (SourceComboBox.SelectedItem != null)
        {
            m_FilterItem.SourceTelegram = ((SourceEntry) SourceComboBox.SelectedItem).SourceId;
        }
            
        UpdateFilterInput();
    }

    private void UpdateSourceCombo()
    {
        // Looks up the telegram event processor under a resolved name; its Sources become the
        // combo box entries.
        ITelegramEventProcessor selectedEventProcessor = BosMon.Instance.Host.GetEventProcessor
        <ITelegramEventProcessor>(StringResolver.GetString(-1844663197));
        
        // Clearing drops the designer's placeholder string, so every remaining item is a
        // SourceEntry. The casts in UpdateForm and UpdateFilterItem depend on this.
        SourceComboBox.Items.Clear();
        
        foreach (ITelegramSource telegramSource in selectedEventProcessor.Sources)
        {
            SourceEntry item = new SourceEntry(telegramSource.SourceDescription,telegramSource.Id);
            SourceComboBox.Items.Add(item);
        }
    }
    
    /// <summary>
    /// Builds a new telegram from the visible panel and replaces the item's telegram. An invalid
    /// address throws a format exception, which OnFormOkButtonClick shows. A type index outside 0–2
    /// leaves the telegram unchanged.
    /// </summary>
    private void UpdateFilterInput()
    {
        switch (TypeSelectTabPages.SelectedIndex)
        {
            case 0: // FMS
                FmsTelegram fmsTelegram;

                if (FmsTelegram.IsAddressValid(FmsAdressTextBox.Text) == false)
                {
                    throw new BosMonFormatException(
                        "Ungültige Adresse! Nur kleine Buchstaben und Zahlen erlaubt."
                    );
                }

                // The status byte is the combo box index (0–15 for its 16 entries). For direction,
                // index 0 gives 0 and any other index gives 2. UpdateTelegramInput maps a
                // direction of From back to index 0 and any other direction to index 1.
                fmsTelegram =
                    new FmsTelegram(
                        0,
                        FmsAdressTextBox.Text,
                        (byte) FmsStatusComboBox.SelectedIndex,
                        (FmsDirectionComboBox.SelectedIndex == 0 ? (byte) 0 : (byte) 2),
                        0,
                        0,
                        FmsMessageTextBox.Text,
                        null
                    );

                m_FilterItem.Telegram = fmsTelegram;
                break;
            case 1: // POCSAG
                PocsagTelegram pocsagTelegram;

                if (PocsagTelegram.IsAddressValid(PocsagAddressTextBox.Text) == false)
                {
                    throw new BosMonFormatException(
                        "Ungültige Adresse! Nur kleine Buchstaben und Zahlen erlaubt."
                    );
                }

                // Stores the combo box's display text as the function. UpdateTelegramInput maps
                // that text back to an index.
                pocsagTelegram =
                    new PocsagTelegram(
                        0,
                        PocsagAddressTextBox.Text,
                        PocsagMessageTextBox.Text,
                        PocsagFunctionComboBox.Text,
                        0,
                        0,
                        null
                    );

                m_FilterItem.Telegram = pocsagTelegram;
                break;
            case 2: // ZVEI / DTMF
                // Index 0, or no selection (-1, since OnFormLoad never sets this box), leaves
                // toneSet null. Indices 1–5 pick the same five resolved strings that
                // UpdateTelegramInput compares against, in the same order.
                string toneSet = null;

                switch (ZveiDtmfFunctionComboBox.SelectedIndex)
                {
                    case 1:
                        toneSet = StringResolver.GetString(-1844659870);
                        break;
                    case 2:
                        toneSet = StringResolver.GetString(-1844659942);
                        break;
                    case 3:
                        toneSet = StringResolver.GetString(-1844659950);
                        break;
                    case 4:
                        toneSet = StringResolver.GetString(-1844659958);
                        break;
                    case 5:
                        toneSet = StringResolver.GetString(-1844659966);
                        break;
                }

                if (ZveiDtmfTelegram.IsAddressValid(ZveiDtmfAddressTextBox.Text, toneSet) == false)
                {
                    throw new BosMonFormatException(
                        "Ungültige Adresse! Nur kleine Buchstaben und Zahlen erlaubt."
                    );
                }

                ZveiDtmfTelegram zveiDtmfTelegram =
                    new ZveiDtmfTelegram(
                        0,
                        ZveiDtmfAddressTextBox.Text,
                        toneSet,
                        (uint) (String.IsNullOrEmpty(toneSet)
                            ? 0
                            : 2),
                        0,
                        null
                    );

                m_FilterItem.Telegram = zveiDtmfTelegram;
                break;
        }
    }

    /// <summary>
    /// Inverse of UpdateFilterInput. Selecting the type index raises
    /// OnTypeSelectSelectedIndexChanged, which shows the matching panel. A null telegram returns
    /// early and leaves the defaults set by OnFormLoad.
    /// </summary>
    private void UpdateTelegramInput()
    {
        if (m_FilterItem.Telegram == null)
        {
            return;
        }

        switch (m_FilterItem.Telegram.Type)
        {
            case TelegramType.Fms:
                TypeSelectTabPages.SelectedIndex = 0;
                FmsTelegram fmsTelegram = m_FilterItem.Telegram as FmsTelegram;

                FmsAdressTextBox.Text = fmsTelegram.Address;
                // Setting this index raises OnFmsStatusComboBoxSelectedIndexChanged, so the
                // message box's enabled state follows the loaded status.
                FmsStatusComboBox.SelectedIndex = (int) fmsTelegram.Status;
                FmsMessageTextBox.Text = fmsTelegram.Message;
                FmsDirectionComboBox.SelectedIndex = (fmsTelegram.GetDirection() == FmsTelegram.Direction.From)
                    ? 0
                    : 1;
                break;
            case TelegramType.Pocsag:
                TypeSelectTabPages.SelectedIndex = 1;
                PocsagTelegram pocsagTelegram = m_FilterItem.Telegram as PocsagTelegram;

                PocsagAddressTextBox.Text = pocsagTelegram.Address;

                string function = pocsagTelegram.Func;

                // The compared strings are the combo box's items at indices 1–3, so text written
                // through PocsagFunctionComboBox.Text reads back to the same index. Any other
                // value, including item 0's text, selects 0.
                if (function == StringResolver.GetString(-1844659942))
                {
                    PocsagFunctionComboBox.SelectedIndex = 1;
                }
                else if (function == StringResolver.GetString(-1844659950))
                {
                    PocsagFunctionComboBox.SelectedIndex = 2;
                }
                else if (function == StringResolver.GetString(-1844659958))
                {
                    PocsagFunctionComboBox.SelectedIndex = 3;
                }
                else
                {
                    PocsagFunctionComboBox.SelectedIndex = 0;
                }

                PocsagMessageTextBox.Text = pocsagTelegram.Message;
                break;
            case TelegramType.ZveiDtmf:
                TypeSelectTabPages.SelectedIndex = 2;
                ZveiDtmfTelegram zveiDtmfTelegram = m_FilterItem.Telegram as ZveiDtmfTelegram;

                ZveiDtmfAddressTextBox.Text = zveiDtmfTelegram.Address;

                string dtmfTone = zveiDtmfTelegram.DtmfTone;

                // The order matches the toneSet switch in UpdateFilterInput, so indices 1–5
                // round-trip. A null or unmatched tone selects 0, which writes back a null tone
                // set.
                if (dtmfTone == StringResolver.GetString(-1844659870))
                {
                    ZveiDtmfFunctionComboBox.SelectedIndex = 1;
                }
                else if (dtmfTone == StringResolver.GetString(-1844659942))
                {
                    ZveiDtmfFunctionComboBox.SelectedIndex = 2;
                }
                else if (dtmfTone == StringResolver.GetString(-1844659950))
                {
                    ZveiDtmfFunctionComboBox.SelectedIndex = 3;
                }
                else if (dtmfTone == StringResolver.GetString(-1844659958))
                {
                    ZveiDtmfFunctionComboBox.SelectedIndex = 4;
                }
                else if (dtmfTone == StringResolver.GetString(-1844659966))
                {
                    ZveiDtmfFunctionComboBox.SelectedIndex = 5;
                }
                else
                {
                    ZveiDtmfFunctionComboBox.SelectedIndex = 0;
                }

                break;
        }
    }

    /// <summary>
    /// Closes with the Cancel result set in the constructor.
    /// </summary>
    private void OnFormCancelButtonClick(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// DialogResult becomes OK only after UpdateFilterItem returns. An exception skips both the
    /// assignment and Close, so the result stays Cancel and the user can correct the input.
    /// </summary>
    private void OnFormOkButtonClick(object sender, EventArgs e)
    {
        try
        {
            UpdateFilterItem();
            DialogResult = DialogResult.OK;
            Close();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }
    
    private void OnActivateCheckBoxCheckedChanged(object sender, EventArgs e)
    {
        // The group box starts disabled in the designer. If the item's Enabled flag is false,
        // Checked never changes, this handler never runs, and the inputs stay disabled.
        GroupBox.Enabled = ActivateCheckBox.Checked;
    }
    
    private void OnFmsStatusComboBoxSelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Only the entry at index 10 (the 11th of 16) enables the message box; every other
            // status disables it.
            if (FmsStatusComboBox.SelectedIndex == 10)
            {
                FmsMessageTextBox.Enabled = true;
            }
            else
            {
                FmsMessageTextBox.Enabled = false;
            }
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void OnTypeSelectSelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Hides all three panels first, so exactly one is visible for indices 0–2 and none for
            // any other index.
            FmsPanel.Visible = false;
            PocsagPanel.Visible = false;
            ZveiDtmfPanel.Visible = false;

            switch (TypeSelectTabPages.SelectedIndex)
            {
                case 0:
                    FmsPanel.Visible = true;
                    break;
                case 1:
                    PocsagPanel.Visible = true;
                    break;
                case 2:
                    ZveiDtmfPanel.Visible = true;
                    break;
            }
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void OnFormLoad(object sender, EventArgs e)
    {
        try
        {
            // Sources are filled before UpdateForm so it can find and select the item's source id.
            UpdateSourceCombo();

            // Defaults for a new item; UpdateForm overwrites them when the item has a telegram.
            // Setting the type index here also shows the FMS panel.
            TypeSelectTabPages.SelectedIndex = 0;
            FmsStatusComboBox.SelectedIndex = 0;
            FmsDirectionComboBox.SelectedIndex = 0;
            PocsagFunctionComboBox.SelectedIndex = 0;

            // Setting SelectedIndex to 0 on an empty list would throw, so the index is set only
            // when at least one source exists.
            if (SourceComboBox.Items.Count > 0)
            {
                SourceComboBox.SelectedIndex = 0;
            }
        
            UpdateForm();
        }
        catch(Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void OnFmsHelpPictureBoxClick(object sender, EventArgs e)
    {
        try
        {
            // Shows the tooltip already attached to the message box for 15000 ms.
            messageMessagingToolTip.Show(messageMessagingToolTip.GetToolTip(FmsMessageTextBox), FmsMessageTextBox, 15000);
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }
    
    private void OnPocsagHelpPictureBoxClick(object sender, EventArgs e)
    {
        try
        {
            messageMessagingToolTip.Show(messageMessagingToolTip.GetToolTip(PocsagMessageTextBox), PocsagMessageTextBox, 15000);
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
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
    /// Builds the controls, with names and texts taken from StringResolver. The group box starts
    /// disabled, HelpPanel and ZveiDtmfPanel start hidden, and the source combo box holds one
    /// placeholder item that UpdateSourceCombo clears.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.FormOkButton = new System.Windows.Forms.Button();
        this.FormCancelButton = new System.Windows.Forms.Button();
        this.ActivateCheckBox = new System.Windows.Forms.CheckBox();
        this.GroupBox = new System.Windows.Forms.GroupBox();
        this.FmsPanel = new System.Windows.Forms.GroupBox();
        this.FmsHelpPictureBox = new BosMon.Gui.HelpPictureBox();
        this.FmsDirectionComboBox = new System.Windows.Forms.ComboBox();
        this.FmsAddressLabel = new System.Windows.Forms.Label();
        this.FmsDirectionLabel = new System.Windows.Forms.Label();
        this.FmsAdressTextBox = new System.Windows.Forms.TextBox();
        this.FmsHintLabel = new System.Windows.Forms.Label();
        this.FmsAddressHintLabel = new System.Windows.Forms.Label();
        this.FmsMessageTextBox = new System.Windows.Forms.TextBox();
        this.FmsStatusLabel = new System.Windows.Forms.Label();
        this.FmsMessageLabel = new System.Windows.Forms.Label();
        this.FmsStatusComboBox = new System.Windows.Forms.ComboBox();
        this.PocsagPanel = new System.Windows.Forms.GroupBox();
        this.PocsagHelpPictureBox = new BosMon.Gui.HelpPictureBox();
        this.PocsagMessageTextBox = new System.Windows.Forms.TextBox();
        this.PocsagAddressTextBox = new System.Windows.Forms.TextBox();
        this.PocsagMessageLabel = new System.Windows.Forms.Label();
        this.PocsagAddressLabel = new System.Windows.Forms.Label();
        this.PocsagFunctionComboBox = new System.Windows.Forms.ComboBox();
        this.PocsagAddressHintLabel = new System.Windows.Forms.Label();
        this.PocsagFunctionLabel = new System.Windows.Forms.Label();
        this.HelpPanel = new System.Windows.Forms.Label();
        this.ZveiDtmfPanel = new System.Windows.Forms.GroupBox();
        this.ZveiDtmfFunctionLabel = new System.Windows.Forms.Label();
        this.ZveiDtmfFunctionComboBox = new System.Windows.Forms.ComboBox();
        this.ZveiDtmfAddressLabel = new System.Windows.Forms.Label();
        this.ZveiDtmfAddressHintLabel = new System.Windows.Forms.Label();
        this.ZveiDtmfAddressTextBox = new System.Windows.Forms.TextBox();
        this.TypeSelectTabPages = new System.Windows.Forms.ComboBox();
        this.TypeLabel = new System.Windows.Forms.Label();
        this.SourceLabel = new System.Windows.Forms.Label();
        this.SourceComboBox = new System.Windows.Forms.ComboBox();
        this.SizePanel = new System.Windows.Forms.Label();
        this.helpProvider = new System.Windows.Forms.HelpProvider();
        this.messageMessagingToolTip = new System.Windows.Forms.ToolTip(this.components);
        this.GroupBox.SuspendLayout();
        this.FmsPanel.SuspendLayout();
        this.PocsagPanel.SuspendLayout();
        this.ZveiDtmfPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // FormOkButton
        // 
        this.FormOkButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.FormOkButton.Location = new System.Drawing.Point(731, 696);
        this.FormOkButton.Name = StringResolver.GetString(-1844666268);
        this.FormOkButton.Size = new System.Drawing.Size(75, 23);
        this.FormOkButton.TabIndex = 0;
        this.FormOkButton.Text = StringResolver.GetString(-1844666344);
        this.FormOkButton.UseVisualStyleBackColor = true;
        this.FormOkButton.Click += new System.EventHandler(this.OnFormOkButtonClick);
        // 
        // FormCancelButton
        // 
        this.FormCancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.FormCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.FormCancelButton.Location = new System.Drawing.Point(812, 696);
        this.FormCancelButton.Name = StringResolver.GetString(-1844666353);
        this.FormCancelButton.Size = new System.Drawing.Size(75, 23);
        this.FormCancelButton.TabIndex = 1;
        this.FormCancelButton.Text = StringResolver.GetString(-1844666305);
        this.FormCancelButton.UseVisualStyleBackColor = true;
        this.FormCancelButton.Click += new System.EventHandler(this.OnFormCancelButtonClick);
        // 
        // ActivateCheckBox
        // 
        this.ActivateCheckBox.AutoSize = true;
        this.ActivateCheckBox.Location = new System.Drawing.Point(12, 10);
        this.ActivateCheckBox.Name = StringResolver.GetString(-1844659910);
        this.ActivateCheckBox.Size = new System.Drawing.Size(86, 19);
        this.ActivateCheckBox.TabIndex = 38;
        this.ActivateCheckBox.Text = StringResolver.GetString(-1844659934);
        this.ActivateCheckBox.UseVisualStyleBackColor = true;
        this.ActivateCheckBox.CheckedChanged += new System.EventHandler(this.OnActivateCheckBoxCheckedChanged);
        // 
        // GroupBox
        // 
        this.GroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.GroupBox.Controls.Add(this.FmsPanel);
        this.GroupBox.Controls.Add(this.PocsagPanel);
        this.GroupBox.Controls.Add(this.HelpPanel);
        this.GroupBox.Controls.Add(this.ZveiDtmfPanel);
        this.GroupBox.Controls.Add(this.TypeSelectTabPages);
        this.GroupBox.Controls.Add(this.TypeLabel);
        this.GroupBox.Controls.Add(this.SourceLabel);
        this.GroupBox.Controls.Add(this.SourceComboBox);
        this.GroupBox.Enabled = false;
        this.GroupBox.Location = new System.Drawing.Point(3, 12);
        this.GroupBox.Name = StringResolver.GetString(-1844659761);
        this.GroupBox.Size = new System.Drawing.Size(886, 266);
        this.GroupBox.TabIndex = 47;
        this.GroupBox.TabStop = false;
        // 
        // FmsPanel
        // 
        this.FmsPanel.Controls.Add(this.FmsHelpPictureBox);
        this.FmsPanel.Controls.Add(this.FmsDirectionComboBox);
        this.FmsPanel.Controls.Add(this.FmsAddressLabel);
        this.FmsPanel.Controls.Add(this.FmsDirectionLabel);
        this.FmsPanel.Controls.Add(this.FmsAdressTextBox);
        this.FmsPanel.Controls.Add(this.FmsHintLabel);
        this.FmsPanel.Controls.Add(this.FmsAddressHintLabel);
        this.FmsPanel.Controls.Add(this.FmsMessageTextBox);
        this.FmsPanel.Controls.Add(this.FmsStatusLabel);
        this.FmsPanel.Controls.Add(this.FmsMessageLabel);
        this.FmsPanel.Controls.Add(this.FmsStatusComboBox);
        this.FmsPanel.Location = new System.Drawing.Point(6, 108);
        this.FmsPanel.Name = StringResolver.GetString(-1844659714);
        this.FmsPanel.Size = new System.Drawing.Size(365, 135);
        this.FmsPanel.TabIndex = 49;
        this.FmsPanel.TabStop = false;
        this.FmsPanel.Text = StringResolver.GetString(-1844659737);
        // 
        // FmsHelpPictureBox
        // 
        this.FmsHelpPictureBox.Location = new System.Drawing.Point(343, 90);
        this.FmsHelpPictureBox.Margin = new System.Windows.Forms.Padding(0);
        this.FmsHelpPictureBox.Name = StringResolver.GetString(-1844659811);
        this.FmsHelpPictureBox.Size = new System.Drawing.Size(16, 16);
        this.FmsHelpPictureBox.TabIndex = 24;
        this.FmsHelpPictureBox.Click += new System.EventHandler<System.EventArgs>(this.OnFmsHelpPictureBoxClick);
        // 
        // FmsDirectionComboBox
        // 
        this.FmsDirectionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.FmsDirectionComboBox.FormattingEnabled = true;
        this.FmsDirectionComboBox.Items.AddRange(new object[] {
            StringResolver.GetString(-1844659833),
            StringResolver.GetString(-1844659786)});
        this.FmsDirectionComboBox.Location = new System.Drawing.Point(84, 64);
        this.FmsDirectionComboBox.Name = StringResolver.GetString(-1844659803);
        this.FmsDirectionComboBox.Size = new System.Drawing.Size(100, 21);
        this.FmsDirectionComboBox.TabIndex = 23;
        // 
        // FmsAddressLabel
        // 
        this.FmsAddressLabel.AutoSize = true;
        this.FmsAddressLabel.Location = new System.Drawing.Point(30, 18);
        this.FmsAddressLabel.Name = StringResolver.GetString(-1844659093);
        this.FmsAddressLabel.Size = new System.Drawing.Size(54, 15);
        this.FmsAddressLabel.TabIndex = 12;
        this.FmsAddressLabel.Text = StringResolver.GetString(-1844660147);
        // 
        // FmsDirectionLabel
        // 
        this.FmsDirectionLabel.AutoSize = true;
        this.FmsDirectionLabel.Location = new System.Drawing.Point(25, 67);
        this.FmsDirectionLabel.Name = StringResolver.GetString(-1844660098);
        this.FmsDirectionLabel.Size = new System.Drawing.Size(59, 15);
        this.FmsDirectionLabel.TabIndex = 22;
        this.FmsDirectionLabel.Text = StringResolver.GetString(-1844660112);
        // 
        // FmsAdressTextBox
        // 
        this.FmsAdressTextBox.Location = new System.Drawing.Point(84, 15);
        this.FmsAdressTextBox.Name = StringResolver.GetString(-1844660128);
        this.FmsAdressTextBox.Size = new System.Drawing.Size(100, 20);
        this.FmsAdressTextBox.TabIndex = 13;
        // 
        // FmsHintLabel
        // 
        this.FmsHintLabel.AutoSize = true;
        this.FmsHintLabel.Location = new System.Drawing.Point(81, 112);
        this.FmsHintLabel.Name = StringResolver.GetString(-1844658746);
        this.FmsHintLabel.Size = new System.Drawing.Size(149, 15);
        this.FmsHintLabel.TabIndex = 21;
        this.FmsHintLabel.Text = StringResolver.GetString(-1844660206);
        // 
        // FmsAddressHintLabel
        // 
        this.FmsAddressHintLabel.AutoSize = true;
        this.FmsAddressHintLabel.Location = new System.Drawing.Point(190, 18);
        this.FmsAddressHintLabel.Name = StringResolver.GetString(-1844659105);
        this.FmsAddressHintLabel.Size = new System.Drawing.Size(98, 15);
        this.FmsAddressHintLabel.TabIndex = 14;
        this.FmsAddressHintLabel.Text = StringResolver.GetString(-1844660175);
        // 
        // FmsMessageTextBox
        // 
        this.FmsMessageTextBox.Location = new System.Drawing.Point(84, 89);
        this.FmsMessageTextBox.Name = StringResolver.GetString(-1844660005);
        this.FmsMessageTextBox.Size = new System.Drawing.Size(255, 20);
        this.FmsMessageTextBox.TabIndex = 20;
        this.messageMessagingToolTip.SetToolTip(this.FmsMessageTextBox, StringResolver.GetString(-1844660022));
        // 
        // FmsStatusLabel
        // 
        this.FmsStatusLabel.AutoSize = true;
        this.FmsStatusLabel.Location = new System.Drawing.Point(38, 42);
        this.FmsStatusLabel.Name = StringResolver.GetString(-1844658756);
        this.FmsStatusLabel.Size = new System.Drawing.Size(44, 15);
        this.FmsStatusLabel.TabIndex = 15;
        this.FmsStatusLabel.Text = StringResolver.GetString(-1844660038);
        // 
        // FmsMessageLabel
        // 
        this.FmsMessageLabel.AutoSize = true;
        this.FmsMessageLabel.Location = new System.Drawing.Point(22, 92);
        this.FmsMessageLabel.Name = StringResolver.GetString(-1844660052);
        this.FmsMessageLabel.Size = new System.Drawing.Size(62, 15);
        this.FmsMessageLabel.TabIndex = 19;
        this.FmsMessageLabel.Text = StringResolver.GetString(-1844659204);
        // 
        // FmsStatusComboBox
        // 
        this.FmsStatusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.FmsStatusComboBox.FormattingEnabled = true;
        this.FmsStatusComboBox.Items.AddRange(new object[] {
            StringResolver.GetString(-1844663851),
            StringResolver.GetString(-1844663843),
            StringResolver.GetString(-1844663987),
            StringResolver.GetString(-1844660386),
            StringResolver.GetString(-1844660394),
            StringResolver.GetString(-1844660402),
            StringResolver.GetString(-1844660410),
            StringResolver.GetString(-1844660354),
            StringResolver.GetString(-1844660362),
            StringResolver.GetString(-1844660370),
            StringResolver.GetString(-1844660378),
            StringResolver.GetString(-1844660450),
            StringResolver.GetString(-1844660458),
            StringResolver.GetString(-1844660466),
            StringResolver.GetString(-1844660474),
            StringResolver.GetString(-1844660418)});
        this.FmsStatusComboBox.Location = new System.Drawing.Point(84, 39);
        this.FmsStatusComboBox.Name = StringResolver.GetString(-1844660426);
        this.FmsStatusComboBox.Size = new System.Drawing.Size(100, 21);
        this.FmsStatusComboBox.TabIndex = 16;
        this.FmsStatusComboBox.SelectedIndexChanged += new System.EventHandler(this.OnFmsStatusComboBoxSelectedIndexChanged);
        // 
        // PocsagPanel
        // 
        this.PocsagPanel.Controls.Add(this.PocsagHelpPictureBox);
        this.PocsagPanel.Controls.Add(this.PocsagMessageTextBox);
        this.PocsagPanel.Controls.Add(this.PocsagAddressTextBox);
        this.PocsagPanel.Controls.Add(this.PocsagMessageLabel);
        this.PocsagPanel.Controls.Add(this.PocsagAddressLabel);
        this.PocsagPanel.Controls.Add(this.PocsagFunctionComboBox);
        this.PocsagPanel.Controls.Add(this.PocsagAddressHintLabel);
        this.PocsagPanel.Controls.Add(this.PocsagFunctionLabel);
        this.PocsagPanel.Location = new System.Drawing.Point(359, 125);
        this.PocsagPanel.Name = StringResolver.GetString(-1844660446);
        this.PocsagPanel.Size = new System.Drawing.Size(365, 135);
        this.PocsagPanel.TabIndex = 21;
        this.PocsagPanel.TabStop = false;
        this.PocsagPanel.Text = StringResolver.GetString(-1844660280);
        // 
        // PocsagHelpPictureBox
        // 
        this.PocsagHelpPictureBox.Location = new System.Drawing.Point(335, 99);
        this.PocsagHelpPictureBox.Margin = new System.Windows.Forms.Padding(0);
        this.PocsagHelpPictureBox.Name = StringResolver.GetString(-1844660229);
        this.PocsagHelpPictureBox.Size = new System.Drawing.Size(16, 16);
        this.PocsagHelpPictureBox.TabIndex = 25;
        this.PocsagHelpPictureBox.Click += new System.EventHandler<System.EventArgs>(this.OnPocsagHelpPictureBoxClick);
        // 
        // PocsagMessageTextBox
        // 
        this.PocsagMessageTextBox.Location = new System.Drawing.Point(84, 98);
        this.PocsagMessageTextBox.Name = StringResolver.GetString(-1844660254);
        this.PocsagMessageTextBox.Size = new System.Drawing.Size(248, 20);
        this.PocsagMessageTextBox.TabIndex = 29;
        this.messageMessagingToolTip.SetToolTip(this.PocsagMessageTextBox, StringResolver.GetString(-1844660022));
        // 
        // PocsagAddressTextBox
        // 
        this.PocsagAddressTextBox.Location = new System.Drawing.Point(84, 15);
        this.PocsagAddressTextBox.Name = StringResolver.GetString(-1844660338);
        this.PocsagAddressTextBox.Size = new System.Drawing.Size(100, 20);
        this.PocsagAddressTextBox.TabIndex = 22;
        // 
        // PocsagMessageLabel
        // 
        this.PocsagMessageLabel.AutoSize = true;
        this.PocsagMessageLabel.Location = new System.Drawing.Point(22, 102);
        this.PocsagMessageLabel.Name = StringResolver.GetString(-1844660291);
        this.PocsagMessageLabel.Size = new System.Drawing.Size(62, 15);
        this.PocsagMessageLabel.TabIndex = 28;
        this.PocsagMessageLabel.Text = StringResolver.GetString(-1844659204);
        // 
        // PocsagAddressLabel
        // 
        this.PocsagAddressLabel.AutoSize = true;
        this.PocsagAddressLabel.Location = new System.Drawing.Point(30, 18);
        this.PocsagAddressLabel.Name = StringResolver.GetString(-1844660304);
        this.PocsagAddressLabel.Size = new System.Drawing.Size(54, 15);
        this.PocsagAddressLabel.TabIndex = 21;
        this.PocsagAddressLabel.Text = StringResolver.GetString(-1844660147);
        // 
        // PocsagFunctionComboBox
        // 
        this.PocsagFunctionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.PocsagFunctionComboBox.FormattingEnabled = true;
        this.PocsagFunctionComboBox.Items.AddRange(new object[] {
            StringResolver.GetString(-1844659870),
            StringResolver.GetString(-1844659942),
            StringResolver.GetString(-1844659950),
            StringResolver.GetString(-1844659958)});
        this.PocsagFunctionComboBox.Location = new System.Drawing.Point(84, 41);
        this.PocsagFunctionComboBox.Name = StringResolver.GetString(-1844660318);
        this.PocsagFunctionComboBox.Size = new System.Drawing.Size(100, 21);
        this.PocsagFunctionComboBox.TabIndex = 25;
        // 
        // PocsagAddressHintLabel
        // 
        this.PocsagAddressHintLabel.AutoSize = true;
        this.PocsagAddressHintLabel.Location = new System.Drawing.Point(198, 18);
        this.PocsagAddressHintLabel.Name = StringResolver.GetString(-1844660664);
        this.PocsagAddressHintLabel.Size = new System.Drawing.Size(91, 15);
        this.PocsagAddressHintLabel.TabIndex = 23;
        this.PocsagAddressHintLabel.Text = StringResolver.GetString(-1844660614);
        // 
        // PocsagFunctionLabel
        // 
        this.PocsagFunctionLabel.AutoSize = true;
        this.PocsagFunctionLabel.Location = new System.Drawing.Point(27, 44);
        this.PocsagFunctionLabel.Name = StringResolver.GetString(-1844660635);
        this.PocsagFunctionLabel.Size = new System.Drawing.Size(57, 15);
        this.PocsagFunctionLabel.TabIndex = 24;
        this.PocsagFunctionLabel.Text = StringResolver.GetString(-1844660713);
        // 
        // HelpPanel
        // 
        this.HelpPanel.AutoSize = true;
        this.HelpPanel.Location = new System.Drawing.Point(6, 80);
        this.HelpPanel.Name = StringResolver.GetString(-1844660729);
        this.HelpPanel.Size = new System.Drawing.Size(31, 15);
        this.HelpPanel.TabIndex = 0;
        this.HelpPanel.Text = StringResolver.GetString(-1844660688);
        this.HelpPanel.Visible = false;
        // 
        // ZveiDtmfPanel
        // 
        this.ZveiDtmfPanel.Controls.Add(this.ZveiDtmfFunctionLabel);
        this.ZveiDtmfPanel.Controls.Add(this.ZveiDtmfFunctionComboBox);
        this.ZveiDtmfPanel.Controls.Add(this.ZveiDtmfAddressLabel);
        this.ZveiDtmfPanel.Controls.Add(this.ZveiDtmfAddressHintLabel);
        this.ZveiDtmfPanel.Controls.Add(this.ZveiDtmfAddressTextBox);
        this.ZveiDtmfPanel.Location = new System.Drawing.Point(365, 13);
        this.ZveiDtmfPanel.Name = StringResolver.GetString(-1844660699);
        this.ZveiDtmfPanel.Size = new System.Drawing.Size(365, 135);
        this.ZveiDtmfPanel.TabIndex = 12;
        this.ZveiDtmfPanel.TabStop = false;
        this.ZveiDtmfPanel.Visible = false;
        // 
        // ZveiDtmfFunctionLabel
        // 
        this.ZveiDtmfFunctionLabel.AutoSize = true;
        this.ZveiDtmfFunctionLabel.Location = new System.Drawing.Point(38, 43);
        this.ZveiDtmfFunctionLabel.Name = StringResolver.GetString(-1844660531);
        this.ZveiDtmfFunctionLabel.Size = new System.Drawing.Size(46, 15);
        this.ZveiDtmfFunctionLabel.TabIndex = 30;
        this.ZveiDtmfFunctionLabel.Text = StringResolver.GetString(-1844660544);
        // 
        // ZveiDtmfFunctionComboBox
        // 
        this.ZveiDtmfFunctionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.ZveiDtmfFunctionComboBox.FormattingEnabled = true;
        this.ZveiDtmfFunctionComboBox.Items.AddRange(new object[] {
            StringResolver.GetString(-1844658326),
            StringResolver.GetString(-1844660494),
            StringResolver.GetString(-1844660506),
            StringResolver.GetString(-1844660582),
            StringResolver.GetString(-1844660601),
            StringResolver.GetString(-1844660554)});
        this.ZveiDtmfFunctionComboBox.Location = new System.Drawing.Point(86, 40);
        this.ZveiDtmfFunctionComboBox.Name = StringResolver.GetString(-1844660571);
        this.ZveiDtmfFunctionComboBox.Size = new System.Drawing.Size(100, 21);
        this.ZveiDtmfFunctionComboBox.TabIndex = 30;
        // 
        // ZveiDtmfAddressLabel
        // 
        this.ZveiDtmfAddressLabel.AutoSize = true;
        this.ZveiDtmfAddressLabel.Location = new System.Drawing.Point(30, 18);
        this.ZveiDtmfAddressLabel.Name = StringResolver.GetString(-1844660911);
        this.ZveiDtmfAddressLabel.Size = new System.Drawing.Size(54, 15);
        this.ZveiDtmfAddressLabel.TabIndex = 9;
        this.ZveiDtmfAddressLabel.Text = StringResolver.GetString(-1844660147);
        // 
        // ZveiDtmfAddressHintLabel
        // 
        this.ZveiDtmfAddressHintLabel.AutoSize = true;
        this.ZveiDtmfAddressHintLabel.Location = new System.Drawing.Point(192, 18);
        this.ZveiDtmfAddressHintLabel.Name = StringResolver.GetString(-1844658977);
        this.ZveiDtmfAddressHintLabel.Size = new System.Drawing.Size(77, 15);
        this.ZveiDtmfAddressHintLabel.TabIndex = 10;
        this.ZveiDtmfAddressHintLabel.Text = StringResolver.GetString(-1844660924);
        // 
        // ZveiDtmfAddressTextBox
        // 
        this.ZveiDtmfAddressTextBox.Location = new System.Drawing.Point(86, 15);
        this.ZveiDtmfAddressTextBox.Name = StringResolver.GetString(-1844660879);
        this.ZveiDtmfAddressTextBox.Size = new System.Drawing.Size(100, 20);
        this.ZveiDtmfAddressTextBox.TabIndex = 8;
        // 
        // TypeSelectTabPages
        // 
        this.TypeSelectTabPages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.TypeSelectTabPages.FormattingEnabled = true;
        this.TypeSelectTabPages.Items.AddRange(new object[] {
            StringResolver.GetString(-1844659737),
            StringResolver.GetString(-1844660280),
            StringResolver.GetString(-1844660894)});
        this.TypeSelectTabPages.Location = new System.Drawing.Point(90, 53);
        this.TypeSelectTabPages.Name = StringResolver.GetString(-1844660969);
        this.TypeSelectTabPages.Size = new System.Drawing.Size(121, 21);
        this.TypeSelectTabPages.TabIndex = 20;
        this.TypeSelectTabPages.SelectedIndexChanged += new System.EventHandler(this.OnTypeSelectSelectedIndexChanged);
        // 
        // TypeLabel
        // 
        this.TypeLabel.AutoSize = true;
        this.TypeLabel.Location = new System.Drawing.Point(8, 56);
        this.TypeLabel.Name = StringResolver.GetString(-1844658402);
        this.TypeLabel.Size = new System.Drawing.Size(89, 15);
        this.TypeLabel.TabIndex = 19;
        this.TypeLabel.Text = StringResolver.GetString(-1844660929);
        // 
        // SourceLabel
        // 
        this.SourceLabel.AutoSize = true;
        this.SourceLabel.Location = new System.Drawing.Point(6, 29);
        this.SourceLabel.Name = StringResolver.GetString(-1844660949);
        this.SourceLabel.Size = new System.Drawing.Size(88, 15);
        this.SourceLabel.TabIndex = 18;
        this.SourceLabel.Text = StringResolver.GetString(-1844660771);
        // 
        // SourceComboBox
        // 
        this.SourceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.SourceComboBox.FormattingEnabled = true;
        this.SourceComboBox.Items.AddRange(new object[] {
            StringResolver.GetString(-1844660791)});
        this.SourceComboBox.Location = new System.Drawing.Point(90, 26);
        this.SourceComboBox.Name = StringResolver.GetString(-1844660745);
        this.SourceComboBox.Size = new System.Drawing.Size(121, 21);
        this.SourceComboBox.TabIndex = 17;
        // 
        // SizePanel
        // 
        this.SizePanel.AutoSize = true;
        this.SizePanel.Location = new System.Drawing.Point(430, 360);
        this.SizePanel.Name = StringResolver.GetString(-1844660761);
        this.SizePanel.Size = new System.Drawing.Size(55, 15);
        this.SizePanel.TabIndex = 48;
        this.SizePanel.Text = StringResolver.GetString(-1844660843);
        // 
        // TelegramEditDialog
        // 
        this.AcceptButton = this.FormOkButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.FormCancelButton;
        this.ClientSize = new System.Drawing.Size(893, 729);
        this.Controls.Add(this.SizePanel);
        this.Controls.Add(this.ActivateCheckBox);
        this.Controls.Add(this.GroupBox);
        this.Controls.Add(this.FormOkButton);
        this.Controls.Add(this.FormCancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringResolver.GetString(-1844660857);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringResolver.GetString(-1844660827);
        this.Load += new System.EventHandler(this.OnFormLoad);
        this.GroupBox.ResumeLayout(false);
        this.GroupBox.PerformLayout();
        this.FmsPanel.ResumeLayout(false);
        this.FmsPanel.PerformLayout();
        this.PocsagPanel.ResumeLayout(false);
        this.PocsagPanel.PerformLayout();
        this.ZveiDtmfPanel.ResumeLayout(false);
        this.ZveiDtmfPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button FormOkButton;
    private System.Windows.Forms.Button FormCancelButton;
    private System.Windows.Forms.CheckBox ActivateCheckBox;
    private System.Windows.Forms.GroupBox GroupBox;
    private System.Windows.Forms.Label SourceLabel;
    private System.Windows.Forms.ComboBox SourceComboBox;
    /// <summary>
    /// Despite its name, this is a combo box; indices 0, 1 and 2 select FMS, POCSAG and ZVEI/DTMF
    /// in every switch of this class.
    /// </summary>
    private System.Windows.Forms.ComboBox TypeSelectTabPages;
    private System.Windows.Forms.Label TypeLabel;
    private System.Windows.Forms.TextBox FmsMessageTextBox;
    private System.Windows.Forms.Label FmsMessageLabel;
    private System.Windows.Forms.ComboBox FmsStatusComboBox;
    private System.Windows.Forms.Label FmsStatusLabel;
    private System.Windows.Forms.Label FmsAddressHintLabel;
    private System.Windows.Forms.TextBox FmsAdressTextBox;
    private System.Windows.Forms.Label FmsAddressLabel;
    private System.Windows.Forms.Label ZveiDtmfAddressHintLabel;
    private System.Windows.Forms.Label ZveiDtmfAddressLabel;
    private System.Windows.Forms.TextBox ZveiDtmfAddressTextBox;
    private System.Windows.Forms.TextBox PocsagMessageTextBox;
    private System.Windows.Forms.Label PocsagMessageLabel;
    private System.Windows.Forms.ComboBox PocsagFunctionComboBox;
    private System.Windows.Forms.Label PocsagFunctionLabel;
    private System.Windows.Forms.Label PocsagAddressHintLabel;
    private System.Windows.Forms.TextBox PocsagAddressTextBox;
    private System.Windows.Forms.Label PocsagAddressLabel;
    /// <summary>
    /// Its location sets the dialog size in the constructor.
    /// </summary>
    private System.Windows.Forms.Label SizePanel;
    private System.Windows.Forms.Label FmsHintLabel;
    private System.Windows.Forms.ComboBox FmsDirectionComboBox;
    private System.Windows.Forms.Label FmsDirectionLabel;
    /// <summary>
    /// Hidden label whose location is the shared position of the three telegram panels.
    /// </summary>
    private System.Windows.Forms.Label HelpPanel;
    private System.Windows.Forms.GroupBox PocsagPanel;
    private System.Windows.Forms.GroupBox ZveiDtmfPanel;
    private System.Windows.Forms.GroupBox FmsPanel;
    private BosMon.Gui.HelpPictureBox FmsHelpPictureBox;
    private System.Windows.Forms.HelpProvider helpProvider;
    private BosMon.Gui.HelpPictureBox PocsagHelpPictureBox;
    private System.Windows.Forms.ToolTip messageMessagingToolTip;
    private System.Windows.Forms.Label ZveiDtmfFunctionLabel;
    private System.Windows.Forms.ComboBox ZveiDtmfFunctionComboBox;
}
