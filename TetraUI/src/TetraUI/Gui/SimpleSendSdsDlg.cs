/*
 * A dialog that sends a TETRA SDS text or a status to one or more recipients through a port the
 * user picks. On load it restores the last text and message type from static fields, fills the
 * port, template and recipient lists, and resizes itself to fit the recipients. Every change to
 * the text, port, type, template or recipient checks ends in CheckPrerequisites, which decides
 * whether Send is enabled. Type and port changes also go through FillCombobox, which recomputes
 * the length limit. Sending awaits plugin helpers, closes the dialog on success and otherwise
 * re-enables the controls. The static fields carry the port, type index and text over to the next
 * dialog opened in the same process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AddTelegramDescriptions;
using BosMon;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Gui;
using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;



#nullable disable

namespace TetraUI.Gui
{
    public class SimpleSendSdsDlg : Form
    {
        /// <summary>
        /// The currently selected port
        /// </summary>
        static ITetraPort _port;

        /// <summary>
        /// The list of recipients
        /// </summary>
        string[] _recipients;

        /// <summary>
        /// The currently set maximum message length
        /// </summary>
        int _maxMessageLength;

        /// <summary>
        /// Static, so the last chosen type index and typed text survive into the next dialog
        /// instance; the initial 0 selects the first message type.
        /// </summary>
        static int? _messageType = 0;
        static string _text = string.Empty;
        /// <summary>
        /// True while a send is awaited; CheckPrerequisites keeps Send disabled while it is set, so
        /// a second click cannot start another send.
        /// </summary>
        bool _sending;

        private IContainer components;
        private TextBox _textBox;
        private ComboBox _messageTypeCombo;
        private Label _messageTypeLabel;
        private Button _sendButton;
        private Label _messageCountLabel;
        private Panel _panel;
        private Label _textLabel;
        private Label _recipientsLabel;
        private Button _cancelButton;
        private ComboBox _sendPortCombo;
        private Label _portLabel;
        private ComboBox _sdsTemplatesCombo;
        private Label _templateLabel;
        private ListView _recipientsListView;
        private ColumnHeader _recipientColumn;


        /// <summary>
        /// Creates a SendSdsDlg
        /// </summary>
        /// <param name="recipients">list of recipients, this may not be null</param>
        public SimpleSendSdsDlg(string[] recipients)
        {
            // A null array is rejected here, before any controls are created.
            _recipients = recipients ?? throw new BosMonArgumentNullException(nameof(recipients));
            InitializeComponent();

            // Removes the designer's placeholder "Recipient" item so that FillRecipientList starts
            // from an empty list and the item counts used elsewhere are correct.
            _recipientsListView.Items.Clear();
        }


        /// <summary>
        /// Fills the recipients ListView and shows it if there is more than one item in it
        /// </summary>
        private void FillRecipientList()
        {
            FillRecipientList(_recipients, _recipientsListView);
        }


        /// <summary>
        /// Fills the SDS templates combobox
        /// </summary>
        private void FillSdsTemplateList()
        {
            var sdsTemplates = TetraInputPlugin.SdsTemplates;

            FillSdsTemplateList(sdsTemplates, _sdsTemplatesCombo);
        }


        /// <summary>
        /// Fills the port list and selects the last selected port
        /// </summary>
        private void FillPortList()
        {
            // Until a port has been chosen in this process, the plugin's SDS default port is
            // preselected; after that, the port last used is preselected.
            if (_port == null)
            {
                FillPortList(TetraInputPlugin.Ports, TetraInputPlugin.SdsDefaultPort, _sendPortCombo);
            }
            else
            {
                FillPortList(TetraInputPlugin.Ports, _port, _sendPortCombo);
            }
        }


        /// <summary>
        /// Fills a recipient ListView
        /// </summary>
        /// <param name="recipients">the recipients to add</param>
        /// <param name="target">the ListView to add the items to</param>
        private static void FillRecipientList(string[] recipients, ListView target)
        {
            // Only the first recipient starts checked: check turns false after the first pass, so
            // with three recipients only the first is checked.
            var check = true;
            foreach (var recipient in recipients)
            {
                var tsi = AddTelegramDescriptionsPlugin.GetTetraIssiDescription(TsiUtils.GetSsi(recipient));
                if (tsi == null)
                {
                    // Display text is padded to 8 digits, e.g. "1234" becomes "00001234", while
                    // Tag keeps the unpadded string that GetRecipients returns.
                    target.Items.Add(new ListViewItem(recipient.PadLeft(8, '0')) { Tag = recipient, Checked = check });
                }
                else
                {
                    // Uses the description's Opta text when it is set, otherwise the description's
                    // ToString, followed by the padded number.
                    var text = string.IsNullOrEmpty(tsi.Opta) ? tsi.ToString() + " " + recipient.PadLeft(8, '0') : tsi.Opta + " " + recipient.PadLeft(8, '0');
                    // Replaces each run of control characters, such as line breaks, with one space
                    // so the item shows on a single line.
                    text = Regex.Replace(text, @"[\x00-\x1F]+", " ");
                    target.Items.Add(new ListViewItem(text) { Tag = recipient, Checked = check });
                }

                check = false;
            }

            // With zero or one item the list is disabled and has no checkboxes; GetRecipients and
            // CheckPrerequisites then treat a single item as the recipient whatever its check
            // state.
            if (target.Items.Count <= 1)
            {
                target.Enabled = false;
                target.CheckBoxes = false;
            }
            else
            {
                target.CheckBoxes = true;
            }

            // A width of -1 sizes the column to its longest item.
            target.Columns[0].Width = -1;
        }


        /// <summary>
        /// Fills the SDS templates combobox
        /// </summary>
        /// <param name="sdsTemplates">List of templates</param>
        /// <param name="target">TargetComboBox</param>
        private static void FillSdsTemplateList(IEnumerable<SdsTemplate> sdsTemplates, ComboBox target)
        {
            // A null template list leaves the combo empty.
            if (sdsTemplates == null)
            {
                return;
            }

            foreach (var template in sdsTemplates)
            {
                var item = new ComboBoxItem(template.ShortDescription) { Tag = template };
                target.Items.Add(item);
            }
        }


        /// <summary>
        /// Fills the port combobox
        /// </summary>
        /// <param name="ports">a list of ports from which to pick the ports to put into the combobox</param>
        /// <param name="preferredPort">the port to preferably select after filling, this may be null</param>
        /// <param name="target">TargetCombobox</param>
        private static void FillPortList(IEnumerable<ITetraPort> ports, ITetraPort preferredPort, ComboBox target)
        {
            var selectedIndex = -1;

            foreach (var port in ports)
            {
                // Each port must also implement ITelegramSource, or this cast throws.
                var item = new ComboBoxItem(((ITelegramSource)port).SourceDescription) { Tag = port };

                // Interface-typed operands are compared by reference, so only the identical port
                // object is preselected.
                if (port == preferredPort)
                {
                    selectedIndex = target.Items.Add(item);
                }
                else target.Items.Add(item);
            }

            // If the preferred port is not in the list, the first port is selected; with no ports
            // nothing is selected and Send stays disabled. Setting SelectedIndex raises
            // PortChanged, which stores the port in _port.
            if (selectedIndex >= 0)
            {
                target.SelectedIndex = selectedIndex;
            }
            else if (target.Items.Count > 0)
            {
                target.SelectedIndex = 0;
            }
        }


        #region event handlers

        /// <summary>
        /// Sending the SDS message and display the status
        /// </summary>
        /// <param name="sender">caller</param>
        /// <param name="e">ignored</param>
        private async void SendButtonClick(object sender, EventArgs e)
        {
            // GetRecipients is an iterator, so the list items are read only when the send helper
            // enumerates the sequence.
            var recipients = GetRecipients();
            _sending = true;
            _sendButton.Enabled = false;

            try
            {
                bool result;
                // Index 4 is the "Status" entry; the text is parsed as a status code instead of
                // being sent as a message.
                if (_messageTypeCombo.SelectedIndex == 4)
                {
                    result = await TetraUIPlugin.SendStatusWithDialogAsync(_port.Sds, recipients,
                        TetraUIPlugin.ParseStatusCode(_textBox.Text));
                }
                else result = await TetraUIPlugin.SendMessageWithWaitDialogAsync(_port.Sds,
                    recipients, SdsComboBoxHelper.GetMessageType(_messageTypeCombo), _textBox.Text);

                // The dialog closes only on success; on failure it stays open so the user can
                // retry.
                if (result)
                {
                    Close();
                }
            }
            finally
            {
                _sending = false;

                // Close may already have disposed the form, in which case its controls are left
                // untouched.
                if (!IsDisposed)
                {
                    CheckPrerequisites();
                }
            }
        }

        IEnumerable<string> GetRecipients()
        {
            // A single item is returned whatever its check state, since it has no checkbox; with
            // zero or several items only checked items are yielded, so an empty list yields
            // nothing.
            switch (_recipientsListView.Items.Count)
            {
                case 1:
                    yield return (string)_recipientsListView.Items[0].Tag;
                    break;

                default:
                    foreach (ListViewItem item in _recipientsListView.CheckedItems)
                    {
                        yield return (string)item.Tag;
                    }
                    break;
            }
        }


        /// <summary>
        /// Restores the last state and fills the lists when the dialog is loaded
        /// </summary>
        /// <param name="sender">This parameter is ignored</param>
        /// <param name="e">This parameter is ignored</param>
        private void FormLoad(object sender, EventArgs e)
        {
            // Assigning the text raises TextBoxChanged, which updates the count label and the Send
            // button.
            _textBox.Text = _text;
            // The port list is filled first so that PortChanged sets _port before the type
            // selection below computes the maximum length.
            FillPortList();
            FillSdsTemplateList();
            FillRecipientList();

            if (_messageType.HasValue)
            {
                // Raises MessageTypeChanged, which recomputes _maxMessageLength for the restored
                // type.
                _messageTypeCombo.SelectedIndex = _messageType.Value;
            }

            // The form grows by 20 pixels for two recipients and by 40 for three or more; the list
            // is anchored top and bottom, so it stretches with the form.
            if (_recipientsListView.Items.Count == 2)
            {
                Size = new Size(Size.Width, Size.Height + 20);
            }
            else if (_recipientsListView.Items.Count > 2)
            {
                Size = new Size(Size.Width, Size.Height + 40);
            }

            CheckPrerequisites();
        }


        private void TextBoxChanged(object sender, EventArgs e)
        {
            // Saved statically so that the next dialog reopens with this text.
            _text = _textBox.Text;

            SetStatus();
            CheckPrerequisites();
        }

        /// <summary>
        /// Checks for the prerequisites and if something isn't present, disable the sendbutton
        /// </summary>
        private void CheckPrerequisites()
        {
            // Send is enabled only when no send is running, the text fits the limit and is not
            // empty, a port is selected, and there is either a single recipient or at least one
            // checked one.
            if (!_sending &&
                !IsTooLong() &&
                (_textBox.Text.Length > 0) &&
                (_sendPortCombo.SelectedItem != null) &&
                (_recipientsListView.Items.Count == 1 || _recipientsListView.CheckedItems.Count > 0))
            {
                _sendButton.Enabled = true;
                return;
            }

            _sendButton.Enabled = false;
        }


        /// <summary>
        /// Checks whether the text is too long for the selected message type
        /// </summary>
        private bool IsTooLong()
        {
            // Passes the current text length and _maxMessageLength to SdsComboBoxHelper together
            // with the selected type.
            return SdsComboBoxHelper.IsSelectionInRange(_messageTypeCombo, _textBox.Text.Length, _maxMessageLength);
        }


        /// <summary>
        /// Closes the dialog
        /// </summary>
        /// <param name="sender">parameter is ignored</param>
        /// <param name="e">parameter is ignored</param>
        void CancelButtonClick(object sender, EventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Handles the event occurring when the selected index of the port combobox changes
        /// </summary>
        /// <param name="sender">This parameter is ignored</param>
        /// <param name="e">This parameter is ignored</param>
        void PortChanged(object sender, EventArgs e)
        {
            // Stored statically, so the next dialog preselects this port.
            _port = (ITetraPort)((ComboBoxItem)_sendPortCombo.SelectedItem).Tag;

            FillCombobox();

            CheckPrerequisites();
        }

        private void FillCombobox()
        {
            // The count label is hidden for Status, and the limit is left unchanged for it.
            _messageCountLabel.Visible = _messageTypeCombo.SelectedIndex != 4;

            if (_port == null || _messageTypeCombo.SelectedIndex == 4)
            {
                return;
            }
            // With a type selected, the limit is the port's maximum for that type; with none
            // selected, it is the port's general maximum.
            _maxMessageLength = (_messageTypeCombo.SelectedIndex >= 0 ?
                    _port.Sds.GetMaxSdsLength(SdsComboBoxHelper.GetMessageType(_messageTypeCombo)) : _port.Sds.GetMaxSdsLength());
            SetStatus();
        }


        /// <summary>
        /// Handles the event occurring when the index of the sds messagetype combobox changes
        /// </summary>
        /// <param name="sender">This parameter is ignored</param>
        /// <param name="e">This parameter is ignored</param>
        void MessageTypeChanged(object sender, EventArgs e)
        {
            FillCombobox();

            // The index is saved after FillCombobox, so the next dialog restores this type.
            _messageType = _messageTypeCombo.SelectedIndex;

            CheckPrerequisites();
        }

        /// <summary>
        /// Checks the maximum message length and sets a red forecolor when too long for the selected message type
        /// </summary>
        private void SetStatus()
        {
            // For example, 12 characters against a limit of 140 passes 12 and 140 to the format;
            // Color.Empty restores the label's default colour when the text fits.
            _messageCountLabel.Text = string.Format(Strings.MessageMaximumSize, _textBox.Text.Length, _maxMessageLength);
            _messageCountLabel.ForeColor = IsTooLong() ? Color.Red : Color.Empty;
        }
        #endregion event handlers

        private void RecipientChecked(object sender, ItemCheckedEventArgs e)
        {
            CheckPrerequisites();
        }

        private void TemplateChanged(object sender, EventArgs e)
        {
            // Setting the type first raises MessageTypeChanged when the index changes; setting the
            // text then raises TextBoxChanged, which revalidates against the new limit.
            var template = (SdsTemplate)((ComboBoxItem)_sdsTemplatesCombo.SelectedItem).Tag;
            SdsComboBoxHelper.SetMessageType(_messageTypeCombo, template.MessageType);
            _textBox.Text = template.Text;
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container owns the components, so it is disposed only when disposing is
            // true.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout, wires every event handler, and starts with Send disabled until the
        /// first CheckPrerequisites call.
        /// </summary>
        private void InitializeComponent()
        {
            var listViewItem = new ListViewItem("Recipient");
            _textBox = new TextBox();
            _messageTypeCombo = new ComboBox();
            _messageTypeLabel = new Label();
            _sendButton = new Button();
            _messageCountLabel = new Label();
            _panel = new Panel();
            _sdsTemplatesCombo = new ComboBox();
            _templateLabel = new Label();
            _sendPortCombo = new ComboBox();
            _portLabel = new Label();
            _recipientsLabel = new Label();
            _textLabel = new Label();
            _cancelButton = new Button();
            _recipientsListView = new ListView();
            _recipientColumn = new ColumnHeader();
            _panel.SuspendLayout();
            SuspendLayout();
            // 
            // _textBox
            // 
            _textBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _textBox.Location = new Point(84, 68);
            _textBox.Multiline = true;
            _textBox.Name = nameof(_textBox);
            _textBox.Size = new Size(471, 85);
            _textBox.TabIndex = 0;
            _textBox.TextChanged += TextBoxChanged;
            // 
            // _messageTypeCombo
            // 
            _messageTypeCombo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _messageTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            _messageTypeCombo.FormattingEnabled = true;
            _messageTypeCombo.Items.AddRange(new object[] { "Message type 1", "Message type 2", "Message type 3", "Message type 4", "Status" });
            _messageTypeCombo.Location = new Point(84, 163);
            _messageTypeCombo.Name = nameof(_messageTypeCombo);
            _messageTypeCombo.Size = new Size(205, 21);
            _messageTypeCombo.TabIndex = 11;
            _messageTypeCombo.SelectedIndexChanged += MessageTypeChanged;
            // 
            // _messageTypeLabel
            // 
            _messageTypeLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _messageTypeLabel.AutoSize = true;
            _messageTypeLabel.Location = new Point(3, 166);
            _messageTypeLabel.Name = nameof(_messageTypeLabel);
            _messageTypeLabel.Size = new Size(29, 15);
            _messageTypeLabel.TabIndex = 12;
            _messageTypeLabel.Text = "Type:";
            // 
            // _sendButton
            // 
            _sendButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _sendButton.Enabled = false;
            _sendButton.Location = new Point(378, 210);
            _sendButton.Name = nameof(_sendButton);
            _sendButton.Size = new Size(90, 23);
            _sendButton.TabIndex = 13;
            _sendButton.Text = "Send";
            _sendButton.UseVisualStyleBackColor = true;
            _sendButton.Click += SendButtonClick;
            // 
            // _messageCountLabel
            // 
            _messageCountLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _messageCountLabel.Location = new Point(482, 163);
            _messageCountLabel.Name = nameof(_messageCountLabel);
            _messageCountLabel.Size = new Size(73, 23);
            _messageCountLabel.TabIndex = 14;
            _messageCountLabel.Text = "0/0";
            _messageCountLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // _panel
            // 
            _panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _panel.BackColor = SystemColors.Window;
            _panel.BorderStyle = BorderStyle.FixedSingle;
            _panel.Controls.Add(_recipientsListView);
            _panel.Controls.Add(_sdsTemplatesCombo);
            _panel.Controls.Add(_templateLabel);
            _panel.Controls.Add(_sendPortCombo);
            _panel.Controls.Add(_portLabel);
            _panel.Controls.Add(_recipientsLabel);
            _panel.Controls.Add(_textLabel);
            _panel.Controls.Add(_messageTypeLabel);
            _panel.Controls.Add(_messageTypeCombo);
            _panel.Controls.Add(_messageCountLabel);
            _panel.Controls.Add(_textBox);
            _panel.Location = new Point(3, 3);
            _panel.Name = nameof(_panel);
            _panel.Size = new Size(560, 201);
            _panel.TabIndex = 15;
            // 
            // _sdsTemplatesCombo
            // 
            _sdsTemplatesCombo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _sdsTemplatesCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            _sdsTemplatesCombo.FormattingEnabled = true;
            _sdsTemplatesCombo.Location = new Point(84, 38);
            _sdsTemplatesCombo.Name = nameof(_sdsTemplatesCombo);
            _sdsTemplatesCombo.Size = new Size(252, 21);
            _sdsTemplatesCombo.TabIndex = 20;
            _sdsTemplatesCombo.SelectedIndexChanged += TemplateChanged;
            // 
            // _templateLabel
            // 
            _templateLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _templateLabel.AutoSize = true;
            _templateLabel.Location = new Point(3, 41);
            _templateLabel.Name = nameof(_templateLabel);
            _templateLabel.Size = new Size(75, 15);
            _templateLabel.TabIndex = 19;
            _templateLabel.Text = "Template:";
            // 
            // _sendPortCombo
            // 
            _sendPortCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            _sendPortCombo.FormattingEnabled = true;
            _sendPortCombo.Location = new Point(418, 6);
            _sendPortCombo.Name = nameof(_sendPortCombo);
            _sendPortCombo.Size = new Size(137, 21);
            _sendPortCombo.TabIndex = 18;
            _sendPortCombo.SelectedIndexChanged += PortChanged;
            // 
            // _portLabel
            // 
            _portLabel.AutoSize = true;
            _portLabel.Location = new Point(381, 9);
            _portLabel.Name = nameof(_portLabel);
            _portLabel.Size = new Size(31, 15);
            _portLabel.TabIndex = 17;
            _portLabel.Text = "Port:";
            // 
            // _recipientsLabel
            // 
            _recipientsLabel.AutoSize = true;
            _recipientsLabel.Location = new Point(3, 9);
            _recipientsLabel.Name = nameof(_recipientsLabel);
            _recipientsLabel.Size = new Size(24, 15);
            _recipientsLabel.TabIndex = 15;
            _recipientsLabel.Text = "To:";
            // 
            // _textLabel
            // 
            _textLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _textLabel.AutoSize = true;
            _textLabel.Location = new Point(3, 71);
            _textLabel.Name = nameof(_textLabel);
            _textLabel.Size = new Size(62, 15);
            _textLabel.TabIndex = 0;
            _textLabel.Text = "Message:";
            // 
            // _cancelButton
            // 
            _cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Location = new Point(474, 210);
            _cancelButton.Name = nameof(_cancelButton);
            _cancelButton.Size = new Size(89, 23);
            _cancelButton.TabIndex = 16;
            _cancelButton.Text = "Cancel";
            _cancelButton.UseVisualStyleBackColor = true;
            _cancelButton.Click += CancelButtonClick;
            // 
            // _recipientsListView
            // 
            _recipientsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _recipientsListView.BorderStyle = BorderStyle.FixedSingle;
            _recipientsListView.Columns.AddRange(new ColumnHeader[] { _recipientColumn });
            _recipientsListView.HeaderStyle = ColumnHeaderStyle.None;
            _recipientsListView.HideSelection = false;
            _recipientsListView.Items.AddRange(new ListViewItem[] { listViewItem });
            _recipientsListView.Location = new Point(84, 6);
            _recipientsListView.Name = nameof(_recipientsListView);
            _recipientsListView.Size = new Size(252, 21);
            _recipientsListView.TabIndex = 22;
            _recipientsListView.UseCompatibleStateImageBehavior = false;
            _recipientsListView.View = View.Details;
            _recipientsListView.ItemChecked += RecipientChecked;
            // 
            // _recipientColumn
            // 
            _recipientColumn.Text = "Recipient";
            // 
            // SimpleSendSdsDlg
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            ClientSize = new Size(566, 237);
            Controls.Add(_cancelButton);
            Controls.Add(_panel);
            Controls.Add(_sendButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = nameof(SimpleSendSdsDlg);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Send SDS";
            Load += FormLoad;
            _panel.ResumeLayout(false);
            _panel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
