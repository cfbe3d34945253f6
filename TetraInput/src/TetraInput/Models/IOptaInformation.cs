/*
 * Timestamped record that carries a single Opta string for the device.
 */
namespace TetraInput.Models;

public interface IOptaInformation : IATBase
{
	string Opta { get; }
}
