/*
 * Turns status telegrams into vehicle status events. ProcessStatusTelegram looks up or creates the
 * vehicle for the telegram's address, wraps the vehicle and telegram in event arguments and passes
 * them to NewEvent. NewEvent first raises the pre-change event, where handlers may set Cancel. If
 * nothing cancels, it applies the telegram to the vehicle and raises the change event when the
 * apply reports true. Handler exceptions are logged and not rethrown, so processing goes on when a
 * subscriber fails, and vehicle lookup, sources and timestamps are delegated to the owning
 * service.
 */
using System;

using BosMon;
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Log;

using VehicleStatusManager.Models;

internal sealed class VehicleStatusProcessor : IVehicleStatusEventProcessor
{
    public event VehicleStatusEvenHandler PreStatusChangedEvent;
    public event VehicleStatusEvenHandler StatusChangedEvent;

    private readonly VehicleStatusService        _root;

    public VehicleStatusProcessor(VehicleStatusService root)
    {
        // A null owner is rejected at construction because every lookup below goes through it.
        _root = root ?? throw new BosMonArgumentNullException("Root");
    }

    public void RaisePreStatusChanged(object sender, VehicleStatusEventArgs arguments)
    {
        if (arguments == null)          throw new BosMonArgumentNullException("NEW EVENT: Arguments");

        try
        {
            PreStatusChangedEvent?.Invoke(sender, arguments);
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.Error, "VehicleStatusEventProcessor::NewEvent", "PreStatusChangedEvent", e);
        }
    }

    public void NewEvent(object sender, VehicleStatusEventArgs arguments)
    {
        // Null arguments throw before any handler runs; failures inside the try blocks below are
        // only logged.
        if (arguments == null)          throw new BosMonArgumentNullException("NEW EVENT: Arguments");

        try
        {
            PreStatusChangedEvent?.Invoke(sender, arguments);
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.Error, "VehicleStatusEventProcessor::NewEvent", "PreStatusChangedEvent", e);
        }

        // Any pre-change handler can veto the update by setting Cancel; the vehicle is then left
        // untouched and no change event is raised.
        if (arguments.Cancel)   return;

        try
        {
            // The cast requires the item to be a VehicleWithStatus, and StatusChangedEvent fires
            // only when ApplyTelegram returns true; a failed cast or apply is logged like a
            // handler exception.
            if (((VehicleWithStatus)arguments.Item).ApplyTelegram(arguments.Status))
                StatusChangedEvent?.Invoke(sender, arguments);
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.Error, "VehicleStatusEventProcessor::NewEvent", "StatusChangedEvent", e);
        }
    }

    public void ProcessStatusTelegram(object sender, StatusTelegram telegram)
    {
        if (telegram == null)       throw new BosMonArgumentNullException("NEW STATUS TELEGRAM:: Telegram");

        // LOOK UP VEHICLE BASED ON THE TELEGRAM ADDRESS

        var target      = new VehicleStatusEventArgs((IVehicleWithStatus)_root.GetVehicleRegistry().GetOrCreateVehicle(telegram.Address, null, null), telegram);

        // Routing through NewEvent gives telegrams the same pre-change, cancel and apply sequence
        // as events raised directly.
        NewEvent(sender, target);
    }

    /// <summary>
    /// Raises only the change event, for the starting statuses a new vehicle was created with (they are already
    /// its statuses, so nothing is applied). A handler's exception is logged.
    /// </summary>
    public void RaiseInitialStatus(object sender, VehicleStatusEventArgs arguments)
    {
        try
        {
            StatusChangedEvent?.Invoke(sender, arguments);
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.Error, "VehicleStatusEventProcessor::RaiseInitialStatus", "StatusChangedEvent", e);
        }
    }

    /// <summary>
    /// Uses GetOrCreateVehicle with both extra arguments null, the same call ProcessStatusTelegram
    /// makes for incoming telegrams.
    /// </summary>
    public IVehicleWithStatus GetVehicle(string address) => _root.GetVehicleRegistry().GetOrCreateVehicle(address, null, null);

    public IVehicleWithStatus[] GetVehicles() => _root.GetVehicleRegistry().GetAllVehicles();

    public long GetUniqueTimestamp()
    {
        return BosMon.Instance.Host.GetUniqueTimestamp();
    }

    public ITelegramSource[] Sources        => _root.GetInputProvider().GetSources();
    public string Name                      => "Vehicle Data Status Processor";

    public void Dispose()
    { }
}
