using System.Windows.Forms;
using BosMon.Data;

/// <summary>
/// Input provider of the POCSAG wave decoders (<see cref="PocsagWaveDecoder"/>): creates, edits and deletes them in the
/// plug-in's registry, like the ZVEI and FMS providers.
/// </summary>
internal sealed class SerialInputProvider : ITelegramInputProvider
{
	private WaveDemodController controller;
	private PocsagWaveDecoder created;

	public SerialInputProvider(WaveDemodController owner)
	{
		controller = owner;
	}

	public string Name { get { return ResourceStrings.GetString(1302173375); } }
	public string Category { get { return ResourceStrings.GetString(1302173431); } }
	public string Description { get { return ResourceStrings.GetString(1302173370); } }
	public System.Drawing.Image Image { get { return ImageResources.GetBitmap05(); } }

	/// <summary>
	/// The decoder returned by the latest CreateSettings is edited as new (asReference).
	/// </summary>
	public DialogResult EditSettings(ITelegramSource source)
	{
		PocsagWaveDecoder decoder = (PocsagWaveDecoder)source;
		bool isNew = decoder == created;
		created = null;
		using (WaveSourceSettingsDialog dialog = new WaveSourceSettingsDialog(controller, decoder, isNew))
		{
			DialogResult result = dialog.ShowDialog();
			if (result == DialogResult.OK)
				controller.RefreshSources();
			return result;
		}
	}

	public ITelegramSource CreateSettings()
	{
		PocsagWaveDecoder decoder = new PocsagWaveDecoder();
		decoder.SetReceiver(controller);
		controller.GetSourceRegistry().AddSource(decoder);
		created = decoder;
		return decoder;
	}

	public void DeleteSettings(ITelegramSource source)
	{
		PocsagWaveDecoder decoder = (PocsagWaveDecoder)source;
		controller.GetSourceRegistry().RemoveSource(decoder);
		controller.RefreshSources();
	}
}
