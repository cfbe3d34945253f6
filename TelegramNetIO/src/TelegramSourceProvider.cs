using System.Drawing;
using System.Windows.Forms;
using BosMon.Data;

/// <summary>
/// Source provider of the inbound channels (<see cref="MonitoredChannel"/> with
/// <see cref="ConfigurationTemplate"/>, edited in <see cref="ItemEditDialog"/>): telegrams that
/// another instance posts to this program's channel pages.
/// </summary>
internal sealed class TelegramSourceProvider : ITelegramInputProvider
{
	private readonly TelegramBridge bridge;

	public TelegramSourceProvider(TelegramBridge bridge)
	{
		this.bridge = bridge;
	}

	public Image Image => BitmapResources.GetPrimaryBitmap();

	public string Name => StringTable.wa(757340921);

	public string Category => StringTable.wa(757342419);

	public string Description => StringTable.wa(757349927);

	public DialogResult EditSettings(ITelegramSource source)
	{
		MonitoredChannel channel = (MonitoredChannel)source;
		ItemEditDialog dialog = new ItemEditDialog(bridge, (ConfigurationTemplate)channel.GetConfiguration());
		DialogResult result = dialog.ShowDialog();
		if (result == DialogResult.OK)
			bridge.AttachModule(channel);
		return result;
	}

	public ITelegramSource CreateSettings()
	{
		ConfigurationTemplate template = new ConfigurationTemplate();
		template.SetName("Channel" + template.GetUid());
		MonitoredChannel channel = new MonitoredChannel(bridge, template, this);
		bridge.AddModule(channel, false);
		return channel;
	}

	public void DeleteSettings(ITelegramSource source)
	{
		bridge.RemoveModule((MonitoredChannel)source);
	}
}
