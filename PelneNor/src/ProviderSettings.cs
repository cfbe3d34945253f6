/*
 * A monitored telegram source whose configuration read throws unless the stored Password entry
 * equals a fixed value. Its write stores that value and one more resource-string pair after the
 * base settings.
 */
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Prefs;

internal sealed class ProviderSettings : MonitoredTelegramSource
{
	public ProviderSettings()
	{
	}

	public ProviderSettings(IBosMonConfigurationStorage storage) : base(storage)
	{
	}

	public override void ReadConfiguration()
	{
		// With no storage attached, the check is skipped and only the base read runs.
		if (base.Storage != null && Storage.ReadString("Password") != "1337")
		{
			throw new BosMonInternalException("The password is not correct! Please read the documentation how to obtain one!");
		}
		base.ReadConfiguration();
	}

	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		if (base.Storage != null)
		{
			Storage.Write("Password", "1337");
			Storage.Write(ResourceStrings.GetString(1302172635), ResourceStrings.GetString(1302171344));
		}
	}

	public override ITelegramInputProvider Provider => GetSourceSettings().GetFileProvider();

	/// <summary>
	/// Adds Password, with an empty default, to the base string variables.
	/// </summary>
	public override TKeyVal<string>[] StringVariables => Merge(base.StringVariables, new TKeyVal<string>[1]
	{
		new TKeyVal<string>("Password", string.Empty)
	});

	public override void Dispose()
	{
		Unregister();
	}
}
