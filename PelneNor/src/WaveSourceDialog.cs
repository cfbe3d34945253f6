using System;
using System.Windows.Forms;

/// <summary>
/// Dialog for a ZVEI decoder (<see cref="ZveiReceiver"/>): its wave source and whether it evaluates, like
/// <see cref="DeviceSelectionDialog"/> for FMS.
/// </summary>
sealed class WaveSourceDialog : Form
{
	private readonly WaveDemodController controller;
	private readonly ZveiReceiver receiver;
	private ComboBox comboSource = new ComboBox();
	private CheckBox checkEnabled = new CheckBox();

	public WaveSourceDialog(WaveDemodController controller, ZveiReceiver receiver)
	{
		this.controller = controller;
		this.receiver = receiver;
		Text = receiver.ToString();
		FormBorderStyle = FormBorderStyle.FixedDialog;
		ClientSize = new System.Drawing.Size(300, 110);
		comboSource.DropDownStyle = ComboBoxStyle.DropDownList;
		comboSource.SetBounds(12, 12, 276, 21);
		checkEnabled.SetBounds(12, 42, 276, 20);
		checkEnabled.Text = ResourceStrings.GetString(1302173587);
		Button ok = new Button { Text = "OK" };
		Button cancel = new Button { Text = ResourceStrings.GetString(1302171556), DialogResult = DialogResult.Cancel };
		ok.SetBounds(132, 76, 75, 23);
		cancel.SetBounds(213, 76, 75, 23);
		ok.Click += OnOk;
		Controls.AddRange(new Control[] { comboSource, checkEnabled, ok, cancel });
		AcceptButton = ok;
		CancelButton = cancel;
		WaveSourceComboHelper.FillWaveSources(comboSource, controller.GetWaveEventProcessor().WaveSources, receiver.GetDuration());
		checkEnabled.Checked = receiver.IsEnabled();
	}

	private void OnOk(object sender, EventArgs e)
	{
		if (comboSource.SelectedIndex < 0)
			return;
		int id = WaveSourceComboHelper.GetSelectedWaveSource(comboSource).Id;
		WaveSourceComboHelper.CheckDuplicateId<ZveiReceiver>(controller.GetSourceRegistry().GetWaveSourceReplays(), receiver, id, receiver.ToString());
		receiver.SetDuration(id);
		receiver.SetEnabled(checkEnabled.Checked);
		DialogResult = DialogResult.OK;
	}
}
