using System;
using System.Linq;
using System.Windows.Forms;
using BosMon.Exceptions;

/// <summary>
/// The map action's dialog (missing in the source; written from its caller, AlarmActionProvider): the action enabled
/// and the map window it opens the telegram's location in (OK keeps both, Cancel neither).
/// </summary>
internal sealed class ActionSettingsForm : Form
{
	private readonly ActionSettings settings;
	private readonly CheckBox enabledCheckBox = new CheckBox { Dock = DockStyle.Top, Text = StringResources.Resolve(835311874) };
	private readonly ComboBox windowComboBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
	private readonly Button okButton = new Button { Dock = DockStyle.Bottom, Text = "OK", DialogResult = DialogResult.OK };

	public ActionSettingsForm(ActionSettings settings)
	{
		this.settings = settings ?? throw new BosMonArgumentNullException(nameof(settings));
		Controls.AddRange(new Control[] { windowComboBox, enabledCheckBox, okButton });
		AcceptButton = okButton;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		StartPosition = FormStartPosition.CenterParent;
		Text = settings.Name;
		enabledCheckBox.Checked = settings.Enabled;
		foreach (MapWindow window in WindowPluginController.GetInstance().GetServerWindows())
		{
			var item = new NamedValue(window.Text);
			item.SetValue(window);
			if (window.Id == settings.GetStorageIndex())
				windowComboBox.SelectedIndex = windowComboBox.Items.Add(item);
			else
				windowComboBox.Items.Add(item);
		}
		okButton.Click += (s, e) =>
		{
			settings.Enabled = enabledCheckBox.Checked;
			if (windowComboBox.SelectedItem is NamedValue selected)
				settings.SetStorageIndex(((MapWindow)selected.GetValue()).Id);
		};
	}
}
