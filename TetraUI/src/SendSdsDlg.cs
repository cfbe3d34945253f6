using System;
using System.Linq;
using System.Windows.Forms;
using TetraInput;
using TetraUI;
using TetraUI.Gui;

/// <summary>
/// Sends an SDS (a message of the chosen type, or a status) through one radio to recipients typed by the user
/// (several separated by commas), written from its callers: the device popup (its radio, no text) and 010's row menu (no
/// radio: the default SDS radio; the row's text filled in).
/// </summary>
public sealed class SendSdsDlg : Form
{
    private readonly ITetraPort port;
    internal readonly TextBox RecipientsBox = new TextBox { Left = 90, Top = 10, Width = 250 };
    internal readonly ComboBox MessageTypeCombo = new ComboBox { Left = 90, Top = 40, Width = 250, DropDownStyle = ComboBoxStyle.DropDownList };
    internal readonly TextBox MessageText = new TextBox { Left = 90, Top = 70, Width = 250, Height = 80, Multiline = true };
    internal readonly Button SendButton = new Button { Left = 265, Top = 160, Text = "Send" };

    public SendSdsDlg(ITetraPort port, string text)
    {
        this.port = port ?? TetraInputPlugin.RequireSdsDefaultPort();
        Text = Strings.SendSdsTitle + " " + this.port.SourceDescription;
        ClientSize = new System.Drawing.Size(350, 195);
        MessageText.Text = text;
        // The same choices as the simple send dialog: the four message types by index, then "Status".
        MessageTypeCombo.Items.AddRange(new object[] { "Message type 1", "Message type 2", "Message type 3", "Message type 4", "Status" });
        SdsComboBoxHelper.SetMessageType(MessageTypeCombo, TetraInput.Models.SDS_MESSAGE_TYPE.TEXT_MESSAGE);
        SendButton.Click += SendButtonClick;
        Controls.AddRange(new Control[] {
            new Label { Left = 5, Top = 13, Width = 80, Text = "Recipients" }, RecipientsBox,
            new Label { Left = 5, Top = 43, Width = 80, Text = "Type" }, MessageTypeCombo,
            new Label { Left = 5, Top = 73, Width = 80, Text = "Message" }, MessageText, SendButton });
        AcceptButton = SendButton;
        StartPosition = FormStartPosition.CenterParent;
    }

    private async void SendButtonClick(object sender, EventArgs e)
    {
        var recipients = RecipientsBox.Text.Split(',').Select(r => r.Trim()).Where(r => r.Length > 0).ToArray();
        if (recipients.Length == 0)
            return;
        SendButton.Enabled = false;
        try
        {
            bool sent = MessageTypeCombo.SelectedIndex == 4
                ? await TetraUIPlugin.SendStatusWithDialogAsync(port.Sds, recipients, TetraUIPlugin.ParseStatusCode(MessageText.Text))
                : await TetraUIPlugin.SendMessageWithWaitDialogAsync(port.Sds, recipients, SdsComboBoxHelper.GetMessageType(MessageTypeCombo), MessageText.Text);
            if (sent)
                Close();
        }
        catch (Exception ex)
        {
            BosMon.Gui.BosMonErrorBox.Show(ex);
        }
        finally
        {
            if (!IsDisposed)
                SendButton.Enabled = true;
        }
    }
}
