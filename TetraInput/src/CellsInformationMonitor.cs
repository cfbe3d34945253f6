/*
 * Keeps a list of cells paired with GPS coordinates for one source, refreshed on each keep-alive
 * event of the source's device once Start has run. Each keep-alive runs one update cycle through
 * Misc.RunLoggedAsync. The cycle sends a GPS request and then a cell-list request over one queued
 * transfer, merges the reported cells by location area, and raises CellsInformationUpdate with the
 * source id. Start and Stop share the started flag under syncRoot, so the keep-alive handler is
 * hooked at most once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;

internal sealed class CellsInformationMonitor : ICellsInformationHandler
{
    private readonly TetraSource source;
    private readonly CommandDispatcher dispatcher;
    private readonly MessageDispatcher messageDispatcher;
    /// <summary>
    /// Guards only the started flag and the hooking or unhooking of the keep-alive handler, not the
    /// cells array.
    /// </summary>
    private readonly object syncRoot = new object();
    private LogPublisher sink;
    private bool started = false;
    /// <summary>
    /// Starts empty rather than null so MergeCell can loop over it on the first update; entries
    /// stay unique by location area.
    /// </summary>
    private CellAndLocationInformation[] cells = new CellAndLocationInformation[0];
    private CellsInformationUpdateEventHandler cellsInformationUpdate = null;

    public CellsInformationMonitor(TetraSource source, MessageDispatcher messageDispatcher, CommandDispatcher dispatcher)
    {
        if (source == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException(StringTable.GetString2(444650471));
        }

        this.source = source;

        if (dispatcher == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException(StringTable.GetString2(444650169));
        }

        this.dispatcher = dispatcher;

        if (messageDispatcher == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException(StringTable.GetString2(444650116));
        }

        this.messageDispatcher = messageDispatcher;
    }

    public event CellsInformationUpdateEventHandler CellsInformationUpdate
    {
        add
        {
            // Lock-free subscribe: combine with the value just read, and swap the result in only
            // if the field still holds that value; otherwise retry with the value another thread
            // stored.
            CellsInformationUpdateEventHandler attempt = cellsInformationUpdate;
            while (true)
            {
                var orig = attempt;
                var combined = (CellsInformationUpdateEventHandler)Delegate.Combine(orig, value);
                attempt = Interlocked.CompareExchange(ref cellsInformationUpdate, combined, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }

        remove
        {
            CellsInformationUpdateEventHandler attempt = cellsInformationUpdate;
            while (true)
            {
                var orig = attempt;
                // Removing a handler that was never added leaves the list unchanged; removing the
                // last one leaves the field null.
                var reduced = (CellsInformationUpdateEventHandler)Delegate.Remove(orig, value);
                attempt = Interlocked.CompareExchange(ref cellsInformationUpdate, reduced, orig);
                if ((object)attempt == (object)orig)
                    break;
            }
        }
    }

    public LogPublisher GetSink()
    {
        return sink;
    }

    public void SetSink(LogPublisher publisher)
    {
        sink = publisher;
    }

    /// <summary>
    /// Replaces in place the first entry whose LocationArea equals the item's and returns the same
    /// array; with no match the item goes to ArrayEx.Merge, whose result becomes the new array.
    /// Example: areas [5, 7] plus an item for area 7 overwrites index 1, while an item for area 9
    /// is merged.
    /// </summary>
    private static CellAndLocationInformation[] MergeCell(CellAndLocationInformation[] existing, CellAndLocationInformation item)
    {
        for (int index = 0; index < existing.Length; index++)
        {
            if (existing[index].CellInformation.LocationArea == item.CellInformation.LocationArea)
            {
                existing[index] = item;
                return existing;
            }
        }

        return BosMon.Utils.ArrayEx.Merge(existing, item);
    }

    private void UpdateCells(IGPSCoordinates coordinates, CellListResponse response)
    {
        // A null response or cell list leaves the stored cells unchanged; every reported cell gets
        // the same coordinates.
        if (response != null && response.GetCells() != null)
        {
            foreach (CellInformation cell in response.GetCells())
            {
                cells = MergeCell(cells, new CellAndLocationInformation(cell, coordinates.Coordinates));
            }
        }
    }

    private async void OnDeviceUpdated(object sender, EventArgs e)
    {
        await Misc.RunLoggedAsync(StringTable.GetString2(444650150), new Func<Task>(RunUpdateCycleAsync)).ConfigureAwait(false);
    }

    private async Task UpdateCycleAsync(CancellationToken cancellationToken)
    {
        // Both requests go through one queued transfer, so they are sent back to back, GPS first,
        // then the cell list, and the transfer is released after both; then the cells are merged
        // and the listeners told.
        using (PendingTransfer transfer = await messageDispatcher.EnqueueAsync(false, cancellationToken).ConfigureAwait(false))
        {
            // Index 0 must stay the GPS request and index 1 the cell list, because both are cast
            // by position below.
            IDeviceSession[] requests = new IDeviceSession[] { new GpsCoordinatesResponse(false), new CellListResponse(false) };
            foreach (IDeviceSession request in requests)
            {
                await transfer.SendOneAsync(request, cancellationToken).ConfigureAwait(false);
            }
            UpdateCells((IGPSCoordinates)requests[0], (CellListResponse)requests[1]);
        }
        // Runs after the transfer has been disposed, and fires even when no cells were reported.
        cellsInformationUpdate?.Invoke(this, source.Id);
    }

    public void Start()
    {
        lock (syncRoot)
        {
            if (started)
                return;

            started = true;
            source.GetDevice().AddKeepAliveHandler(new EventHandler(OnDeviceUpdated));
        }
    }

    public void Stop()
    {
        lock (syncRoot)
        {
            if (!started)
                return;
            started = false;
            // A new delegate for the same method and instance equals the one added in Start, so
            // this removes it.
            source.GetDevice().RemoveKeepAliveHandler(new EventHandler(OnDeviceUpdated));
        }
    }

    /// <summary>
    /// Adapts the cycle to the parameterless Func&lt;Task&gt; that RunLoggedAsync takes, so the
    /// cycle runs without cancellation.
    /// </summary>
    private Task RunUpdateCycleAsync()
    {
        return UpdateCycleAsync(CancellationToken.None);
    }
}
