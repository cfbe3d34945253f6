/*
 * Timestamped record carrying a single version string for the device.
 */
namespace TetraInput.Models;

public interface IDeviceVersion : IATBase
{
	string Version { get; }
}
