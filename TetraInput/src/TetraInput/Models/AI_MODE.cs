/*
 * Air-interface modes: trunked, direct, dual-watch combinations, gateway and repeater.
 */
namespace TetraInput.Models;

public enum AI_MODE
{
	TMO,
	DMO,
	TMOWithDualWatchOfDMO,
	DMOWithDualWatchOfTMO,
	TMOAndDMO,
	DMOGateway,
	DMORepeater
}
