using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// A caller's turn at the command dispatcher, handed out by <see cref="MessageDispatcher"/>: ready once the worker makes
/// it current; its commands run one after another until it is disposed (released), reset or cancelled.
/// </summary>
internal sealed class PendingTransfer : IConnectionState, IDisposable
{
    private readonly MessageDispatcher dispatcher;
    private readonly TaskCompletionSource<PendingTransfer> ready = new TaskCompletionSource<PendingTransfer>(TaskCreationOptions.RunContinuationsAsynchronously);
    private TaskCompletionSource<OperationStatus> operation;
    private IDeviceSession session;
    private volatile bool cancelled;

    public PendingTransfer(MessageDispatcher dispatcher)
    {
        this.dispatcher = dispatcher;
    }

    public Task<PendingTransfer> GetReadyTask() => ready.Task;

    /// <summary>True once reset or cancelled: the worker skips it.</summary>
    public bool IsActive() => cancelled;

    public bool TrySignalReady() => !cancelled && ready.TrySetResult(this);

    /// <summary>The waiter gave up (its token was cancelled).</summary>
    public void Reset() => Cancel();

    public void Cancel()
    {
        cancelled = true;
        ready.TrySetCanceled();
        operation?.TrySetCanceled();
    }

    public void CompleteOperation(IDeviceSession completed, OperationStatus status)
    {
        if (ReferenceEquals(completed, session))
        {
            operation?.TrySetResult(status);
        }
    }

    /// <summary>
    /// Runs one command: true when it ended in success, false when the terminal refused it; a command the terminal
    /// left unanswered throws <see cref="DeviceIoException"/>. A null command is skipped.
    /// </summary>
    public async Task<bool> SendOneAsync(IDeviceSession command, CancellationToken cancellationToken)
    {
        if (command == null)
        {
            return true;
        }
        var completion = new TaskCompletionSource<OperationStatus>(TaskCreationOptions.RunContinuationsAsynchronously);
        session = command;
        operation = completion;
        if (cancelled)
        {
            throw new OperationCanceledException();
        }
        using (cancellationToken.Register(() => completion.TrySetCanceled()))
        {
            dispatcher.CompleteRequest(this, command);
            OperationStatus status = await completion.Task.ConfigureAwait(false);
            if (status == OperationStatus.Timeout)
            {
                throw new DeviceIoException(command);
            }
            return status == OperationStatus.Success;
        }
    }

    public async Task SendAllAsync(IEnumerable<IDeviceSession> commands, CancellationToken cancellationToken)
    {
        foreach (var command in commands)
        {
            await SendOneAsync(command, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>Runs the command and hands it to <paramref name="apply"/> as its answer, or default when it was refused.</summary>
    public async Task InvokeAsync<T>(IDeviceSession command, Action<T> apply, CancellationToken cancellationToken)
    {
        apply(await SendOneAsync(command, cancellationToken).ConfigureAwait(false) ? (T)command : default(T));
    }

    public void Dispose() => dispatcher.ReleaseRequest(this);
}
