/*
 * Power source states that IBatteryStatus reports, from running on battery to power fault.
 */
namespace TetraInput.Models;

public enum POWER_STATE
{
	OnBattery,
	BatteryConnectedNotPoweredByIt,
	NoBattery,
	PowerFault
}
