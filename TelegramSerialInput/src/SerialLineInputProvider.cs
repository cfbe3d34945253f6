using System.Drawing;
using System.Windows.Forms;
using BosMon.Data;

/// <summary>
/// Input provider of the serial and TCP line sources (MonitoredSourceItem, over FrameDecoderSettings), written from its callers like its
/// siblings: the demodulator settings dialog edits the source's settings; on OK the source is restarted with them.
/// </summary>
internal sealed class SerialLineInputProvider : ITelegramInputProvider
{
	private readonly TelegramSourceManager sourceManager;

	public SerialLineInputProvider(TelegramSourceManager manager)
	{
		sourceManager = manager;
	}

	public Image Image => IconLoader.djs();

	public string Name => Strings.SerialInputProviderName;

	public string Category => Strings.TelegramInputProviderCategory;

	public string Description => Strings.SerialInputProviderName;

	public DialogResult EditSettings(ITelegramSource source)
	{
		MonitoredSourceItem serialSource = (MonitoredSourceItem)source;
		DemodSettingsDialog form = new DemodSettingsDialog(sourceManager, serialSource.GetConfig());
		DialogResult dialogResult = form.ShowDialog();
		if (dialogResult == DialogResult.OK)
		{
			sourceManager.DisposeSource(serialSource);
		}
		return dialogResult;
	}

	public ITelegramSource CreateSettings()
	{
		MonitoredSourceItem source = new MonitoredSourceItem(sourceManager, new FrameDecoderSettings());
		sourceManager.AddSource(source);
		return source;
	}

	public void DeleteSettings(ITelegramSource source)
	{
		sourceManager.RemoveSource((MonitoredSourceItem)source);
	}
}
