internal sealed partial class SendRequestEventArgs
{
    /// <summary>
    /// Stages of sending one request that the dispatcher reports (under its names: StartingProcessing, Success, Failure,
    /// DeviceNOK — the device answered, but not OK) and the host reports on.
    /// </summary>
    public enum SendStage
    {
        Started,
        StartingProcessing = Started,
        Sent,
        Success = Sent,
        Failed,
        Failure = Failed,
        DeviceNOK = Failed,
        Retrying,
        Waiting,
    }
}
