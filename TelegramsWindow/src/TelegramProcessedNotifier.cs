/*
 * Raises an event carrying the window id and its telegram when a telegram view has been processed.
 * The plugin's windows are reported as this processor's sources. RaiseTelegramProcessed does
 * nothing when no handler is attached, and it passes the form as the event sender.
 */
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using System;

internal sealed class TelegramProcessedNotifier : ITelegramProcessedEventProcessor, IEventProcessor, IDisposable
{
    private readonly TelegramsPlugin plugin;

    private bool disposed;

    public TelegramProcessedNotifier(TelegramsPlugin plugin)
    {
        this.plugin = plugin ?? throw new BosMonArgumentNullException(ResourceStrings.GetString(-2076587452));
    }

    public static string processorName = ResourceStrings.GetString(-2076587447);

    public event EventHandler<TelegramProcessedEventArgs> TelegramProcessedEvent;

    public void RaiseTelegramProcessed(TelegramsForm form, ITelegramView view)
    {
        // Copying the delegate to a local before the null check means a handler removed on another
        // thread cannot turn the call into a null invocation.
        EventHandler<TelegramProcessedEventArgs> handler = this.TelegramProcessedEvent;
        if (handler == null)
        {
            return;
        }

        handler.Invoke(form, new TelegramProcessedEventArgs(form.Id, view.GetTelegram()));
    }

    public string Name
    {
        get { return processorName; }
    }

    public ITelegramProcessedSource[] Sources
    {
        get
        {
            return this.plugin.GetWindows();
        }
    }

    public void Dispose()
    {
        if (!this.disposed)
        {
            this.disposed = true;
            GC.SuppressFinalize(this);
        }
    }
}
