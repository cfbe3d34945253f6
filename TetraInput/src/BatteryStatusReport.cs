/*
 * Parses a battery status response of the form "<power state>,<charge>" into a power state and a
 * charge percentage. ExecuteCommand receives the argument text and stores both fields, and
 * ToString formats them for display.
 */
using TetraInput.Models;

internal sealed class BatteryStatusReport : CommandProcessorBase, IBatteryStatus, IATBase
{
    private POWER_STATE powerState;
    /// <summary>
    /// -1 means the charge is not yet known; while it stays negative, ToString shows a fixed notice
    /// instead of a percentage.
    /// </summary>
    private int chargeValue = -1;

    public BatteryStatusReport() : base(false)
    {
    }

    public POWER_STATE PowerState => powerState;

    private void SetPowerState(POWER_STATE value)
    {
        powerState = value;
    }

    public int ChargeValue => chargeValue;

    private void SetChargeValue(int value)
    {
        chargeValue = value;
    }

    protected override string GetRequiredPrefix() => "TmoBsBatteryStatus";

    protected override OperationStatus ExecuteCommand(string args)
    {
        var parts = AtResponseBase.SplitCommaList(args);

        // For example, args "2,80" set state 2 and charge 80; int.Parse throws on a non-numeric
        // field.
        SetPowerState((POWER_STATE)int.Parse(parts[0]));
        SetChargeValue(int.Parse(parts[1]));

        return MarkProcessed();
    }

    public override string GetName() => "BOSMON.TMO_BS_BATTERY_STATUS";

    public override string GetVersion() => "Information about the battery.";

    public override string ToString()
    {
        if (ChargeValue >= 0)
        {
            return string.Format("{0} (Value {1}%)", PowerStateFormatter.DescribePowerState(PowerState), ChargeValue);
        }
        else
        {
            return "(Power supply charge value is not available)";
        }
    }
}
