/*
 * Links the telegram-input UI to a TelegramSourceManager. CreateSettings wraps a new FileSetting
 * in a MonitoredTelegramSource and registers it with the manager. EditSettings opens a
 * GroupingSettingsForm on that source's settings, and DeleteSettings removes the source.
 */
using System.Drawing;
using System.Windows.Forms;

using BosMon.Data;

/// <summary>
/// Input provider that creates, edits and deletes monitored telegram sources.
/// </summary>
internal sealed class SettingsInputProvider : ITelegramInputProvider
{
	//
	// Defines
	//
	private TelegramSourceManager m_oReceive;

	//
	// Public Methods
	//
	public SettingsInputProvider(TelegramSourceManager oReceive)
	{
		m_oReceive = oReceive;
	}

	public Image Image
	{
		get { return IconLoader.djs(); }
	}

	public string Name
	{
		get { return StringTable.atm(-1339908936); }
	}

	public string Category
	{
		get { return StringTable.atm(-1339909941); }
	}

	public string Description
	{
		get { return StringTable.atm(-1339908936); }
	}
	
	public DialogResult EditSettings(ITelegramSource iSource)
	{
		// Passing a source of any other type throws InvalidCastException.
		MonitoredTelegramSource source = (MonitoredTelegramSource) iSource;

		FileSetting editSettings = source.GetSourceSettings();

		GroupingSettingsForm editor = new GroupingSettingsForm(m_oReceive, editSettings);
	
		DialogResult dr = editor.ShowDialog();
		if (dr == DialogResult.OK)
		{
			// On OK, the form's result is copied into the existing settings object, so the source
			// keeps the same instance. The manager's DisposeSource is then called for it.
			editSettings.TakeOver((FileSetting)editor.GetTarget());

			m_oReceive.DisposeSource(source);
		}
		
		return dr;
	}

	public ITelegramSource CreateSettings()
	{
		FileSetting settings = new FileSetting();
		MonitoredTelegramSource source = new MonitoredTelegramSource(m_oReceive, settings);

		m_oReceive.AddSource(source);

		return source;
	}

	public void DeleteSettings(ITelegramSource source)
	{
		m_oReceive.RemoveSource((MonitoredTelegramSource)source);
	}
}
