/*
 * Wraps another device session, taking its name and version from it, and starts disconnected.
 */
using BosMon.Exceptions;

internal sealed partial class DelegatingCommand : OperationBase
{
    public readonly IDeviceSession Source;
    public DelegatingCommand(IDeviceSession source) : base(false)
    {
        Source = source ?? throw new BosMonArgumentNullException();
        Disconnect();
    }

    public override string GetName()
    {
            return Source.GetName();
        }
    public override string GetVersion() => Source.GetVersion();

    /// <summary>
    /// Records the start time on the first call and treats empty input as processed. It connects
    /// when TryDispatch succeeds, with CompleteFailure passed for both callbacks, and otherwise
    /// reports the command as not its own.
    /// </summary>
    public override OperationStatus SendCommand(string command)
    {
        if (UtcTimestampBegin == 0L) MarkBeginNow();
        if (AtResponseBase.IsEmpty(command)) return MarkProcessed();
        if (AtResponseBase.TryDispatch(command, CompleteFailure, CompleteFailure)) return Connect();
        return MarkNotForMe();
    }
}
