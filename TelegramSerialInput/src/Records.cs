// Written from their callers (RadioController, PelneNorSource, FrameDecoderSettings): the records the receiver
// controller hands on, its data event and the settings' mode.

/// <summary>A record of received data (ChannelData and its kin).</summary>
internal abstract class RecordBase
{
}

/// <summary>A record that a completed receiver command returns (SystemInfo, DebugToggleArgs).</summary>
internal abstract class RecordBase2
{
}

/// <summary>The debug state that a ToggleDebug command reports.</summary>
internal sealed class DebugToggleArgs : RecordBase2
{
	public readonly bool DebugEnabled;

	public DebugToggleArgs(bool debugEnabled)
	{
		DebugEnabled = debugEnabled;
	}
}

/// <summary>Data that the receiver sent unasked.</summary>
internal sealed class DataEventArgs : System.EventArgs
{
	public readonly RadioController.CommandType Command;
	public readonly RecordBase Data;

	public DataEventArgs(RadioController.CommandType command, RecordBase data)
	{
		Command = command;
		Data = data;
	}
}

internal enum ModeValue
{
	inherit,
	useDefaults,
	useSettingsFromThisPC,
	useSettingsFromCustomConfigurationStorage
}
