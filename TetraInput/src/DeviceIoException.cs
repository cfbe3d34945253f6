/*
 * I/O exception whose message names the failing device session; it keeps the session so handlers
 * can reach it through GetDevice.
 */
using BosMon.Exceptions;


internal sealed class DeviceIoException : BosMonIOException
{
	public DeviceIoException(IDeviceSession device) : base(StringTable.GetString2(444647886) + device.GetName() + StringTable.GetString2(444647707))
	{
		this.device = device;
	}

	public IDeviceSession GetDevice()
	{
		return this.device;
	}

	private readonly IDeviceSession device;
}
