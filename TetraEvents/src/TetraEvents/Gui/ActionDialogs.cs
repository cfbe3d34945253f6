using System;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data.Processors;
using BosMon.Gui;
using TetraEvents.Prefs;
using TetraInput.Models;

namespace TetraEvents.Gui
{
    /// <summary>
    /// Edits a send-SDS action (written from its caller TetraSdsActionProvider): enabled, the radio (a TETRA source),
    /// the recipients (typed, separated by commas, or picked in AddSdsRecipientsDlg), the message type and the text
    /// (alarm variables such as %meldung% are filled in when it is sent).
    /// </summary>
    class TetraSdsActionDlg : Form
    {
        readonly SendSDSActionConfiguration m_settings;
        internal readonly CheckBox EnabledBox = new CheckBox { Left = 100, Top = 10, Width = 250, Text = "Enabled" };
        internal readonly ComboBox SourceCombo = ActionDialogs.SourceCombo(40);
        internal readonly TextBox RecipientsBox = new TextBox { Left = 100, Top = 70, Width = 170 };
        internal readonly ComboBox MessageTypeCombo = new ComboBox { Left = 100, Top = 100, Width = 250, DropDownStyle = ComboBoxStyle.DropDownList };
        internal readonly TextBox MessageText = new TextBox { Left = 100, Top = 130, Width = 250, Height = 60, Multiline = true };

        public TetraSdsActionDlg(SendSDSActionConfiguration settings)
        {
            m_settings = settings;
            Text = "Tetra-SDS";
            EnabledBox.Checked = settings.Enabled;
            ActionDialogs.FillSources(SourceCombo, settings.SourceId);
            RecipientsBox.Text = string.Join(", ", settings.Recipients ?? new string[0]);
            MessageTypeCombo.Items.AddRange(Enum.GetValues(typeof(SDS_MESSAGE_TYPE)).Cast<object>().ToArray());
            MessageTypeCombo.SelectedItem = settings.MessageType;
            MessageText.Text = settings.Message;
            var addButton = new Button { Left = 275, Top = 69, Width = 75, Text = "Add..." };
            addButton.Click += (s, e) =>
            {
                using (var dlg = new AddSdsRecipientsDlg())
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        RecipientsBox.Text = string.Join(", ", Recipients().Concat(dlg.Recipients).Distinct());
                }
            };
            Controls.AddRange(new Control[] { EnabledBox, ActionDialogs.Label("Source", 40), SourceCombo, ActionDialogs.Label("Recipients", 70),
                RecipientsBox, addButton, ActionDialogs.Label("Type", 100), MessageTypeCombo, ActionDialogs.Label("Message", 130), MessageText });
            ActionDialogs.AddButtons(this, 200, Save);
        }

        string[] Recipients() =>
            RecipientsBox.Text.Split(',').Select(r => r.Trim()).Where(r => r.Length > 0).ToArray();

        void Save()
        {
            m_settings.Enabled = EnabledBox.Checked;
            m_settings.SourceId = ActionDialogs.SelectedSourceId(SourceCombo, m_settings.SourceId);
            m_settings.Recipients = Recipients();
            m_settings.MessageType = (SDS_MESSAGE_TYPE)MessageTypeCombo.SelectedItem;
            m_settings.Message = MessageText.Text;
        }
    }

    /// <summary>
    /// Edits a switch-group action (written from its caller ControlDeviceActionProvider): enabled, the radio (a TETRA
    /// source), the group (GTSI) and the mode it is switched in.
    /// </summary>
    class ControlDeviceDlg : Form
    {
        readonly ControlDeviceActionConfiguration m_settings;
        internal readonly CheckBox EnabledBox = new CheckBox { Left = 100, Top = 10, Width = 250, Text = "Enabled" };
        internal readonly ComboBox SourceCombo = ActionDialogs.SourceCombo(40);
        internal readonly TextBox GroupBox = new TextBox { Left = 100, Top = 70, Width = 250 };
        internal readonly ComboBox ModeCombo = new ComboBox { Left = 100, Top = 100, Width = 250, DropDownStyle = ComboBoxStyle.DropDownList };

        public ControlDeviceDlg(ControlDeviceActionConfiguration settings)
        {
            m_settings = settings;
            Text = "Gruppe umschalten";
            EnabledBox.Checked = settings.Enabled;
            ActionDialogs.FillSources(SourceCombo, settings.SourceId);
            GroupBox.Text = settings.Gtsi;
            ModeCombo.Items.AddRange(new object[] { OPERATION_MODE.TMO, OPERATION_MODE.DMO });
            ModeCombo.SelectedItem = settings.Mode == OPERATION_MODE.DMO ? OPERATION_MODE.DMO : OPERATION_MODE.TMO;
            Controls.AddRange(new Control[] { EnabledBox, ActionDialogs.Label("Source", 40), SourceCombo,
                ActionDialogs.Label("Group (GTSI)", 70), GroupBox, ActionDialogs.Label("Mode", 100), ModeCombo });
            ActionDialogs.AddButtons(this, 140, Save);
        }

        void Save()
        {
            m_settings.Enabled = EnabledBox.Checked;
            m_settings.SourceId = ActionDialogs.SelectedSourceId(SourceCombo, m_settings.SourceId);
            m_settings.Gtsi = GroupBox.Text.Trim();
            m_settings.Mode = (OPERATION_MODE)ModeCombo.SelectedItem;
        }
    }

    /// <summary>
    /// The parts the two action dialogs share: the TETRA source list, labels and the OK/Cancel buttons.
    /// </summary>
    static class ActionDialogs
    {
        internal static ComboBox SourceCombo(int top) =>
            new ComboBox { Left = 100, Top = top, Width = 250, DropDownStyle = ComboBoxStyle.DropDownList };

        internal static Label Label(string text, int top) => new Label { Left = 5, Top = top + 3, Width = 90, Text = text };

        /// <summary>Lists the TETRA sources and selects the one with the given id.</summary>
        internal static void FillSources(ComboBox combo, int sourceId)
        {
            var processor = BosMon.Instance.Host.GetEventProcessor<ITetraEventProcessor>("TetraEventProcessor");
            foreach (var source in processor?.Sources ?? Enumerable.Empty<BosMon.Data.ITetraSource>())
            {
                int index = combo.Items.Add(new ComboBoxItem(source.SourceDescription) { Tag = source.Id });
                if (source.Id == sourceId)
                    combo.SelectedIndex = index;
            }
        }

        internal static int SelectedSourceId(ComboBox combo, int current) =>
            combo.SelectedItem is ComboBoxItem item ? (int)item.Tag : current;

        internal static void AddButtons(Form form, int top, Action save)
        {
            var ok = new Button { Left = 194, Top = top, Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Left = 275, Top = top, Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) => save();
            form.Controls.AddRange(new Control[] { ok, cancel });
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.ClientSize = new System.Drawing.Size(360, top + 35);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
