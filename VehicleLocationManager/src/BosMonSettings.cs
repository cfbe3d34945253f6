/*
 * Holds the plug-in's settings as typed fields backed by a configuration store. Each setter
 * updates its field and writes the same key to storage at once. ReadConfiguration reloads every
 * field from storage after the base class has read its own part. The overridden Sections,
 * StringVariables and IntVariables declare the keys and their defaults, such as 300 for
 * telexpirationsecs, 86400 for preenint and 0 for cachem.
 */
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Utils;
using System;

internal sealed class BosMonSettings : BosMonConfiguration
{
	private SectionList m_sources;
	private int m_cacheId;
	private int m_tpsExpiration;
	private bool m_resetTimers;

	public BosMonSettings(IBosMonConfigurationStorage storage)
		: base(storage)
	{
	}

	public int[] GetSourceIds() => this.m_rxTelegramSources;

	public void SetSourceIds(int[] value)
	{
		// The ids are sorted in place so the controller can look them up with Array.BinarySearch;
		// a null array is stored as is.
		if (value != null) Array.Sort(value);
		this.m_rxTelegramSources = value;
		this.Write("SourceIds", ArrayEx.Concat(",", value));
	}

	private int[] m_rxTelegramSources;
	public SectionList GetSections() => this.m_sources;

	public int GetSourceLimit() => this.m_cacheId;

	public void SetSourceLimit(int value)
	{
		this.m_cacheId = value;
		this.Write("cachem", value);
	}

	public int GetPollInterval() => this.m_tpsExpiration;

	public void SetPollInterval(int value)
	{
		if (value < 0) throw new BosMonArgumentException();
		this.m_tpsExpiration = value;
		this.Write("telexpirationsecs", value);
	}

	public bool GetAlertsEnabled() => this.m_resetTimers;

	public void SetAlertsEnabled(bool value)
	{
		this.m_resetTimers = value;
		this.Write("reset", value);
	}

	public int GetRetentionSeconds() => this.m_pruneInterval;

	public void SetRetentionSeconds(int value)
	{
		// Zero is rejected as well as negative values, unlike SetPollInterval, which accepts zero.
		if (value <= 0) throw new ArgumentOutOfRangeException();

		this.m_pruneInterval = value;
		this.Write("preenint", value);
	}

	private int m_pruneInterval;

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();

		this.m_cacheId = this.ReadInteger("cachem");
		this.m_tpsExpiration = this.ReadInteger("telexpirationsecs");
		this.m_pruneInterval = this.ReadInteger("preenint");
		this.m_resetTimers = this.ReadBoolean("reset");
		this.m_rxTelegramSources = ArrayEx.ExplodeInt(',', this.ReadString("SourceIds"));
		this.m_sources = new SectionList(this.GetSection("VEHICLESOURCEENTRIES"));
		// A negative stored value is clamped to 0, the same lower bound that SetPollInterval
		// enforces.
		if (this.m_tpsExpiration < 0) this.m_tpsExpiration = 0;
	}

	public override void WriteConfiguration() => base.WriteConfiguration();

	public override TKeyVal<bool>[] Sections => new TKeyVal<bool>[]
	{
		new TKeyVal<bool>("VEHICLESOURCEENTRIES", true),
		new TKeyVal<bool>("reset", false)
	};

	public override TKeyVal<string>[] StringVariables => new TKeyVal<string>[]
	{
		new TKeyVal<string>("SourceIds", string.Empty)
	};

	public override TKeyVal<int>[] IntVariables => new TKeyVal<int>[]
	{
		new TKeyVal<int>("telexpirationsecs", 300),
		new TKeyVal<int>("preenint", 86400),
		new TKeyVal<int>("cachem", 0)
	};
}
