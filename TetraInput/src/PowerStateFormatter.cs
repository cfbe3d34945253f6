/// <summary>
/// Turns a POWER_STATE into a short fixed name for the four listed states; any other value becomes
/// its integer as text.
/// </summary>
internal static class PowerStateFormatter
{
    public static string DescribePowerState(TetraInput.Models.POWER_STATE status) { switch (status) { case TetraInput.Models.POWER_STATE.OnBattery: return "OnBattery"; case TetraInput.Models.POWER_STATE.BatteryConnectedNotPoweredByIt: return "BatteryConnectedNotPowered"; case TetraInput.Models.POWER_STATE.NoBattery: return "NoBattery"; case TetraInput.Models.POWER_STATE.PowerFault: return "PowerFault"; default: return ((int)status).ToString(); } }
}
