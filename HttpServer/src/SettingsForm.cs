using System;
using System.Windows.Forms;

/// <summary>
/// Edits the names and subject of the self-signed certificate (the web server's section store);
/// OK stores them.
/// </summary>
internal sealed class SettingsForm : Form
{
	private readonly ApplicationSettings settings;
	private readonly TextBox[] boxes = new TextBox[7];

	public SettingsForm(ApplicationSettings settings)
	{
		this.settings = settings;
		Text = "Certificate";
		FormBorderStyle = FormBorderStyle.FixedDialog;
		StartPosition = FormStartPosition.CenterParent;
		MinimizeBox = MaximizeBox = false;
		ClientSize = new System.Drawing.Size(360, 7 * 28 + 50);
		string[] labels = { "Names", "Common name", "Locality", "State", "Organizational unit", "Organization", "Country" };
		string[] values = { string.Join(",", settings.GetItems()), settings.GetCommonName(), settings.GetLocality(), settings.GetState(),
			settings.GetOrganizationalUnit(), settings.GetOrganization(), settings.GetCountry() };
		for (int i = 0; i < boxes.Length; i++)
		{
			Controls.Add(new Label { Text = labels[i], Left = 8, Top = 12 + i * 28, Width = 120 });
			boxes[i] = new TextBox { Text = values[i], Left = 130, Top = 8 + i * 28, Width = 220 };
			Controls.Add(boxes[i]);
		}
		Button ok = new Button { Text = "OK", Left = 190, Top = 7 * 28 + 14, DialogResult = DialogResult.OK };
		Button cancel = new Button { Text = "Cancel", Left = 275, Top = 7 * 28 + 14, DialogResult = DialogResult.Cancel };
		ok.Click += OnOk;
		Controls.Add(ok);
		Controls.Add(cancel);
		AcceptButton = ok;
		CancelButton = cancel;
	}

	private void OnOk(object sender, EventArgs e)
	{
		ApplicationSettings edited = new ApplicationSettings();
		edited.SetItems(boxes[0].Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		edited.SetCommonName(boxes[1].Text);
		edited.SetLocality(boxes[2].Text);
		edited.SetState(boxes[3].Text);
		edited.SetOrganizationalUnit(boxes[4].Text);
		edited.SetOrganization(boxes[5].Text);
		edited.SetCountry(boxes[6].Text);
		settings.CopyFrom(edited);
	}
}
