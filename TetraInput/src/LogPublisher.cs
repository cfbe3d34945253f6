/*
 * Each status or diagnostic event becomes a timestamped entry tagged with an integer type code, is
 * appended to a RingBuffer sized by the constructor, and is then passed to every subscribed
 * TelegramEventHandler. Subscriptions change through lock-free compare-and-swap loops on one
 * shared delegate field. Publish reads that field once, so handlers added or removed mid-publish
 * take effect from the next entry. Entry classes differ by payload: a bare NumberPair, or
 * subclasses carrying text, an exception, a value, a connection state, a session or a request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BosMon.Log;

/// <summary>
/// Objavljuje zapise dnevnika prijavljenim obradjivacima i cuva poslednje zapise u ogranicenom baferu.
/// </summary>
internal sealed class LogPublisher
{
    /// <summary>
    /// Multicast delegate holding all subscribers; null when there are none.
    /// </summary>
    private TelegramEventHandler _entryHandler;
    private RingBuffer<NumberPair> _entries;
    private readonly int _capacity;

    /// <summary>
    /// Inicijalizuje instancu <see cref="LogPublisher"/> klase koristeci zadati broj maksimalnih zapisa.
    /// </summary>
    /// <param name="capacity">Maksimalan broj zapisa koji se cuva.</param>
    public LogPublisher(int capacity)
    {
        _capacity = capacity;
        _entries = new RingBuffer<NumberPair>(capacity);
    }

    /// <summary>
    /// Prijavljuje obradjivac koji se poziva za svaki novi zapis.
    /// </summary>
    public void AddEntryHandler(TelegramEventHandler handler)
    {
        // CompareExchange swaps in the combined delegate only if the field still holds previous,
        // and it returns what the field held. If another thread changed the field meanwhile, the
        // loop retries from that newer value, so concurrent subscriptions are not lost.
        TelegramEventHandler current = _entryHandler;
        TelegramEventHandler previous;
        do
        {
            previous = current;
            TelegramEventHandler combined = (TelegramEventHandler) Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref _entryHandler, combined, previous);
        }
        while(!ReferenceEquals(current, previous));
    }

    /// <summary>
    /// Odjavljuje prethodno prijavljen obradjivac.
    /// </summary>
    public void RemoveEntryHandler(TelegramEventHandler handler)
    {
        TelegramEventHandler current = _entryHandler;
        TelegramEventHandler previous;
        do
        {
            previous = current;
            // Delegate.Remove drops the last matching occurrence and returns the list unchanged if
            // handler is absent. It returns null once the last handler is removed, which Publish
            // checks for.
            TelegramEventHandler reduced = (TelegramEventHandler) Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref _entryHandler, reduced, previous);
        }
        while(!ReferenceEquals(current, previous));
    }

    /// <summary>
    /// Vraca maksimalan broj zapisa koji se cuva. Vrednost se setuje u konstruktoru.
    /// </summary>
    public int GetCapacity()
    {
        return _capacity;
    }

    /// <summary>
    /// Vraca sacuvane zapise.
    /// </summary>
    public IEnumerable<NumberPair> GetEntries()
    {
        // Returns the buffer object itself, not a snapshot.
        return _entries;
    }

    private static long CurrentTimeMs()
    {
        // DateTime ticks are 100 ns, so 10000 ticks make a millisecond; for example, 25000 ticks
        // gives 2, because integer division truncates.
        return DateTime.UtcNow.Ticks / 10000L;
    }

    private void Publish(NumberPair entry)
    {
        // The entry is stored before any handler runs, so it is kept even if there are no handlers
        // or a handler throws.
        _entries.Add(entry);

        TelegramEventHandler handlers = _entryHandler;
        if(handlers == null)
        {
            return;
        }

        // Each delegate is invoked separately in its own try/catch so one failing handler does not
        // skip the rest; invoking the multicast delegate directly would stop at the first
        // exception.
        foreach(TelegramEventHandler handler in handlers.GetInvocationList())
        {
            try
            {
                handler(this, entry);
            }
            catch(Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262),
                    StringTable.GetString2(444657053), ex);
            }
        }
    }

    /// <summary>
    /// Each Log method stamps the current time and a fixed type code. The code, not the entry
    /// class, tells entries of the same class apart, as with 18 for connected and 19 for
    /// disconnected.
    /// </summary>
    public void LogStarted()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 27);
        Publish(entry);
    }

    public void LogStartedWithText(string text)
    {
        LabeledEntry entry = new LabeledEntry(CurrentTimeMs(), 29, text);
        Publish(entry);
    }

    public void LogStopped()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 28);
        Publish(entry);
    }

    public void LogWarning(string text)
    {
        LabeledEntry entry = new LabeledEntry(CurrentTimeMs(), 25, text);
        Publish(entry);
    }

    public void LogError(string text)
    {
        LabeledEntry entry = new LabeledEntry(CurrentTimeMs(), 26, text);
        Publish(entry);
    }

    /// <summary>
    /// Connection-state entries use codes 14, 15, 30 and 16 for the info, warning, notice and debug
    /// variants.
    /// </summary>
    public void LogContextInfo(IConnectionState state)
    {
        ContextLogEntry entry = new ContextLogEntry(CurrentTimeMs(), 14, state);
        Publish(entry);
    }

    public void LogContextWarning(IConnectionState state)
    {
        ContextLogEntry entry = new ContextLogEntry(CurrentTimeMs(), 15, state);
        Publish(entry);
    }

    public void LogContextNotice(IConnectionState state)
    {
        ContextLogEntry entry = new ContextLogEntry(CurrentTimeMs(), 30, state);
        Publish(entry);
    }

    public void LogReset()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 13);
        Publish(entry);
    }

    public void LogContextDebug(IConnectionState state)
    {
        ContextLogEntry entry = new ContextLogEntry(CurrentTimeMs(), 16, state);
        Publish(entry);
    }

    public void LogConnected()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 18);
        Publish(entry);
    }

    public void LogDisconnected()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 19);
        Publish(entry);
    }

    public void LogRegistered()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 21);
        Publish(entry);
    }

    public void LogUnregistered()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 22);
        Publish(entry);
    }

    public void LogSuspended()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 23);
        Publish(entry);
    }

    public void LogResumed()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 24);
        Publish(entry);
    }

    public void LogMessage(string text)
    {
        LabeledEntry entry = new LabeledEntry(CurrentTimeMs(), 12, text);
        Publish(entry);
    }

    public void LogInformation(string text)
    {
        LabeledEntry entry = new LabeledEntry(CurrentTimeMs(), 1, text);
        Publish(entry);
    }

    /// <summary>
    /// The exception entry (code 20) carries both the text and the exception object.
    /// </summary>
    public void LogException(string text, Exception exception)
    {
        ErrorLogEntry entry = new ErrorLogEntry(CurrentTimeMs(), 20, text, exception);
        Publish(entry);
    }

    public void LogValue(string text, int value)
    {
        IndexedFieldRecord entry = new IndexedFieldRecord(CurrentTimeMs(), 2, text, value);
        Publish(entry);
    }

    public void LogSync()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 3);
        Publish(entry);
    }

    public void LogIdle()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 4);
        Publish(entry);
    }

    public void LogBusy()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 5);
        Publish(entry);
    }

    public void LogReady()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 6);
        Publish(entry);
    }

    public void LogTimeout()
    {
        NumberPair entry = new NumberPair(CurrentTimeMs(), 17);
        Publish(entry);
    }

    /// <summary>
    /// Session entries use codes 7 to 10 for dropped, expired, executed and failed.
    /// </summary>
    public void LogDropped(IDeviceSession session)
    {
        DetailedRecord entry = new DetailedRecord(CurrentTimeMs(), 7, session);
        Publish(entry);
    }

    public void LogExpired(IDeviceSession session)
    {
        DetailedRecord entry = new DetailedRecord(CurrentTimeMs(), 8, session);
        Publish(entry);
    }

    public void LogExecuted(IDeviceSession session)
    {
        DetailedRecord entry = new DetailedRecord(CurrentTimeMs(), 9, session);
        Publish(entry);
    }

    public void LogFailed(IDeviceSession session)
    {
        DetailedRecord entry = new DetailedRecord(CurrentTimeMs(), 10, session);
        Publish(entry);
    }

    /// <summary>
    /// The only request-based entry; it uses code 11.
    /// </summary>
    public void LogSessionClosed(IDeviceRequest request)
    {
        ListingRecord entry = new ListingRecord(CurrentTimeMs(), 11, request);
        Publish(entry);
    }
}
