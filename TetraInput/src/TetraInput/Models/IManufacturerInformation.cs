/*
 * Timestamped record carrying one manufacturer information string for the device.
 */
namespace TetraInput.Models;

public interface IManufacturerInformation : IATBase
{
	string ManufacturerInformation { get; }
}
