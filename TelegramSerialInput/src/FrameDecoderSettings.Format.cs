/// <summary>
/// The other half of FrameDecoderSettings (written from the dialogs that call it): where the frames come from and
/// in which format, kept in memory with the dialog's other choices.
/// </summary>
internal sealed partial class FrameDecoderSettings
{
	public enum SourceMode
	{
		SharedMemory,
		File,
		Sim
	}

	public enum TelegramFormat
	{
		Binary,
		AsciiString,
		HexString,
		Custom
	}

	private SourceMode sourceMode;

	public FrameDecoderSettings()
	{
	}

	public FrameDecoderSettings(BosMon.Prefs.IBosMonConfigurationStorage storage) : base(storage)
	{
	}

	public TelegramFormat Format { get; set; }

	public SourceMode GetSourceMode() => sourceMode;

	public void SetSourceMode(SourceMode value) => sourceMode = value;
}
