/*
 * Resets vehicle statuses that have gone unchanged past a configured interval back to their
 * configured defaults. This runs on a background thread or on demand. StartWorker launches
 * WorkerLoop, which passes all registered vehicles to ProcessVehicles every 60 seconds, or sooner
 * when WakeMonitor signals. ProcessVehicles builds a replacement telegram for each stale status
 * and hands it to QueueOrProcess, which queues up to ten in a BatchState. On overflow, the work is
 * bracketed by Loading and LoadingFinished storage events. StartWorker and StopWorker serialize on
 * syncRoot and share the running flag and wakeEvent with the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BosMon;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;
using VehicleStatusManager.Core;
using VehicleStatusManager.Models;

internal sealed class StatusMonitor
{
    private Thread workerThread;

    /// <summary>
    /// StopWorker clears this and then sets wakeEvent, so the worker exits without waiting out its
    /// 60-second pause.
    /// </summary>
    private bool running;

    private readonly object syncRoot = new object();

    private readonly AutoResetEvent wakeEvent = new AutoResetEvent(false);

    private VehicleStatusService service;

    private MonitorSettings settings;

    private VehicleStatusProcessor processor;

    /// <summary>
    /// This is passed by ref so that changes to Pending and LoadingRaised reach the finally block
    /// in ProcessVehicles.
    /// </summary>
    private struct BatchState
    {
        public List<Tuple<VehicleWithStatus, StatusTelegram>> Pending;

        public VehicleStatusProcessor Sink;

        public int BatchLimit;

        public VehicleStatusService Source;

        /// <summary>
        /// This is set only when this batch raised Loading, so the finally block closes only an
        /// event it started.
        /// </summary>
        public bool LoadingRaised;
    }

    public StatusMonitor(VehicleStatusService service)
    {
        this.service = service ?? throw new BosMonArgumentNullException(ResourceCache.GetString(582220783));
        settings = service.GetConfigStore();
        processor = service.GetVehicleStatusProcessor();
    }

    private void WorkerLoop()
    {
        try
        {
            while (running)
            {
                VehicleWithStatus[] array = service.GetVehicleRegistry().GetAllVehicles();
                ProcessVehicles(array, 0, service, processor, settings);
                // An exception anywhere in the loop ends it after logging, and the thread stays
                // stopped until StartWorker runs again.
                wakeEvent.WaitOne(60000);
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, ResourceCache.GetString(582221715), ResourceCache.GetString(582221424), ex);
        }
    }

    /// <summary>
    /// Returns true only for a status that is older than threshold, differs from the default and is
    /// not exempt; a null list exempts nothing. Example: with default 1 and exempt {6}, an old
    /// status 3 gives true and an old status 6 gives false.
    /// </summary>
    public static bool ShouldReport(ushort[] exemptStatuses, ushort defaultStatus, long threshold, long timestamp, ushort status)
    {
        if (timestamp >= threshold)
        {
            return false;
        }
        if (status == defaultStatus)
        {
            return false;
        }
        if (exemptStatuses == null || Array.IndexOf(exemptStatuses, status) == -1)
        {
            return true;
        }
        return false;
    }

    public static void RaiseStaleStatusEvents(IEnumerable<VehicleWithStatus> vehicles, VehicleStatusProcessor processor, int source, MonitorSettings settings)
    {
        // Ticks are 100 ns, so milliseconds times 10000 converts the interval. A 60000 ms interval
        // puts the cutoff 600,000,000 ticks before now.
        long num = DateTime.Now.Ticks - settings.GetResetIntervalMs() * 10000L;
        uint num2 = 2u;
        foreach (VehicleWithStatus item in vehicles)
        {
            // Status1 is tested against the from-vehicle settings and Status2 against the
            // to-vehicle settings, so one vehicle can produce two events.
            if (ShouldReport(settings.GetKeepStatusesFromVehicle(), settings.GetDefaultStatusFromVehicle(), num, item.Status1.Timestamp, item.Status1.Status))
            {
                StatusTelegram statusTelegram = new StatusTelegram(BosMon.Instance.Host.GetUniqueTimestamp(), item.Status1.Address, item.Status1.Direction, num2, source, settings.GetDefaultStatusFromVehicle(), null);
                processor.RaisePreStatusChanged(item, new VehicleStatusEventArgs(item, statusTelegram));
            }
            if (ShouldReport(settings.GetKeepStatusesToVehicle(), settings.GetDefaultStatusToVehicle(), num, item.Status2.Timestamp, item.Status2.Status))
            {
                StatusTelegram statusTelegram = new StatusTelegram(BosMon.Instance.Host.GetUniqueTimestamp(), item.Status2.Address, item.Status2.Direction, num2, source, settings.GetDefaultStatusToVehicle(), null);
                processor.RaisePreStatusChanged(item, new VehicleStatusEventArgs(item, statusTelegram));
            }
        }
    }

    public static void ProcessVehicles(IEnumerable<VehicleWithStatus> vehicles, int source, VehicleStatusService service, VehicleStatusProcessor processor, MonitorSettings settings)
    {
        BatchState state = default(BatchState);
        state.Sink = processor;
        state.Source = service;
        state.BatchLimit = 10;
        state.LoadingRaised = false;
        long num = DateTime.Now.Ticks - settings.GetResetIntervalMs() * 10000L;
        uint num2 = 2u;
        state.Pending = new List<Tuple<VehicleWithStatus, StatusTelegram>>(state.BatchLimit);
        try
        {
            foreach (VehicleWithStatus item in vehicles)
            {
                if (item.Status1.Status != settings.GetDefaultStatusFromVehicle() && item.Status1.Timestamp < num && (settings.GetKeepStatusesFromVehicle() == null || Array.IndexOf(settings.GetKeepStatusesFromVehicle(), item.Status1.Status) < 0))
                {
                    StatusTelegram statusTelegram = new StatusTelegram(state.Sink.GetUniqueTimestamp(), item.Status1.Address, item.Status1.Direction, num2, source, settings.GetDefaultStatusFromVehicle(), null);
                    QueueOrProcess(item, statusTelegram, ref state);
                }
                if (item.Status2.Status != settings.GetDefaultStatusToVehicle() && item.Status2.Timestamp < num && (settings.GetKeepStatusesToVehicle() == null || Array.IndexOf(settings.GetKeepStatusesToVehicle(), item.Status2.Status) < 0))
                {
                    StatusTelegram statusTelegram2 = new StatusTelegram(state.Sink.GetUniqueTimestamp(), item.Status2.Address, item.Status2.Direction, num2, source, settings.GetDefaultStatusToVehicle(), null);
                    QueueOrProcess(item, statusTelegram2, ref state);
                }
            }
            // This handles batches of ten or fewer telegrams; after an overflow, Pending is
            // already null and this returns at once.
            FlushPending(ref state);
        }
        finally
        {
            // This runs even if processing throws, and only ends a Loading event that is still the
            // last storage event.
            if (state.LoadingRaised && state.Source.GetLastStorageEvent()?.Action == StorageEventArgs.STORAGE_EVENT.Loading)
            {
                state.LoadingRaised = false;
                state.Source.OnStorageChanged(new StorageEventArgs(StorageEventArgs.STORAGE_EVENT.LoadingFinished));
            }
        }
    }

    public bool IsRunning()
    {
        // The field is copied to a local so that StopWorker nulling it cannot interfere between
        // the check and the use.
        Thread thread = workerThread;
        if (thread != null)
        {
            return thread.IsAlive;
        }
        return false;
    }

    /// <summary>
    /// Resets now every status older than the interval to its default (the config page's Reset button).
    /// </summary>
    public void Reset()
    {
        ProcessVehicles(service.GetVehicleRegistry().GetAllVehicles(), 0, service, processor, settings);
    }

    public void WakeMonitor()
    {
        wakeEvent.Set();
    }

    public void StartWorker()
    {
        object obj = syncRoot;
        bool lockTaken = false;
        try
        {
            Monitor.Enter(obj, ref lockTaken);
            if (workerThread != null)
            {
                // Monitor locks are reentrant, so StopWorker can take syncRoot here and join the
                // old thread before a new one starts.
                StopWorker();
            }
            running = true;
            // This clears any leftover signal so the new loop's first wait is not skipped.
            wakeEvent.Reset();
            workerThread = new Thread(WorkerLoop);
            workerThread.IsBackground = true;
            workerThread.Start();
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(obj);
            }
        }
    }

    public void StopWorker()
    {
        object obj = syncRoot;
        bool lockTaken = false;
        try
        {
            Monitor.Enter(obj, ref lockTaken);
            running = false;
            wakeEvent.Set();
            if (workerThread != null)
            {
                // The join happens while syncRoot is held; WorkerLoop never takes that lock, so
                // the join completes once the current pass ends.
                workerThread.Join();
            }
            workerThread = null;
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(obj);
            }
        }
    }

    private static void FlushPending(ref BatchState state)
    {
        if (state.Pending == null)
        {
            return;
        }
        foreach (var item in state.Pending)
        {
            state.Sink.ProcessStatusTelegram(item.Item1, item.Item2);
        }
        state.Pending.Clear();
        // A null Pending switches QueueOrProcess to direct processing for the rest of the batch.
        state.Pending = null;
    }

    /// <summary>
    /// Example with BatchLimit 10 and 12 stale statuses: the first ten are queued. The eleventh
    /// raises Loading unless it is already the last event, then flushes the ten and is processed
    /// itself. The twelfth goes straight to the processor.
    /// </summary>
    private static void QueueOrProcess(VehicleWithStatus vehicle, StatusTelegram telegram, ref BatchState state)
    {
        if (state.Pending == null)
        {
            state.Sink.ProcessStatusTelegram(vehicle, telegram);
        }
        else if (state.Pending != null && state.Pending.Count < state.BatchLimit)
        {
            state.Pending.Add(new Tuple<VehicleWithStatus, StatusTelegram>(vehicle, telegram));
        }
        else
        {
            if (state.Source.GetLastStorageEvent()?.Action != StorageEventArgs.STORAGE_EVENT.Loading)
            {
                state.LoadingRaised = true;
                state.Source.OnStorageChanged(new StorageEventArgs(StorageEventArgs.STORAGE_EVENT.Loading));
            }
            FlushPending(ref state);
            state.Sink.ProcessStatusTelegram(vehicle, telegram);
        }
    }
}
