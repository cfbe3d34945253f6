using System.Windows.Forms;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>
	/// Asks whether an imported description replaces the stored one of the same key: Yes overwrites,
	/// No skips, Cancel stops the import; RememberSettings applies the answer to the rest.
	/// </summary>
	public class OverwriteRecordDlg : Form
	{
		private readonly CheckBox remember = new CheckBox { Text = "Für alle weiteren übernehmen", AutoSize = true };

		public OverwriteRecordDlg(IDescription stored, IDescription imported)
		{
			Text = stored.GetFormattedAddress();
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
			panel.Controls.Add(new Label { AutoSize = true, Text = stored.GetFormattedAddress() + ": " + stored.ShortDescription + " / " + stored.LongDescription });
			panel.Controls.Add(new Label { AutoSize = true, Text = "→ " + imported.ShortDescription + " / " + imported.LongDescription });
			panel.Controls.Add(remember);
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.Add(new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel });
			buttons.Controls.Add(new Button { Text = "Nein", DialogResult = DialogResult.No });
			buttons.Controls.Add(new Button { Text = "Ja", DialogResult = DialogResult.Yes });
			Controls.Add(panel);
			Controls.Add(buttons);
			ClientSize = new System.Drawing.Size(420, 140);
		}

		public bool RememberSettings
		{
			get { return remember.Checked; }
		}
	}
}
