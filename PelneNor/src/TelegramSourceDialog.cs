using System;
using System.Windows.Forms;

/// <summary>
/// Dialog for a <see cref="ProviderSettings"/> source: its name.
/// </summary>
sealed class TelegramSourceDialog : Form
{
	private readonly ProviderSettings settings;
	private TextBox textName = new TextBox();

	public TelegramSourceDialog(ProviderSettings settings)
	{
		this.settings = settings;
		Text = settings.SourceDescription;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		ClientSize = new System.Drawing.Size(300, 80);
		textName.SetBounds(12, 12, 276, 21);
		textName.Text = settings.GetSourceName();
		Button ok = new Button { Text = "OK" };
		Button cancel = new Button { Text = ResourceStrings.GetString(1302171556), DialogResult = DialogResult.Cancel };
		ok.SetBounds(132, 46, 75, 23);
		cancel.SetBounds(213, 46, 75, 23);
		ok.Click += OnOk;
		Controls.AddRange(new Control[] { textName, ok, cancel });
		AcceptButton = ok;
		CancelButton = cancel;
	}

	private void OnOk(object sender, EventArgs e)
	{
		settings.SetSourceName(textName.Text);
		DialogResult = DialogResult.OK;
	}
}
