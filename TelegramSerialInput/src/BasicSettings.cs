using BosMon.Prefs;

/// <summary>
/// Settings holding an enabled flag.
/// </summary>
internal sealed class BasicSettings : DecoderSettings, ConfigSnapshot, IBosMonConfigurationTemplate
{
	/// <summary>
	/// Starts true, the same default that BoolVariables declares for this key.
	/// </summary>
	private bool isEnabled = true;

	public BasicSettings()
	{
	}

	public BasicSettings(IBosMonConfigurationStorage storage) : base(storage)
	{
	}

	/// <summary>
	/// Gets whether the settings are enabled
	/// </summary>
	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	/// <summary>
	/// Sets whether the settings are enabled and writes the flag to the configuration storage
	/// </summary>
	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
		// The flag is written at once. WriteConfiguration writes it again with the rest.
		this.WriteIfNotNull(StringTable.Get(-1339912873), value);
	}

	/// <summary>
	/// Copies parameters from another instance of BasicSettings to this one
	/// </summary>
	public void CopyFrom(BasicSettings rhs)
	{
		// The flag is copied before the base settings, whose copy writes the configuration.
		this.isEnabled = rhs.isEnabled;
		base.CopyFrom(rhs);
	}

	public override void ReadConfiguration()
	{
		base.ReadConfiguration ();
		// Reading replaces the field's initial true with the stored flag.
		this.isEnabled = ReadBoolean( StringTable.Get(-1339912873) );
	}

	public override void WriteConfiguration()
	{
		base.WriteConfiguration ();
		// Uses the same string key as FrameDecoderSettings, with its own value.
		this.Write(StringTable.Get(-1339912542), StringTable.Get(-1339912772));
		this.Write(StringTable.Get(-1339912873), isEnabled);
	}

	public override TKeyVal<string>[] StringVariables
	{
		get
		{
			TKeyVal<string>[] arr = new TKeyVal<string>[]
			{
				new TKeyVal<string> ( StringTable.Get(-1339912542), StringTable.Get(-1339912772)),
			};

			return ( Merge( arr, base.StringVariables ) );
		}
	}

	public override TKeyVal<bool>[] BoolVariables
	{
		get
		{
			TKeyVal<bool>[] arr = new TKeyVal<bool>[]
			{
				new TKeyVal<bool> ( StringTable.Get(-1339912873), true),
			};

			return ( Merge( arr, base.BoolVariables ) );
		}
	}
}
