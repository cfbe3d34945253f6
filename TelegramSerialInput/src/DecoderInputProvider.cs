using System.Drawing;
using System.Windows.Forms;
using BosMon.Data;

/// <summary>
/// Input provider of the decoder sources (TelegramSourceAdapter, over DecoderSettings), written from its callers like its
/// siblings: the demodulator settings dialog edits the source's settings; on OK the source is restarted with them.
/// </summary>
internal sealed class DecoderInputProvider : ITelegramInputProvider
{
	private readonly TelegramSourceManager sourceManager;

	public DecoderInputProvider(TelegramSourceManager manager)
	{
		sourceManager = manager;
	}

	public Image Image => IconLoader.djs();

	public string Name => Strings.OutputInputProviderName;

	public string Category => Strings.TelegramInputProviderCategory;

	public string Description => Strings.OutputInputProviderName;

	public DialogResult EditSettings(ITelegramSource source)
	{
		TelegramSourceAdapter outputSource = (TelegramSourceAdapter)source;
		DemodSettingsDialog form = new DemodSettingsDialog(sourceManager, outputSource.GetSettings());
		DialogResult dialogResult = form.ShowDialog();
		if (dialogResult == DialogResult.OK)
		{
			sourceManager.DisposeSource(outputSource);
		}
		return dialogResult;
	}

	public ITelegramSource CreateSettings()
	{
		TelegramSourceAdapter source = new TelegramSourceAdapter(sourceManager, new DecoderSettings());
		sourceManager.AddSource(source);
		return source;
	}

	public void DeleteSettings(ITelegramSource source)
	{
		sourceManager.RemoveSource((TelegramSourceAdapter)source);
	}
}
