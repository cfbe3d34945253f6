/// <summary>
/// Command the monitored source's start and stop requests hand to the database worker of <see cref="TelegramStorage2"/>.
/// </summary>
internal enum WorkerCommand
{
    NotInitialized,
    Start,
    Stop
}

/// <summary>
/// Directions of status changes that <see cref="StatusTelegramRelay"/> copies onto the telegram processor.
/// </summary>
internal static class _CopyStatusConfig
{
    [System.Flags]
    public enum COPY_DIRECTION
    {
        NONE = 0,
        RECEIVED = 1,
        SENT = 2
    }
}
