/*
 * Holds the radio's own subscriber identity, read from an AT reply. ExecuteCommand parses the
 * reply and then marks the command processed. Afterwards the parsed values are readable through
 * Issi and MccMnc, and ToString reports Issi once it is known.
 */
using System.Runtime.CompilerServices;
using BosMon.Exceptions;
using BosMon.Utils;
using TetraInput.Models;
using TetraInput.Utils;


internal sealed class DeviceIdentity : CommandProcessorBase, IDeviceItsi, IATBase
{
	public string Issi
	{
		get
		{
			return this.issi;
		}
	}

	private void SetIssi(string value)
	{
		this.issi = value;
	}

	public string MccMnc
	{
		get
		{
			return this.mccmnc;
		}
	}

	private void SetMccMnc(string value)
	{
		this.mccmnc = value;
	}

	public override string ToString()
	{
		// Null and empty both count as not yet known, so a fixed text is returned instead of the
		// prefixed value.
		if (string.IsNullOrEmpty(this.issi))
		{
			return StringTable.GetString2(444651416);
		}
		return StringTable.GetString2(444651497) + this.issi;
	}

	[SpecialName]
	protected override string GetRequiredPrefix()
	{
		return StringTable.GetString2(444651434);
	}

	protected override OperationStatus ExecuteCommand(string response)
	{
		this.ParseResponse(response);
		return this.MarkProcessed();
	}

	private void ParseResponse(string response)
	{
		string[] array = AtResponseBase.SplitCommaList(response);
		// Only a reply whose first comma-separated field matches the expected marker is used; any
		// other reply leaves Issi and MccMnc unchanged.
		if (array[0] == StringTable.GetString2(444650273))
		{
			string issi;
			string mccMnc;
			// The second field holds the combined identity, which TsiUtils splits into the two
			// parts stored below.
			TsiUtils.SplitTsi(array[1], out issi, out mccMnc);
			this.SetMccMnc(mccMnc);
			this.SetIssi(issi);
		}
	}

	[SpecialName]
	public override string GetName()
	{
		return StringTable.GetString2(444651445);
	}

	public override string GetVersion()
	{
		return StringTable.GetString2(444651400);
	}

	private string issi;

	private string mccmnc;
}
