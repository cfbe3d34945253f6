using System.Drawing;
using System.Windows.Forms;
using BosMon.Data;

/// <summary>
/// Input provider of the receiver sources (PelneNorSource, over SerialSettings), written from its callers like its
/// siblings: the options dialog edits the source's settings; on OK the source is restarted with them.
/// </summary>
internal sealed class ReceiverInputProvider : ITelegramInputProvider
{
	private readonly TelegramSourceManager sourceManager;

	public ReceiverInputProvider(TelegramSourceManager manager)
	{
		sourceManager = manager;
	}

	public Image Image => IconLoader.djs();

	public string Name => Strings.ReceiverInputProviderName;

	public string Category => Strings.TelegramInputProviderCategory;

	public string Description => Strings.ReceiverInputProviderName;

	public DialogResult EditSettings(ITelegramSource source)
	{
		PelneNorSource receiverSource = (PelneNorSource)source;
		OptionsForm form = new OptionsForm(sourceManager, (SerialSettings)((ISettingsHolder)receiverSource).GetSettings());
		DialogResult dialogResult = form.ShowDialog();
		if (dialogResult == DialogResult.OK)
		{
			sourceManager.DisposeSource(receiverSource);
		}
		return dialogResult;
	}

	public ITelegramSource CreateSettings()
	{
		PelneNorSource source = new PelneNorSource(sourceManager, new SerialSettings());
		sourceManager.AddSource(source);
		return source;
	}

	public void DeleteSettings(ITelegramSource source)
	{
		sourceManager.RemoveSource((PelneNorSource)source);
	}
}
