/*
 * Supplies a device session for each radio state, and each factory method returns a new object of
 * a fixed type. CreateModeRequest wraps the requested mode in an OperationModeState.
 * SwitchModeAsync sends the PTT-state session and returns that same object as the mode. IsAllowed
 * returns false, Adjust caps a window at 118, and performance information is reported as
 * displayed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using TetraInput.Models;

internal sealed class SepuraOperationModeFactory : OperationModeBase
{
    public override string Describe()
    {
        return StringTable.GetString2(444658582);
    }

    public override IDeviceSession CreateStandbyState()
    {
        return new DeviceSerial();
    }

    public override IDeviceSession CreateActiveState()
    {
        return new ItsiInfo();
    }

    public override IDeviceSession CreatePttState()
    {
        return new AiModeMessage(false);
    }

    public override IDeviceSession CreateDmoState()
    {
        return new OptaInfo();
    }

    public override IDeviceSession GetNextState()
    {
        return new ToggleOption(true, false);
    }

    public override bool IsAllowed()
    {
        return false;
    }

    public override IDeviceSession CreateModeRequest(OPERATION_MODE mode)
    {
        return new OperationModeState(mode, false);
    }

    /// <summary>Reads the mode the radio reports (null when the query fails).</summary>
    public override async Task<IOperationMode> SwitchModeAsync(PendingTransfer transfer, int timeoutMs, CancellationToken cancellationToken)
    {
        IDeviceSession mode = CreatePttState();
        // Only the cancellation token reaches SendOneAsync. A false result yields null rather than
        // an exception.
        return await transfer.SendOneAsync(mode, cancellationToken).ConfigureAwait(false) ? (IOperationMode)mode : null;
    }

    public override string BuildCommand(string ownIssi, string groupId)
    {
        // Only the SSI part of ownIssi is returned, and groupId is ignored.
        return TetraInput.Utils.TsiUtils.GetSsi(ownIssi);
    }

    public override IDeviceSession CreateOffState()
    {
        return new BatteryStatusMessage();
    }

    public override int Adjust(int window)
    {
        // For example, 200 becomes 118 and 50 stays 50.
        return Math.Min(window, 118);
    }

    public override bool DisplayPerformanceInformations()
    {
        return true;
    }
}
