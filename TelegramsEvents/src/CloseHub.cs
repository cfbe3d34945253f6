using System;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;
using BosMon.Utils;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

/// <summary>
/// Keeps the registered live telegram socket handlers.
/// Telegrams are forwarded to all registered handlers and the handlers can be closed together.
/// </summary>
internal sealed class CloseHub
{
    /// <summary>
    /// This array holds added <code>LiveTelegramSocketHandler</code> instances.
    /// </summary>
    private volatile LiveTelegramSocketHandler[] _eventHandlers = null;
    /// <summary>
    /// A dedicated lock object, so outside code cannot take the same lock.
    /// </summary>
    private readonly object _lock = new object();

    /// <summary>
    /// Adds a <code>LiveTelegramSocketHandler</code>.
    /// </summary>
    public void Subscribe(LiveTelegramSocketHandler handler)
    {
        if (handler == null)
            throw new BosMonArgumentNullException(StringResolver.GetString(-1844668778));

        // The lock serializes writers only, so two concurrent Subscribe or Unsubscribe calls
        // cannot lose each other's change. Readers rely on the volatile field instead.
        lock (_lock)
            _eventHandlers = ArrayEx.AddItem<LiveTelegramSocketHandler>(_eventHandlers, handler, false);
    }

    /// <summary>
    /// Removes a <code>LiveTelegramSocketHandler</code>.
    /// </summary>
    public void Unsubscribe(LiveTelegramSocketHandler handler)
    {
        if (handler == null)
            throw new BosMonArgumentNullException(StringResolver.GetString(-1844668778));

        lock (_lock)
            _eventHandlers = ArrayEx.RemoveItem(_eventHandlers, handler);
    }

    /// <summary>
    /// Closes all registered <code>LiveTelegramSocketHandler</code>(s).
    /// </summary>
    /// <returns></returns>
    public Task CloseAllAsync()
    {
        // The field is read once into a local. Subscribe and Unsubscribe replace the array instead
        // of mutating it, so this snapshot stays stable while it is iterated without taking the
        // lock.
        LiveTelegramSocketHandler[] handlers = _eventHandlers;

        if ((handlers == null) || (handlers.Length == 0))
            return Task.CompletedTask;

        // All handlers are closed concurrently. CloseHandlerAsync catches and logs every
        // exception, so one failing handler does not fault the combined task.
        return Task.WhenAll(Array.ConvertAll<LiveTelegramSocketHandler, Task>(
            handlers,
            a => CloseHandlerAsync(a)
            ));
    }

    /// <summary>
    /// Sends a telegram to all registered <code>LiveTelegramSocketHandler</code>(s).
    /// </summary>
    /// <param name="source">Telegram to send.</param>
    /// <returns></returns>
    public Task SendAsync(ITelegram source)
    {
        LiveTelegramSocketHandler[] handlers = _eventHandlers;

        if ((handlers == null) || (handlers.Length == 0))
            return Task.CompletedTask;

        return Task.WhenAll(Array.ConvertAll<LiveTelegramSocketHandler, Task>(handlers, DeliverAsync));

        // Cancellation and disposal are swallowed silently, since a handler may be closing while a
        // telegram is in flight. Any other exception is logged, so the returned task never faults
        // because of a single handler.
        async Task DeliverAsync(LiveTelegramSocketHandler a)
        {
            // send telegram
            try
            {
                // No cancellation token is passed, so a slow handler holds up the task returned by
                // WhenAll until its send finishes.
                await a.SendTelegramAsync(source, default(CancellationToken)).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, StringResolver.GetString(-1844668913), StringResolver.GetString(-1844668727), StringResolver.GetString(-1844668685), ex);
            }
        }
    }

    /// <summary>
    /// Closes a <code>LiveTelegramSocketHandler</code> and logs errors.
    /// </summary>
    internal static async Task CloseHandlerAsync(LiveTelegramSocketHandler handler)
    {
        // close handler
        try
        {
            await handler.CloseAsync(CancellationToken.None).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringResolver.GetString(-1844668913), StringResolver.GetString(-1844668869), StringResolver.GetString(-1844668889), ex);
        }
    }
}
