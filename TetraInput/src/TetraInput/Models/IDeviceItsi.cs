/*
 * Timestamped device identity holding the ISSI text and an MCC/MNC string.
 */
namespace TetraInput.Models;

public interface IDeviceItsi : IATBase
{
	string Issi { get; }

	string MccMnc { get; }
}
