/*
 * Exposes the configured location sources to the host as an input provider, keeping one
 * LocationTelegramSource wrapper per SourceConfiguration in the controller's settings. Create and
 * delete change both the wrapper array and the section list, and reload rebuilds the array from
 * the sections.
 */
using BosMon.Data;
using BosMon.Utils;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal sealed class TelegramSourceProvider : ITelegramInputProvider
{
	private readonly VehicleLocationController _parent;

	public string Name => "VLMAN";
	public string Category => BosMon.Resources.Source;
	public string Description => VehicleLocationManager.Properties.Resources.VLMAN_INPUTDEVICE_DESCRIPTION;
	public Image Image => Resources2.GetBitmap();

	private LocationTelegramSource[] _dataSource = new LocationTelegramSource[0];

	public TelegramSourceProvider(VehicleLocationController parent)
	{
		this._parent = parent;
	}

	public LocationTelegramSource[] GetSettings()
	{
		return this._dataSource;
	}

	public ITelegramSource CreateSettings()
	{
		var source = new LocationTelegramSource(this._parent, this._parent.GetConfiguration().GetSections().Create());
		this._dataSource = ArrayEx.Merge(this._dataSource, source);

		return source;
	}

	public void ReloadSettings()
	{
		// Rebuilds the whole array, one new wrapper per stored section.
		this._dataSource = this._parent.GetConfiguration().GetSections().Select(MakeWrapper).ToArray();
	}

	public void DeleteSettings(ITelegramSource source)
	{
		var t = source as LocationTelegramSource;
		this._dataSource = ArrayEx.RemoveItem(this._dataSource, t);
		this._parent.GetConfiguration().GetSections().Remove(t.configuration);
		// The wrapper is disposed only after it is out of both the array and the section list.
		t.Dispose();
	}

	public DialogResult EditSettings(ITelegramSource source)
	{
		var t = source as LocationTelegramSource;
		var result = new EditSourceForm(t.configuration).ShowDialog();
		if (result == DialogResult.OK)
		{
			// After OK the source is stopped and restarted only if still enabled, so the new
			// settings take effect.
			t.Stop();
			if (t.IsSourceEnabled)
				t.Start();
		}

		return result;
	}

	private LocationTelegramSource MakeWrapper(SourceConfiguration configuredSource)
	{
		return new LocationTelegramSource(this._parent, configuredSource);
	}
}
