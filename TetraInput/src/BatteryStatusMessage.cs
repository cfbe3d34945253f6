/*
 * Parses the battery reply into a power state and a charge value, and formats them as a status
 * sentence. The base class matches the "+CBC:" prefix and calls ExecuteCommand.
 */
using BosMon;
using BosMon.Utils;
using System;
using TetraInput.Models;

// +CBC: 1, 58
internal sealed class BatteryStatusMessage : CommandProcessorBase, IBatteryStatus, IATBase
{

    TetraInput.Models.POWER_STATE powerState;
    /// <summary>
    /// -1 means no reply has been parsed yet; ToString reports the power-off text for any negative
    /// value.
    /// </summary>
    Int32 chargeValue = -1;


    #region -- Construction --


    public BatteryStatusMessage() : base(false)
    {
    }

    #endregion


    #region -- Properties - Public --
    public POWER_STATE PowerState
    {
        get
        {
            return powerState;
        }
    }

    private void SetPowerState(POWER_STATE value)
    {
        powerState = value;
    }

    public Int32 ChargeValue
    {
        get
        {
            return chargeValue;
        }
    }

    private void SetChargeValue(Int32 value)
    {
        chargeValue = value;
    }

    #endregion


    #region -- Methods - Protected --
    public override string GetName()
    {
        return "CBC?";
    }

    protected override OperationStatus ExecuteCommand(string text)
    {
        string[] parts;
        // For a body of "1, 58" the parts are "1" and "58", possibly with spaces; Int32.Parse
        // allows surrounding spaces, so the power state becomes 1 and the charge 58. Fewer than
        // two parts, or non-numeric text, throws.
        parts = AtResponseBase.SplitCommaList(text);

        SetPowerState((POWER_STATE)Int32.Parse(parts[0]));
        SetChargeValue(Int32.Parse(parts[1]));

        return MarkProcessed();
    }

    protected override string GetRequiredPrefix()
    {
        return "+CBC:";
    }

    #endregion

    /// <summary>
    /// The battery query, answered in the "+CBC:" format.
    /// </summary>
    public override string GetVersion()
    {
        return "AT+CBC?";
    }

    public override string ToString()
    {
        if (ChargeValue < 0)
        {
            return "Strömförsörjning är avslagen";
        }
        return string.Format("Batterinivån är {0}. Systemet har {1} procent kvar.", PowerStateFormatter.DescribePowerState(PowerState), ChargeValue);
    }
}
