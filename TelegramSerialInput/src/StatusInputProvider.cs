/*
 * Input provider that creates, edits and deletes serial telegram sources through a shared source
 * manager; each method that takes a source casts it to TelegramSource.
 */
using System.Drawing;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Exceptions;

internal sealed class StatusInputProvider : ITelegramInputProvider
{
	private TelegramSourceManager sourceManager;

	public Image Image => IconLoader.djs();

	public string Name => Strings.TelegramSerialInputProviderName;

	public string Category => Strings.TelegramInputProviderCategory;

	public string Description => Strings.TelegramSerialInputProviderName;

	public StatusInputProvider(TelegramSourceManager manager)
	{
		sourceManager = manager;
	}

	/// <summary>
	/// The form edits the object returned by GetTarget. Only on OK is that object copied into the
	/// source's settings, after which the manager's DisposeSource is called for the source; Cancel
	/// leaves the settings untouched.
	/// </summary>
	public DialogResult EditSettings(ITelegramSource source)
	{
		TelegramSource telegramSource = (TelegramSource)source;
		BasicSettings settings = telegramSource.GetSourceConfig();
		GroupingSettingsForm form = new GroupingSettingsForm(sourceManager, settings);
		DialogResult dialogResult = form.ShowDialog();
		if (dialogResult == DialogResult.OK)
		{
			settings.CopyFrom((BasicSettings)form.GetTarget());
			sourceManager.DisposeSource((ISettingsHolder)telegramSource);
		}
		return dialogResult;
	}

	public ITelegramSource CreateSettings()
	{
		// New sources start with default settings and are registered with the manager before being
		// returned.
		BasicSettings settings = new BasicSettings();
		TelegramSource telegramSource = new TelegramSource(sourceManager, settings);
		sourceManager.AddSource(telegramSource);
		return telegramSource;
	}

	public void DeleteSettings(ITelegramSource source)
	{
		sourceManager.RemoveSource((TelegramSource)source);
	}
}
