using System;
using System.Windows.Forms;
using BosMon.Gui;

/// <summary>
/// Edits one input entry: device, channel, enabled, gauge shown. GetSettings gives the edited values as a new
/// entry with the same id (the page writes it back on save); the entry passed in stays unchanged.
/// </summary>
internal sealed class ConfigDialog : Form
{
    private readonly FrequencyEntry entry;
    private ComboBox comboDevice;
    private ComboBox comboChannel;
    private CheckBox checkEnabled;
    private CheckBox checkGauge;
    private FrequencyEntry settings;

    public ConfigDialog(FrequencyEntry entry)
    {
        this.entry = entry;
        InitializeComponent();
        try
        {
            comboDevice.Items.AddRange(WaveChannelGroup.GetDeviceNames());
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
        comboDevice.Text = entry.GetName();
        comboChannel.Items.AddRange(new object[] { ChannelKind.LeftRight, ChannelKind.Left, ChannelKind.Right });
        comboChannel.SelectedItem = entry.GetKind();
        checkEnabled.Checked = entry.IsEnabled();
        checkGauge.Checked = entry.IsVisible();
    }

    public FrequencyEntry GetSettings()
    {
        return settings;
    }

    private void buttonOk_Click(object sender, EventArgs e)
    {
        settings = new FrequencyEntry(entry.GetId(), entry.GetGuid(), (ChannelKind)comboChannel.SelectedItem, comboDevice.Text, checkEnabled.Checked);
        settings.SetVisible(checkGauge.Checked);
    }

    private void InitializeComponent()
    {
        Label labelDevice = new Label { Name = "labelDevice", Text = "Device", Location = new System.Drawing.Point(8, 11), AutoSize = true };
        Label labelChannel = new Label { Name = "labelChannel", Text = "Channel", Location = new System.Drawing.Point(8, 38), AutoSize = true };
        comboDevice = new ComboBox { Name = "comboDevice", Location = new System.Drawing.Point(80, 8), Width = 200 };
        comboChannel = new ComboBox { Name = "comboChannel", Location = new System.Drawing.Point(80, 35), Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
        checkEnabled = new CheckBox { Name = "checkEnabled", Text = "Enabled", Location = new System.Drawing.Point(80, 62), AutoSize = true };
        checkGauge = new CheckBox { Name = "checkGauge", Text = "Level gauge", Location = new System.Drawing.Point(80, 85), AutoSize = true };
        Button buttonOk = new Button { Name = "buttonOk", Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(124, 115) };
        Button buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(205, 115) };
        buttonOk.Click += new EventHandler(buttonOk_Click);
        this.Controls.AddRange(new Control[] { labelDevice, labelChannel, comboDevice, comboChannel, checkEnabled, checkGauge, buttonOk, buttonCancel });
        this.AcceptButton = buttonOk;
        this.CancelButton = buttonCancel;
        this.ClientSize = new System.Drawing.Size(290, 148);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Wave input";
    }
}
