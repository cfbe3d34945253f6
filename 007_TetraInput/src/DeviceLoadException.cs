using BosMon.Exceptions;


internal sealed class DeviceLoadException : BosMonIOException
{
	/// <summary>
	/// The second device detail is added only when non-empty. Otherwise a shorter message with a
	/// different closing text is used.
	/// </summary>
	public DeviceLoadException(IDeviceSession device) : base(string.IsNullOrEmpty(device.__n05de6cadeb14301466f5cb11()) ? (StringTable.GetString2(444647978) + device.__n2a9beaac4569e6f40530d7d7() + StringTable.GetString2(444648023)) : (StringTable.GetString2(444647978) + device.__n2a9beaac4569e6f40530d7d7() + StringTable.GetString2(444648041) + device.__n05de6cadeb14301466f5cb11() + StringTable.GetString2(444648014)))
	{
		this.device = device;
	}

	public IDeviceSession GetDevice()
	{
		return this.device;
	}

	private readonly IDeviceSession device;
}
