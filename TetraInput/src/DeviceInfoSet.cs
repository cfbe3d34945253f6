/// <summary>
/// Holds the device's version, manufacturer, model, serial and ITSI records together in one mutable
/// object.
/// </summary>
internal sealed class DeviceInfoSet
{
	public TetraInput.Models.IDeviceVersion Version;

	public TetraInput.Models.IManufacturerInformation Manufacturer;

	public TetraInput.Models.IModelInformation Model;

	public TetraInput.Models.ISerialNumber Serial;

	public TetraInput.Models.IDeviceItsi Itsi;
}
