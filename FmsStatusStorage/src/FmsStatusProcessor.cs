/*
 * Takes FMS status items for a zone, found by name or numeric id through the coordinator's status
 * recorder, and adds each item to that zone's status. When the add reports true, it raises a
 * status-changed event. Listeners subscribe through the event or through the Add/Remove listener
 * methods, and both routes update one delegate field through the same compare-exchange loops.
 * Lookup methods pass straight through to the recorder. Failures while handling an item are logged
 * as warnings and not rethrown.
 */
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using FmsStatusStorage;
using FmsStatusStorage.Events;
using FmsStatusStorage.Core;
using System;

internal sealed class FmsStatusProcessor : IFmsStatusEventProcessor, IEventProcessor, IDisposable
{
	private readonly StatusStorageCoordinator dataStorage;

	public FmsStatusProcessor(StatusStorageCoordinator dataStoragePointer)
	{
		// Seeding the field with an empty handler lets NewEvent invoke it without a null check
		// when nobody has subscribed.
		FmsStatusEvenHandler OnEventMethodEmpty = delegate (object sender, FmsStatusEventArgs e)
		{
		};

		statusChangedEvent = OnEventMethodEmpty;

		if (dataStoragePointer == null)
		{
			throw new BosMonArgumentNullException();
		}
		dataStorage = dataStoragePointer;
	}

	#region -------------- Private Members ------------------------------------------------------
	private event FmsStatusEvenHandler statusChangedEvent;

	private void AddEventHandler(FmsStatusEvenHandler newEventHandler)
	{
		FmsStatusEvenHandler oldEventHandler;
		FmsStatusEvenHandler eventHandlers;

		var temporaryFieldReference = statusChangedEvent;
		// Lock-free update: build the combined list from the value read, then publish it only if
		// the field still holds that value. If another thread changed it first, CompareExchange
		// returns the newer list and the loop retries from it, so concurrent adds are not lost.
		do
		{
			oldEventHandler = temporaryFieldReference;
			eventHandlers = (FmsStatusEvenHandler)Delegate.Combine(oldEventHandler, newEventHandler);
			temporaryFieldReference = System.Threading.Interlocked.CompareExchange(ref statusChangedEvent,
				eventHandlers, oldEventHandler);
		} while ((object)temporaryFieldReference != (object)oldEventHandler);
	}

	/// <summary>
	/// Same retry loop as AddEventHandler, using Delegate.Remove; a handler added twice is removed
	/// once per call.
	/// </summary>
	private void RemoveEventHandler(FmsStatusEvenHandler newEventHandler)
	{
		FmsStatusEvenHandler oldEventHandler;
		FmsStatusEvenHandler eventHandlers;

		var temporaryFieldReference = statusChangedEvent;
		do
		{
			oldEventHandler = temporaryFieldReference;
			eventHandlers = (FmsStatusEvenHandler)Delegate.Remove(oldEventHandler, newEventHandler);
			temporaryFieldReference = System.Threading.Interlocked.CompareExchange(ref statusChangedEvent,
				eventHandlers, oldEventHandler);
		} while ((object)temporaryFieldReference != (object)oldEventHandler);
	}
	#endregion

	#region ------------ Public Interface -------------------------------------------------------

	/// <summary>
	/// Custom accessors send event subscriptions through the same helpers as
	/// AddStatusChangedListener, so both routes share one invocation list.
	/// </summary>
	public event FmsStatusEvenHandler StatusChangedEvent
	{
		add
		{
			AddEventHandler(value);
		}
		remove
		{
			RemoveEventHandler(value);
		}
	}

	public void NewEvent(object sender, string zoneName, IFmsStatusItem item)
	{
		FmsStatus status = null;

		// Checked outside the try, so null arguments reach the caller instead of being logged.
		if ((zoneName == null) || (item == null))
		{
			throw new BosMonArgumentNullException();
		}

		// Exceptions from the lookup, the cast, the add or any subscribed handler are caught here,
		// logged, and the method returns normally.
		try
		{
			status = (FmsStatus)dataStorage.GetStatusRecorder().GetStatus(zoneName);

			if (status.AddFmsStatusItem(item))
			{
				statusChangedEvent(sender, new FmsStatusEventArgs(status, item));
			}
		}
		catch (Exception ex)
		{
			BosMonLog.WriteLine(LogSeverity.WARNING, StringResolver.Resolve(579937733), StringResolver.Resolve(579937119),
				StringResolver.Resolve(579937682) + ex.ToString());
			return;
		}
	}
	public void NewEvent(object sender, uint zoneId, IFmsStatusItem item)
	{
		FmsStatus status = null;

		// A zone id of 0 is rejected like a missing argument.
		if ((zoneId == 0) || (item == null))
		{
			throw new BosMonArgumentNullException();
		}

		try
		{
			// Unlike the name overload, this path uses GetOrCreateStatus.
			status = (FmsStatus)dataStorage.GetStatusRecorder().GetOrCreateStatus(zoneId);

			if (status.AddFmsStatusItem(item))
			{
				statusChangedEvent(sender, new FmsStatusEventArgs(status, item));
			}
		}
		catch (Exception ex)
		{
			BosMonLog.WriteLine(LogSeverity.WARNING, StringResolver.Resolve(579937733), StringResolver.Resolve(579937119),
				StringResolver.Resolve(579937682) + ex.ToString());
			return;
		}
	}
	public void AddStatusChangedListener(FmsStatusEvenHandler newEvent)
	{
		AddEventHandler(newEvent);
	}
	public void RemoveStatusChangedListener(FmsStatusEvenHandler newEvent)
	{
		RemoveEventHandler(newEvent);
	}

	public bool TryGetStatus(string zoneName, out IFmsStatus fmsStatus)
	{
		return dataStorage.GetStatusRecorder().TryGetStatus(zoneName, out fmsStatus);
	}

	public bool TryGetStatus(uint zoneId, out IFmsStatus fmsStatus)
	{
		return dataStorage.GetStatusRecorder().TryGetStatusById(zoneId, out fmsStatus);
	}

	public IFmsStatus[] GetAllStatuses()
	{
		return dataStorage.GetStatusRecorder().GetAllStatuses();
	}

	public IFmsStatus GetStatus(string zoneName)
	{
		return dataStorage.GetStatusRecorder().GetStatus(zoneName);
	}

	/// <summary>
	/// Uses GetOrCreateStatus, matching NewEvent by id, while the name overload uses GetStatus.
	/// </summary>
	public IFmsStatus GetStatus(uint zoneId)
	{
		return dataStorage.GetStatusRecorder().GetOrCreateStatus(zoneId);
	}
	#endregion

	public string Name => StringResolver.Resolve(579937102);

	public void Dispose()
	{
	}
}
