/*
 * Two operation descriptors whose GetVersion text reports their settings. OperationModeCommand
 * shows the numeric code that AiModeHelper gives for a mode, and FlaggedValue shows a flag and a
 * level.
 */
using System;
using BosMon.Exceptions;
using BosMon.Utils;
using TetraInput.Models;

internal sealed class OperationModeCommand : OperationBase
{
    public readonly OPERATION_MODE Mode;

    private readonly int _statusDigit;

    public OperationModeCommand (OPERATION_MODE opMode, bool hasOption = false) : base (hasOption)
    {
        _statusDigit = AiModeHelper.GetOperationCode(opMode);
        Mode = opMode;
    }

    public override string GetName() => "Operation mode: MS or DMO";

    public override string GetVersion() => string.Format("Operation mode: {0}", _statusDigit);
}

internal sealed class FlaggedValue : OperationBase
{
    public readonly bool Enabled;
    public readonly int Level;

    public FlaggedValue (bool enabled, int level, bool hasOption = false) : base (hasOption)
    {
        Enabled = enabled;
        Level = level;
    }

    public override string GetName() => "Operation mode: BS or DMO";

    /// <summary>
    /// Enabled prints as 1 or 0. For example, Enabled true with Level 2 gives "1 = BS, 2 = DMO".
    /// </summary>
    public override string GetVersion() => string.Format("{0} = BS, {1} = DMO", Convert.ToInt32(Enabled), Level);
}
