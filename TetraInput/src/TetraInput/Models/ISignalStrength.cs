/*
 * Timestamped signal reading: RssidBm is nullable, while Ber is a plain integer.
 */
namespace TetraInput.Models;

public interface ISignalStrength : IATBase
{
	int? RssidBm { get; }

	int Ber { get; }
}
