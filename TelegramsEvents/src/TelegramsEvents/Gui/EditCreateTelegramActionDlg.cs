/*
 * Edits a CreateTelegramSettings object that describes a telegram to create (FMS, Pocsag or
 * ZVEI/DTMF) and the output channel it goes to. The constructor shrinks the form and stacks the
 * three per-type panels at one shared spot. On Load, the channel combo is filled from the telegram
 * event processor's sources, every combo gets a default, and then the settings are copied into the
 * controls. OK copies the controls back into the same settings object the caller passed in,
 * validating the address on the way. Any exception is shown in an error box and the dialog stays
 * open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Gui;
using BosMon.Data.Processors;
using BosMon;
using BosMon.Exceptions;
using BosMon.Data.Telegrams;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

namespace TelegramsEvents.Gui
{
    internal partial class EditCreateTelegramActionDlg : Form
    {
        /// <summary>
        /// These indices must match the item order of telegramTypeCombo set in the designer ("FMS",
        /// "Pocsag", "ZVEI"), so reorder both together.
        /// </summary>
        private const int IDX_FMS = 0;
        private const int IDX_POCSAG = 1;
        private const int IDX_ZVEI = 2;

        /// <summary>
        /// Shared with the caller and changed in place by UpdateActionFromGui. Enabled and ChanId
        /// are written before SaveTelegram can throw, so a rejected OK still leaves those two
        /// values changed.
        /// </summary>
        private CreateTelegramSettings m_settings;
        private CreateTelegramActionProvider m_helper;
        public EditCreateTelegramActionDlg(CreateTelegramActionProvider helper, CreateTelegramSettings settings)
        {
            InitializeComponent();

            m_settings = settings;
            m_helper = helper;

            // The size is taken from formSizeLbl's designer location, (430, 360), not from
            // ClientSize (893x729). Moving that label in the designer resizes the dialog at
            // runtime.
            Size = new Size(formSizeLbl.Location.X,formSizeLbl.Location.Y);

            // Alle drei Panels haben dieselbe Größe
            // Umgelegt müssen die Panels zunächst "rausgenommen" werden und den selben Elternteil wie die Labelposition haben
            // Dann kann die Panelposition portebel durch die Labelposition ersetzt werden
            fmsTelegramPanel.Parent.Controls.Remove(fmsTelegramPanel);
            pocsagTelegramPanel.Parent.Controls.Remove(pocsagTelegramPanel);
            zveiTelegramPanel.Parent.Controls.Remove(zveiTelegramPanel);

            panelLocationLbl.Parent.Controls.Add(fmsTelegramPanel);
            panelLocationLbl.Parent.Controls.Add(pocsagTelegramPanel);
            panelLocationLbl.Parent.Controls.Add(zveiTelegramPanel);

            // All three panels now lie on top of each other at the label's location (6, 80). Only
            // one is visible at a time, because telegramTypeCombo_SelectedIndexChanged sets
            // Visible for each panel.
            fmsTelegramPanel.Location = panelLocationLbl.Location;
            pocsagTelegramPanel.Location = panelLocationLbl.Location;
            zveiTelegramPanel.Location = panelLocationLbl.Location;

            // Closing with the window button or cancelBtn_Click therefore reports Cancel. Only
            // okBtn_Click switches this to OK, and only after the save succeeds.
            DialogResult = DialogResult.Cancel;
        }


        #region Private Methods
        /// <summary>
        /// Must run after LoadChannelsCombo. The loop casts every item to MyComboBoxItem, and the
        /// designer's placeholder string item would fail that cast.
        /// </summary>
        private void UpdateGuiFromAction()
        {
            // Changing Checked raises actionEnabledCBox_CheckedChanged, which enables actionGBox
            // (it starts disabled in the designer). A false value raises nothing and leaves the
            // group disabled.
            actionEnabledCBox.Checked = m_settings.Enabled;

            for (var i = 0; i < chanCombo.Items.Count; i++)
            {
                var item = (MyComboBoxItem)chanCombo.Items[i];
                // If no channel matches the stored ChanId, the loop ends without a match and the
                // index 0 chosen in the Load handler stays selected.
                if (item.ChanId != m_settings.ChanId)
                    continue;

                chanCombo.SelectedIndex = i;
                break;
            }

            LoadTelegram();
        }

        private void UpdateActionFromGui()
        {
            m_settings.Enabled = actionEnabledCBox.Checked;

            // With no channel selected, the previously stored ChanId is kept.
            if (chanCombo.SelectedItem != null)
                m_settings.ChanId = ((MyComboBoxItem)chanCombo.SelectedItem).ChanId;

            SaveTelegram();
        }
        
        private void LoadChannelsCombo()
        {
            var eventProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");

            // Clearing removes the designer's placeholder item, so every remaining item is a
            // MyComboBoxItem.
            chanCombo.Items.Clear();

            foreach (var source in eventProcessor.Sources)
            {
                var item = new MyComboBoxItem(source.SourceDescription, source.Id);
                chanCombo.Items.Add(item);
            }
        }

        /// <summary>
        /// Replaces m_settings.Telegram with a new telegram built from the controls for the
        /// selected type. An invalid address throws BosMonFormatException, which okBtn_Click
        /// catches and shows.
        /// </summary>
        private void SaveTelegram()
        {
            switch (telegramTypeCombo.SelectedIndex)
            {
                case IDX_FMS:
                    if (!FmsTelegram.IsAddressValid(fmsTBox.Text))
                        throw new BosMonFormatException("Adresse ungültig");

                    // The status byte is the combo index, so item "A" at index 10 gives status 10.
                    // Direction index 0 ("FZG -> LST") becomes 0, and any other index becomes 2.
                    FmsTelegram fmsTelegram = new FmsTelegram(0, fmsTBox.Text, (byte)fmsStatusCBox.SelectedIndex,
                        fmsDirectionCombo.SelectedIndex == 0 ? (byte)0 : (byte)2, 0, 0, fmsMsgTBox.Text);
                    m_settings.Telegram = fmsTelegram;

                    break;

                case IDX_POCSAG:
                    if (!PocsagTelegram.IsAddressValid(pocsagTBox.Text))
                        throw new BosMonFormatException("Adresse ungültig");

                    // The function is passed as the combo's text, one of "a" to "d".
                    PocsagTelegram pocsagTelegram = new PocsagTelegram(0, pocsagTBox.Text, pocsagMsgTBox.Text, pocsagFunctionCombo.Text, 0, 0, null);
                    m_settings.Telegram = pocsagTelegram;

                    break;

                case IDX_ZVEI:

                    // The combo index is compared with the DTMF enum values, so the combo's item
                    // order must match the enum. For example, "Probe" at index 2 gives "b", and
                    // "Keine" gives null.
                    string dtmfTone = null;
                    switch (zveiDtmfCombo.SelectedIndex)
                    {
                        case (int)CreateTelegramSettings.DTMF.Keine:
                            dtmfTone = null;
                            break;
                        case (int)CreateTelegramSettings.DTMF.Feuer:
                            dtmfTone = "a";
                            break;
                        case (int)CreateTelegramSettings.DTMF.Probe:
                            dtmfTone = "b";
                            break;
                        case (int)CreateTelegramSettings.DTMF.Zivilwarnung:
                            dtmfTone = "c";
                            break;
                        case (int)CreateTelegramSettings.DTMF.Zivilalarm:
                            dtmfTone = "d";
                            break;
                        case (int)CreateTelegramSettings.DTMF.Entwarnung:
                            dtmfTone = "e";
                            break;
                    }

                    if (!ZveiDtmfTelegram.IsAddressValid(zveiTBox.Text, dtmfTone))
                        throw new BosMonFormatException("Adresse ungültig");

                    // The fourth argument is 0 when there is no tone and 2 when a tone is set.
                    ZveiDtmfTelegram zveiDtmfTelegram = new ZveiDtmfTelegram(0, zveiTBox.Text, dtmfTone,
                        (uint)(string.IsNullOrEmpty(dtmfTone) ? 0 : 2), 0, null);
                    m_settings.Telegram = zveiDtmfTelegram;

                    break;
            }
        }

        /// <summary>
        /// With no telegram, the Load defaults stay (FMS, status 0, first direction and function).
        /// Setting telegramTypeCombo.SelectedIndex also switches the visible panel through its
        /// event handler.
        /// </summary>
        private void LoadTelegram()
        {
            if (m_settings.Telegram != null)
            {
                switch (m_settings.Telegram.Type)
                {
                    case Telegram.TelegramType.FMS:
                        telegramTypeCombo.SelectedIndex = IDX_FMS;

                        FmsTelegram fmsTelegram = m_settings.Telegram as FmsTelegram;
                        fmsTBox.Text = fmsTelegram.Address;
                        // The stored status becomes the combo index directly. Values outside 0-15
                        // make SelectedIndex throw, and the Load handler catches and shows that.
                        // This also raises statusCBox_SelectedIndexChanged.
                        fmsStatusCBox.SelectedIndex = fmsTelegram.Status;
                        fmsMsgTBox.Text = fmsTelegram.Message;

                        if (fmsTelegram.GetDirection() == FmsTelegram.Direction.Input)
                            fmsDirectionCombo.SelectedIndex = 0;
                        else
                            fmsDirectionCombo.SelectedIndex = 1;
                        break;

                    case Telegram.TelegramType.POCSAG:
                        telegramTypeCombo.SelectedIndex = IDX_POCSAG;

                        PocsagTelegram pocsagTelegram = m_settings.Telegram as PocsagTelegram;
                        pocsagTBox.Text = pocsagTelegram.Address;

                        // "a", null and any unknown function all map to index 0.
                        switch (pocsagTelegram.Func)
                        {
                            case "b":
                                pocsagFunctionCombo.SelectedIndex = 1;
                                break;
                            case "c":
                                pocsagFunctionCombo.SelectedIndex = 2;
                                break;
                            case "d":
                                pocsagFunctionCombo.SelectedIndex = 3;
                                break;
                            default:
                                pocsagFunctionCombo.SelectedIndex = 0;
                                break;
                        }

                        pocsagMsgTBox.Text = pocsagTelegram.Message;
                        break;

                    case Telegram.TelegramType.ZVEI_DTMF:
                        telegramTypeCombo.SelectedIndex = IDX_ZVEI;
                        ZveiDtmfTelegram zveiDtmfTelegram = m_settings.Telegram as ZveiDtmfTelegram;
                        zveiTBox.Text = zveiDtmfTelegram.Address;

                        // This reverses the tone mapping in SaveTelegram. A null or unknown tone
                        // selects "Keine".
                        switch (zveiDtmfTelegram.DtmfTone)
                        {
                            case "a":
                                zveiDtmfCombo.SelectedIndex = (int)CreateTelegramSettings.DTMF.Feuer;
                                break;
                            case "b":
                                zveiDtmfCombo.SelectedIndex = (int)CreateTelegramSettings.DTMF.Probe;
                                break;
                            case "c":
                                zveiDtmfCombo.SelectedIndex = (int)CreateTelegramSettings.DTMF.Zivilwarnung;
                                break;
                            case "d":
                                zveiDtmfCombo.SelectedIndex = (int)CreateTelegramSettings.DTMF.Zivilalarm;
                                break;
                            case "e":
                                zveiDtmfCombo.SelectedIndex = (int)CreateTelegramSettings.DTMF.Entwarnung;
                                break;
                            default:
                                zveiDtmfCombo.SelectedIndex = (int)CreateTelegramSettings.DTMF.Keine;
                                break;
                        }
                        break;
                }
            }
        }
        #endregion

        #region Event Handlers
        private void cancelBtn_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// If validation throws, DialogResult stays Cancel and the dialog remains open, so the user
        /// can correct the input.
        /// </summary>
        private void okBtn_Click(object sender, System.EventArgs e)
        {
            try
            {
                UpdateActionFromGui();
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }

        private void actionEnabledCBox_CheckedChanged(object sender, System.EventArgs e)
        {
            actionGBox.Enabled = actionEnabledCBox.Checked;
        }

        private void statusCBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Index 10 is item "A", the only status for which the message box is editable, as
                // the label "(Nur möglich bei Status A)" says. SaveTelegram still reads
                // fmsMsgTBox.Text whatever the status.
                if (fmsStatusCBox.SelectedIndex == 10)
                {
                    fmsMsgTBox.Enabled = true;
                }
                else
                {
                    fmsMsgTBox.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }


        /// <summary>
        /// Order matters. Channels are loaded before UpdateGuiFromAction casts their items, and the
        /// defaults are set first, so settings without a telegram or with an unknown channel still
        /// leave every combo with a selection. Setting fmsStatusCBox to 0 also disables the message
        /// box through its handler.
        /// </summary>
        private void EditCreateTelegramActionDlg_Load(object sender, EventArgs e)
        {
            try
            {
                LoadChannelsCombo();

                telegramTypeCombo.SelectedIndex = IDX_FMS;
                fmsStatusCBox.SelectedIndex = 0;
                fmsDirectionCombo.SelectedIndex = 0;
                pocsagFunctionCombo.SelectedIndex = 0;

                if (chanCombo.Items.Count > 0)
                    chanCombo.SelectedIndex = 0;

                UpdateGuiFromAction();
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }

        private void telegramTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                fmsTelegramPanel.Visible = false;
                pocsagTelegramPanel.Visible = false;
                zveiTelegramPanel.Visible = false;

                // An index outside the three constants leaves all panels hidden.
                switch (telegramTypeCombo.SelectedIndex)
                {
                    case IDX_FMS:
                        fmsTelegramPanel.Visible = true;
                        break;
                    case IDX_POCSAG:
                        pocsagTelegramPanel.Visible = true;
                        break;
                    case IDX_ZVEI:
                        zveiTelegramPanel.Visible = true;
                        break;
                    default: break;
                }
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }

        private void fmsTextHelpPBox_Click(object sender, EventArgs e)
        {
            try
            {
                // Shows the tool tip text already attached to the text box beside it for 15000 ms,
                // so clicking the help icon shows it without hovering.
                toolTip1.Show(toolTip1.GetToolTip(fmsMsgTBox), fmsMsgTBox, 15000);
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }

        }

        private void pocsagTextHelpPBox_Click(object sender, EventArgs e)
        {
            try
            {
                toolTip1.Show(toolTip1.GetToolTip(pocsagMsgTBox), pocsagMsgTBox, 15000);
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex);
            }
        }
        #endregion 

        /// <summary>
        /// Pairs a channel's display text with its id. ToString returns the text, which the
        /// ComboBox uses for display.
        /// </summary>
        private class MyComboBoxItem
        {
            public readonly string Text;
            public readonly int ChanId;

            public MyComboBoxItem(string text, int chanId)
            {
                Text = text;
                ChanId = chanId;
            }

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
