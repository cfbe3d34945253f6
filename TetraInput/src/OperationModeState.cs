/*
 * Builds a request for an operation mode: the constructor converts the mode to a numeric code
 * once, and GetVersion splices that code in after the first field of a fixed colon-separated
 * string.
 */
using TetraInput.Models;

internal sealed class OperationModeState : OperationBase
{
    public readonly OPERATION_MODE Mode;

    private readonly int modeCode;

    public OperationModeState(OPERATION_MODE operationMode, bool writeControlTrace = false) : base(writeControlTrace)
    {
        modeCode = ModeConverter.ToModeCode(operationMode);
        Mode = operationMode;
    }
    public override string GetName()
    {
        return "U-TRANSMISSION REQUEST";
    }

    public override string GetVersion()
    {
        string packed = "0C:" + modeCode + ":80:34:00:00:00:01:80:87";

        return packed;
    }
}
