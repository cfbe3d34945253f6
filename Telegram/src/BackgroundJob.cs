/*
 * Abstract base for an asynchronous job owned by a TelegramBotSource, with a deadline and an
 * attempt counter. Subclasses implement ExecuteAsync and move the job between states with
 * Activate, Suspend, Resume, Finish and Fail. Each of these raises StateChanged only when the
 * state actually changes. No order of transitions is enforced beyond that equality check.
 * IncrementAttempt is the point where an expired deadline stops further attempts by throwing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Exceptions;

internal abstract class BackgroundJob : IExpirable
{
    protected readonly TelegramBotSource owner;
    private long mStartOffset;
    private long mEndOffset;
    protected readonly DateTime deadline;
    private CommandResult mState;
    private int mAttemptCount;

    /// <summary>
    /// Kept private, so outside code subscribes only through the add and remove methods. Handlers
    /// run synchronously on the thread that makes the transition.
    /// </summary>
    private event EventHandler<ResponseEventArgs> StateChanged;

    public abstract Task<CommandResult> ExecuteAsync(CancellationToken cancellationToken);

    public BackgroundJob(TelegramBotSource source, long startOffset, DateTime deadline)
    {
        // A null source fails construction at once instead of surfacing later when a subclass uses
        // owner.
        owner = source ?? throw new BosMonArgumentNullException();
        SetStartOffset(startOffset);
        this.deadline = deadline;
        SetAttemptCount(0);
    }

    /// <summary>
    /// Returns the same field that the constructor and SetStartOffset write.
    /// </summary>
    public long GetChatId()
    {
        return mStartOffset;
    }

    protected void SetStartOffset(long value)
    {
        mStartOffset = value;
    }

    public long EndOffset
    {
        get { return mEndOffset; }
    }

    protected void SetEndOffset(long value)
    {
        mEndOffset = value;
    }

    public CommandResult CurrentState()
    {
        return mState;
    }

    /// <summary>
    /// Finished and Failed are the two terminal states; Active, Suspended and Resumed all count as
    /// not completed.
    /// </summary>
    public bool IsCompleted()
    {
        return mState == CommandResult.Finished || mState == CommandResult.Failed;
    }

    protected void SetState(CommandResult value)
    {
        mState = value;
    }

    public int AttemptCount()
    {
        return mAttemptCount;
    }

    public void SetAttemptCount(int value)
    {
        mAttemptCount = value;
    }

    public void AddStateChangedHandler(EventHandler<ResponseEventArgs> handler)
    {
        StateChanged += handler;
    }

    public void RemoveStateChangedHandler(EventHandler<ResponseEventArgs> handler)
    {
        StateChanged -= handler;
    }

    protected void IncrementAttempt()
    {
        // The comparison uses local DateTime.Now. Once it passes the deadline the count is left
        // unchanged and the exception propagates to the caller.
        if (DateTime.Now > deadline)
            throw new BosMonIOException(ResourceStrings2.GetString(694527554));

        int attempts = AttemptCount();
        SetAttemptCount(attempts + 1);
    }

    protected CommandResult Finish()
    {
        // Repeating the current state returns early, so handlers see one event per real change.
        if (CurrentState() == CommandResult.Finished)
            return CurrentState();

        SetState(CommandResult.Finished);
        StateChanged?.Invoke(this, new ResponseEventArgs(this, CurrentState()));
        return CurrentState();
    }

    protected CommandResult Activate()
    {
        if (CurrentState() == CommandResult.Active)
            return CurrentState();

        SetState(CommandResult.Active);
        StateChanged?.Invoke(this, new ResponseEventArgs(this, CurrentState()));
        return CurrentState();
    }

    protected CommandResult Suspend()
    {
        if (CurrentState() == CommandResult.Suspended)
            return CurrentState();

        SetState(CommandResult.Suspended);
        StateChanged?.Invoke(this, new ResponseEventArgs(this, CurrentState()));
        return CurrentState();
    }

    protected CommandResult Resume()
    {
        if (CurrentState() == CommandResult.Resumed)
            return CurrentState();

        SetState(CommandResult.Resumed);
        StateChanged?.Invoke(this, new ResponseEventArgs(this, CurrentState()));
        return CurrentState();
    }

    protected CommandResult Fail(Exception exception)
    {
        if (CurrentState() == CommandResult.Failed)
            return CurrentState();

        SetState(CommandResult.Failed);
        StateChanged?.Invoke(this, new ResponseEventArgs(this, CurrentState()));
        return CurrentState();
    }
}
