/// <summary>
/// Settings values of the POCSAG decoder, as ReadConfiguration/WriteConfiguration and the settings dialog use them.
/// </summary>
internal sealed partial class PocsagWaveDecoder
{
	public enum MessageFunction { Auto, Numeric, Alpha }

	public enum BaudRate { Baud512, Baud1200, Baud2400 }

	/// <summary>Alpha is 0, the default of "ProtoResult".</summary>
	public enum DecodeMode { Alpha, Numeric }
}
