/*
 * Timestamped battery reading: the power source state plus an integer charge value.
 */
namespace TetraInput.Models;

public interface IBatteryStatus : IATBase
{
	POWER_STATE PowerState { get; }

	int ChargeValue { get; }
}
