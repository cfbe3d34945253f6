using System;
using BosMon.Prefs;
using BosMon.Utils;
using WeatherInformation;

/// <summary>
/// The settings of one weather window: the window's place and title, the observed cells and the least
/// severity it shows, and its two display flags.
/// </summary>
internal sealed class AlertSettings : BosMonMdiFormConfiguration
{
	private string[] cellIds = new string[0];
	private WeatherWarningSeverity minSeverity = WeatherWarningSeverity.Minor;
	private bool onlyActual;
	private bool alwaysTreatAsNew;

	public AlertSettings(IBosMonConfigurationStorage storage) : base(storage) { }

	public string[] GetSelectedCellIds() => cellIds;

	public void SetSelectedCellIds(string[] ids)
	{
		cellIds = ids;
		WriteIfNotNull("cellIds", ids == null ? string.Empty : ArrayEx.Concat(",", ids, true));
	}

	public WeatherWarningSeverity GetMinimumSeverity() => minSeverity;

	public void SetMinimumSeverity(WeatherWarningSeverity severity)
	{
		minSeverity = severity;
		WriteIfNotNull("minSeverity", (int)severity);
	}

	public bool GetOnlyActualWarnings() => onlyActual;

	public void SetOnlyActualWarnings(bool value)
	{
		onlyActual = value;
		WriteIfNotNull("onlyActual", value);
	}

	public bool GetAlwaysTreatEventsAsNew() => alwaysTreatAsNew;

	public void SaveAlwaysTreatEventsAsNew(bool value)
	{
		alwaysTreatAsNew = value;
		WriteIfNotNull("alwaysTreatAsNew", value);
	}

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		cellIds = Storage.ReadString("cellIds").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		minSeverity = (WeatherWarningSeverity)Storage.ReadInteger("minSeverity");
		onlyActual = Storage.ReadBoolean("onlyActual");
		alwaysTreatAsNew = Storage.ReadBoolean("alwaysTreatAsNew");
	}

	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		Storage.Write("cellIds", cellIds == null ? string.Empty : ArrayEx.Concat(",", cellIds, true));
		Storage.Write("minSeverity", (int)minSeverity);
		Storage.Write("onlyActual", onlyActual);
		Storage.Write("alwaysTreatAsNew", alwaysTreatAsNew);
	}

	public override TKeyVal<bool>[] BoolVariables => Merge(base.BoolVariables, new TKeyVal<bool>("onlyActual", false), new TKeyVal<bool>("alwaysTreatAsNew", false));
	public override TKeyVal<string>[] StringVariables => Merge(base.StringVariables, new TKeyVal<string>("cellIds", string.Empty));
	public override TKeyVal<int>[] IntVariables => Merge(base.IntVariables, new TKeyVal<int>("minSeverity", (int)WeatherWarningSeverity.Minor));
}
