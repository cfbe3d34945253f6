using BosMon.Prefs;

/// <summary>
/// The plug-in's settings: the response profiles (section "profiles"), the expiry of old responses, the deletion of
/// multiple statuses (preferences page) and the database the responses are logged to (-1: none).
/// </summary>
internal sealed class CacheSettings : BosMonConfiguration
{
	private int implosionLimit;
	private bool deleteStatusMultiple;
	private int statusMultipleHiStatus;

	public CacheSettings(IBosMonConfigurationStorage storage) : base(storage)
	{
		Profiles = new ResponseProfileConfiguration(GetSection("profiles"));
	}

	public ResponseProfileConfiguration Profiles { get; }

	/// <summary>Milliseconds after which a response with the chosen status is deleted (multiple statuses).</summary>
	public int ImplosionLimitMilliseconds
	{
		get { return implosionLimit; }
		set { implosionLimit = value; WriteIfNotNull("ImplosionLimit", value); }
	}

	public bool DeleteStatusMultipleEnable
	{
		get { return deleteStatusMultiple; }
		set { deleteStatusMultiple = value; WriteIfNotNull("DeleteStatusMultiple", value); }
	}

	/// <summary>The chosen status: its position among the statuses that are neither Unknown nor Ignore.</summary>
	public int StatusMultipleHiStatus
	{
		get { return statusMultipleHiStatus; }
		set { statusMultipleHiStatus = value; WriteIfNotNull("StatusMultipleHiStatus", value); }
	}

	/// <summary>The status an expired response is set to.</summary>
	public int GetExpiredStatusId() => ReadInteger("ExpiredStatusId");

	/// <summary>Milliseconds after which a response expires.</summary>
	public int GetExpiryTime() => ReadInteger("ExpiryTime");

	public int GetDatabaseId() => ReadInteger("DatabaseId");

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		implosionLimit = ReadInteger("ImplosionLimit");
		deleteStatusMultiple = ReadBoolean("DeleteStatusMultiple");
		statusMultipleHiStatus = ReadInteger("StatusMultipleHiStatus");
	}

	public override TKeyVal<int>[] IntVariables => Merge(base.IntVariables,
		new TKeyVal<int>("ImplosionLimit", 5 * 60 * 1000), new TKeyVal<int>("StatusMultipleHiStatus", 0),
		new TKeyVal<int>("ExpiredStatusId", 0), new TKeyVal<int>("ExpiryTime", 24 * 60 * 60 * 1000), new TKeyVal<int>("DatabaseId", -1));

	public override TKeyVal<bool>[] BoolVariables => Merge(base.BoolVariables, new TKeyVal<bool>("DeleteStatusMultiple", false));

	public override TKeyVal<bool>[] Sections => Merge(base.Sections, new TKeyVal<bool>("profiles", false));
}
