/*
 * Creates, edits and deletes GroupedTelegramSource instances that are registered with the
 * controller's source registry. CreateSettings builds and registers a source, then remembers it so
 * the next EditSettings call can tell the dialog that the source is new. The dialog then handles
 * it as a new source, and the marker is cleared on every edit.
 */
using System.Drawing;
using System.Windows.Forms;
using BosMon;
using BosMon.Data;

internal sealed class PocsagInputProvider : ITelegramInputProvider
{
	private WaveDemodController app;

	private GroupedTelegramSource sourceCreationIndicator;

	public PocsagInputProvider(WaveDemodController app)
	{
		this.app = app;
	}

	public string Name => "DEMODWAVE";

	public string Category => "HMS";

	public string Description => "Sprachdurchsage R‰gister Sachsen";

	public Image Image => ImageResources.GetBitmap08();

	public DialogResult EditSettings(ITelegramSource source)
	{
		GroupedTelegramSource source2 = (GroupedTelegramSource)source;
		// The flag is true only for the source just returned by CreateSettings, so any later edit
		// is treated as an existing source.
		bool flag = source2 == sourceCreationIndicator;
		sourceCreationIndicator = null;
		TelegramSourceDialog2 telegramInputPropertiesForm = new TelegramSourceDialog2(source2, flag);
		try
		{
			DialogResult dialogResult = telegramInputPropertiesForm.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				// The source is stopped so the new settings take effect, and a disabled source
				// stays stopped.
				source2.SourceStop();
				if (source2.GetSourceEnabled())
				{
					source2.SourceStart();
				}
			}
			return dialogResult;
		}
		finally
		{
			telegramInputPropertiesForm.Dispose();
		}
	}

	public ITelegramSource CreateSettings()
	{
		GroupedTelegramSource source = new GroupedTelegramSource();
		source.SetSourceSettings(app);
		app.GetSourceRegistry().AddSource(source);
		sourceCreationIndicator = source;
		return source;
	}

	public void DeleteSettings(ITelegramSource source)
	{
		GroupedTelegramSource source2 = (GroupedTelegramSource)source;
		// The source is unregistered before disposal.
		app.GetSourceRegistry().RemoveSource(source2);
		source2.Dispose();
	}
}
