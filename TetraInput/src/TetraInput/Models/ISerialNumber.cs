/*
 * Timestamped record carrying the device serial number as a string.
 */
namespace TetraInput.Models;

public interface ISerialNumber : IATBase
{
	string SerialNumber { get; }
}
