/*
 * Holds a single decoder mode and stores it in the configuration storage as an integer, using
 * ToInt32 and FromInt32 to map between the enum and the codes 0 to 3. ReadConfiguration and
 * WriteConfiguration extend the base versions, and the IntVariables and StringVariables lists add
 * this class's entries, with their defaults, to the base lists through Merge.
 */
using BosMon.Prefs;

/// <summary>
/// Settings holding the decoder mode.
/// </summary>
internal sealed partial class FrameDecoderSettings : DecoderSettings, ConfigSnapshot, IBosMonConfigurationTemplate
{
	private ModeValue mode;

	/// <summary>
	/// Gets the mode
	/// </summary>
	public ModeValue GetMode()
	{
		return mode;
	}

	/// <summary>
	/// Sets the mode and writes it to the configuration storage
	/// </summary>
	public void SetMode(ModeValue value)
	{
		mode = value;
		// Stores the integer code rather than the enum, so ReadConfiguration can decode it; for
		// example useSettingsFromThisPC is written as 2.
		this.WriteIfNotNull(StringTable.Get(-1339912600), ToInt32(value));
	}

	/// <summary>
	/// Copies parameters from another instance of FrameDecoderSettings to this one
	/// </summary>
	public void CopyFrom(FrameDecoderSettings rhs)
	{
		// The mode is set first, so it is already in place when base.CopyFrom runs.
		this.mode = rhs.GetMode();
		base.CopyFrom(rhs);
	}

	private ModeValue FromInt32(int val )
	{
		switch( val )
		{
			case 0: return ModeValue.inherit;
			case 1: return ModeValue.useDefaults;
			case 2: return ModeValue.useSettingsFromThisPC;
			case 3: return ModeValue.useSettingsFromCustomConfigurationStorage;
			// Any stored code outside 0 to 3, such as 7 or -1, falls back to inherit instead of
			// failing the read.
			default: return ModeValue.inherit;
		}
	}

	private int ToInt32( ModeValue val )
	{
		switch( val )
		{
			case ModeValue.inherit: return 0;
			case ModeValue.useDefaults: return 1;
			case ModeValue.useSettingsFromThisPC: return 2;
			case ModeValue.useSettingsFromCustomConfigurationStorage: return 3;
		}
		// Reached only for a value that matches none of the four named cases, such as an integer
		// cast to ModeValue.
		throw new BosMon.Exceptions.BosMonInternalException();
	}

	public override void ReadConfiguration()
	{
		base.ReadConfiguration ();
		this.mode = FromInt32( ReadInteger( StringTable.Get(-1339912600) ) );
	}

	public override void WriteConfiguration()
	{
		base.WriteConfiguration ();
		this.Write(StringTable.Get(-1339912600), ToInt32(mode));
		this.Write(StringTable.Get(-1339912542), StringTable.Get(-1339912577));
	}

	public override TKeyVal<int>[] IntVariables
	{
		get
		{
			// The default of 0 decodes to inherit in FromInt32.
			TKeyVal<int>[] arr = new TKeyVal<int>[]
			{
				new TKeyVal<int>( StringTable.Get(-1339912600), 0),
			};

			return ( Merge( arr, base.IntVariables ) );
		}
	}

	public override TKeyVal<string>[] StringVariables
	{
		get
		{
			TKeyVal<string>[] arr = new TKeyVal<string>[]
			{
				new TKeyVal<string> ( StringTable.Get(-1339912542), StringTable.Get(-1339912577)),
			};

			return ( Merge( arr, base.StringVariables ) );
		}
	}
}
