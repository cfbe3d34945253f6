/// <summary>
/// An action that the BackgroundDispatcher runs once its due time (ticks) is past.
/// </summary>
internal interface DeferredAction
{
    long GetDueTime();

    void Execute();
}
