/*
 * Exception for a device session that could not be loaded; the message names the device, and the
 * session is kept for GetDevice.
 */
using BosMon.Exceptions;


internal sealed class DeviceLoadException : BosMonIOException
{
	/// <summary>
	/// The description is wrapped into the message only when it is neither null nor empty;
	/// otherwise the message closes right after the name.
	/// </summary>
	public DeviceLoadException(IDeviceSession device) : base(string.IsNullOrEmpty(device.GetDescription()) ? (StringTable.GetString2(444647978) + device.GetName() + StringTable.GetString2(444648023)) : (StringTable.GetString2(444647978) + device.GetName() + StringTable.GetString2(444648041) + device.GetDescription() + StringTable.GetString2(444648014)))
	{
		this.device = device;
	}

	public IDeviceSession GetDevice()
	{
		return this.device;
	}

	private readonly IDeviceSession device;
}
