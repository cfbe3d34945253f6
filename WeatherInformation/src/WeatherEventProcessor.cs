/*
 * Holds a list of weather warnings and a reference-counted list of observed IDs, each guarded by a
 * lock on the list itself. Adding an ID already present raises its count; removing lowers it, and
 * the entry goes once its count is 1. Listeners hear only of IDs that actually appear or
 * disappear, and of every warning add or remove. Both events fire after the lock is released and
 * start with empty handlers, so raising them needs no null check.
 */
using BosMon.Data.Processors;
using BosMon.Exceptions;
using System;
using System.Collections.Generic;
using WeatherInformation;

internal sealed class WeatherEventProcessor : IWeatherWarningsEventProcessor
{
	#region Public Events

	public event EventHandler<WeatherWarningsModifiedEventArgs> WarningsModifiedEvent;

	#endregion

	#region Public Static Fields

	/// <summary>
	/// Public and not readonly; Name returns its current value.
	/// </summary>
	public static string processorName = "WEATHERWARNINGSID";

	#endregion

	#region Public Constructors

	public WeatherEventProcessor()
	{
		WarningsModifiedEvent = delegate
		{
		};
		_observedIdsModified = delegate
		{
		};

		_warnings = new List<IWeatherWarning>();
		_observedIds = new List<ObservedIdEntry>();
	}

	#endregion

	#region Private Member Variables

	private bool _isDisposed;
	private EventHandler<ObservedIdsModifiedEventArgs> _observedIdsModified;
	private List<ObservedIdEntry> _observedIds;
	private List<IWeatherWarning> _warnings;

	#endregion

	#region Event Subscriptions

	public void AddObservedIdsModifiedHandler(EventHandler<ObservedIdsModifiedEventArgs> handler)
	{
		_observedIdsModified += handler;
	}

	public void RemoveObservedIdsModifiedHandler(EventHandler<ObservedIdsModifiedEventArgs> handler)
	{
		_observedIdsModified -= handler;
	}

	#endregion

	#region Private Member Functions

	/// <summary>
	/// Linear search that also increments the match's count; the caller must hold the lock on
	/// _observedIds.
	/// </summary>
	private bool CheckForId(string id)
	{
		foreach (var listId in _observedIds)
			if (listId.Id == id)
			{
				listId.ReferenceCount++;
				return true;
			}

		return false;
	}

	/// <summary>
	/// Returns the first entry with that Id, or null, leaving the count alone.
	/// </summary>
	private ObservedIdEntry Find(string id)
	{
		ObservedIdEntry result = null;
		foreach (var listId in _observedIds)
			if (listId.Id == id)
			{
				result = listId;
				break;
			}

		return result;
	}

	#endregion

	#region IEventProcessor Members

	public string Name => processorName;

	#endregion

	#region IWeatherWarningsEventProcessor Members

	public string[] GetObservedIds()
	{
		lock (_observedIds)
		{
			// Returns null, not an empty array, when nothing is observed.
			if (_observedIds.Count == 0) return null;

			var tmp = new string[_observedIds.Count];
			for (var i = 0; i < _observedIds.Count; i++)
				tmp[i] = _observedIds[i].Id;

			return tmp;
		}
	}

	public void AddObservedIds(string[] ids)
	{
		var newIds = new List<string>();
		lock (_observedIds)
		{
			foreach (var idToCheck in ids)
			{
				// A null or empty ID throws mid-loop: earlier IDs of the same call stay added or
				// counted, and no event reports them.
				if (idToCheck == null || idToCheck == string.Empty) throw new BosMonArgumentNullException("ids");

				// A repeat, even within one call, only counts up. Example: ["A", "A"] leaves A
				// with count 2 and the event lists A once.
				if (CheckForId(idToCheck)) continue;

				_observedIds.Add(new ObservedIdEntry(idToCheck));
				newIds.Add(idToCheck);
			}
		}

		if (newIds.Count > 0) _observedIdsModified(this,
			new ObservedIdsModifiedEventArgs(ObservedIdsModifiedAction.Add, newIds.ToArray()));
	}

	public void RemoveObservedIds(string[] ids)
	{
		ObservedIdEntry observedWarningId;
		var removedObserverIds = new List<string>();
		lock (_observedIds)
		{
			foreach (var id in ids)
			{
				observedWarningId = Find(id);

				if (observedWarningId != null)
				{
					// Example: A added twice has count 2; one removal leaves 1 with no event, a
					// second removes it and reports A. Unknown IDs are skipped.
					if (observedWarningId.ReferenceCount > 1)
						observedWarningId.ReferenceCount--;
					else
					{
						_observedIds.Remove(observedWarningId);
						removedObserverIds.Add(id);
					}
				}
			}
		}

		if (removedObserverIds.Count > 0) _observedIdsModified(this,
			new ObservedIdsModifiedEventArgs(ObservedIdsModifiedAction.Remove, removedObserverIds.ToArray()));
	}

	public void Add(WeatherWarningsModifiedAction action, IWeatherWarning[] add)
	{
		switch (action)
		{
			case WeatherWarningsModifiedAction.Add:
			case WeatherWarningsModifiedAction.New:
				lock (_warnings)
				{
					// Duplicates are not checked; the caller's array is then passed unchanged to
					// the event.
					_warnings.AddRange(add);
				}

				WarningsModifiedEvent(this, new WeatherWarningsModifiedEventArgs(action, add));
				break;
			default:
				// Any other action throws before the list changes.
				throw new BosMonArgumentException(
					"Use function 'Remove(WeatherWarningsModifiedAction action, IWeatherWarning[] remove)' to remove the weather warnings.");
		}
	}

	public void Remove(WeatherWarningsModifiedAction action, IWeatherWarning[] remove)
	{
		if (action != WeatherWarningsModifiedAction.Obsolete &&
			action != WeatherWarningsModifiedAction.Remove)
			throw new BosMonArgumentException(
				"Use function 'Add(WeatherWarningsModifiedAction action, IWeatherWarning[] add)' to add the weather warnings.");

		lock (_warnings)
		{
			// List.Remove drops the first equal instance and ignores missing ones; the event fires
			// with the whole array regardless.
			foreach (var warning in remove) _warnings.Remove(warning);
		}

		WarningsModifiedEvent(this, new WeatherWarningsModifiedEventArgs(action, remove));
	}

	public IWeatherWarning[] GetWarnings()
	{
		lock (_warnings)
		{
			if (_warnings.Count == 0) return null;

			return _warnings.ToArray();
		}
	}

	#endregion

	#region IDisposable Members

	/// <summary>
	/// Only sets the flag; later calls return at once.
	/// </summary>
	public void Dispose()
	{
		if (_isDisposed) return;
		_isDisposed = true;

		GC.SuppressFinalize(this);
	}

	#endregion

	#region Nested Types

	private sealed class ObservedIdEntry
	{
		#region Public Constructors

		/// <summary>
		/// An entry starts at count 1, for the call that created it.
		/// </summary>
		public ObservedIdEntry(string id)
		{
			Id = id;
			ReferenceCount = 1;
		}

		#endregion

		#region Public Fields

		public string Id;
		public int ReferenceCount;

		#endregion
	}

	#endregion
}
