using System.Drawing;
using System.Windows.Forms;
using BosMon.Data;

/// <summary>
/// Source provider of the network module inputs (<see cref="SocketTelegramInput"/> with
/// <see cref="ConfigurationTemplate3"/>, edited in <see cref="SettingsForm"/>), as its siblings
/// do for theirs.
/// </summary>
internal sealed class ChannelInputProvider : ITelegramInputProvider
{
	private readonly TelegramBridge bridge;

	public ChannelInputProvider(TelegramBridge bridge)
	{
		this.bridge = bridge;
	}

	public Image Image => BitmapResources.GetSecondaryBitmap();

	public string Name => StringTable.Get(757341382);

	public string Category => StringTable.wa(757342419);

	public string Description => StringTable.Get(757341340);

	public DialogResult EditSettings(ITelegramSource source)
	{
		SocketTelegramInput input = (SocketTelegramInput)source;
		ConfigurationTemplate3 settings = (ConfigurationTemplate3)((IConnectionController)input).GetConfiguration();
		SettingsForm form = new SettingsForm(settings);
		DialogResult result = form.ShowDialog();
		if (result == DialogResult.OK)
		{
			settings.CopyFrom(form.GetSettings());
			bridge.AttachModule(input);
		}
		return result;
	}

	public ITelegramSource CreateSettings()
	{
		SocketTelegramInput input = new SocketTelegramInput(bridge, new ConfigurationTemplate3());
		bridge.AddModule(input, false);
		return input;
	}

	public void DeleteSettings(ITelegramSource source)
	{
		bridge.RemoveModule((SocketTelegramInput)source);
	}
}
