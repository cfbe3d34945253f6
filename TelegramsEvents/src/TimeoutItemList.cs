/*
 * Keeps a lock-guarded list of MciAudioPlayer items, raising an expired notification when an item
 * falls due and a disposed notification when a removed item asks for it. Add, Remove, Clear and
 * GetLimit take the lock on items and run listeners while still holding it. GetLimit is the
 * polling pass: it raises due items, removes failed ones and returns how many remain.
 */
using System;
using System.Collections.Generic;
using BosMon.Log;

/// <summary>
/// Synchronized list of audio players that reports players falling due
/// and players being disposed.
/// </summary>
internal sealed class TimeoutItemList : SynchronizedList<MciAudioPlayer>
{
	private event ContextEventHandler m_oItemExpired;
	private event ContextNotifyHandler m_oItemDisposed;
	private MessageActionProvider m_oActionProvider;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="oActionProvider">
	/// The action provider to keep.
	/// </param>
	public TimeoutItemList(MessageActionProvider oActionProvider)
	{
		// No-op handlers let the events be invoked with no subscriber attached.
		m_oItemExpired = (oSender, oArgs) => { };
		m_oItemDisposed = (oSender, oArgs) => { };
		m_oActionProvider = oActionProvider;
	}

	public void AddItemExpired(ContextEventHandler oHandler)
	{
		m_oItemExpired += oHandler;
	}

	public void RemoveItemExpired(ContextEventHandler oHandler)
	{
		m_oItemExpired -= oHandler;
	}

	public void AddItemDisposed(ContextNotifyHandler oHandler)
	{
		m_oItemDisposed += oHandler;
	}

	public void RemoveItemDisposed(ContextNotifyHandler oHandler)
	{
		m_oItemDisposed -= oHandler;
	}

	/// <summary>
	/// Mark an item as due and notify the listeners.
	/// </summary>
	private void RaiseItemExpired(MciAudioPlayer oItem)
	{
		// Called on the item before listeners run; listener exceptions are logged and do not reach
		// the caller.
		oItem.__n6efdb4530e2237ceef390a26();
		if (m_oItemExpired != null)
		{
			try
			{
				StatusEventArgs oArgs = new StatusEventArgs(oItem.GetSequence(), oItem.ToString());
				m_oItemExpired(this, oArgs);
			}
			catch (Exception oException)
			{
				BosMonLog.WriteLine(LogSeverity.Error, StringResolver.GetString(-1844662431), StringResolver.GetString(-1844662517), StringResolver.GetString(-1844662469) + oException.Message);
			}
		}
	}

	/// <summary>
	/// Dispose an item and notify the listeners if required.
	/// </summary>
	private void RaiseItemDisposed(MciAudioPlayer oItem)
	{
		// Read before Dispose and decides whether listeners hear of it; the item is disposed
		// either way.
		bool bNotify = oItem.__nafe49d8a8c5f034229460489();
		oItem.Dispose();
		if (bNotify)
		{
			try
			{
				StatusEventArgs oArgs = new StatusEventArgs(oItem.GetSequence(), oItem.ToString());
				m_oItemDisposed(this, oArgs);
			}
			catch (Exception oException)
			{
				BosMonLog.WriteLine(LogSeverity.Error, StringResolver.GetString(-1844662431), StringResolver.GetString(-1844662312), StringResolver.GetString(-1844662330) + oException.Message);
			}
		}
	}

	public override void Clear()
	{
		lock (items)
		{
			// RemoveAt(nInx--) keeps the index at 0, so every item is removed and disposed, first
			// to last.
			for (int nInx = 0; nInx < items.Count; nInx++)
			{
				MciAudioPlayer oItem = items[nInx];
				items.RemoveAt(nInx--);
				RaiseItemDisposed(oItem);
			}
		}
	}

	public override void Remove(int nId)
	{
		lock (items)
		{
			// Removes every item with that sequence; the decrement re-checks the slot that moved
			// down.
			for (int nInx = 0; nInx < items.Count; nInx++)
			{
				if (items[nInx].GetSequence() == nId)
				{
					MciAudioPlayer oItem = items[nInx];
					items.RemoveAt(nInx--);
					RaiseItemDisposed(oItem);
				}
			}
		}
	}

	public override void Remove(MciAudioPlayer oItem)
	{
		lock (items)
		{
			if (items.Contains(oItem))
			{
				// Disposal and notification happen before the item leaves the list; an item not in
				// the list is ignored.
				RaiseItemDisposed(oItem);
				items.Remove(oItem);
			}
		}
	}

	public override void Add(MciAudioPlayer oItem)
	{
		lock (items)
		{
			// A non-repeating item whose sequence is already listed is dropped; repeating items
			// may share a sequence.
			if (!oItem.GetRepeat() && ContainsId(oItem.GetSequence()))
			{
				return;
			}
			base.Add(oItem);
			// An item already due on arrival is raised at once, still under the lock.
			if (DateTime.Now.Ticks >= oItem.GetNextDueTicks())
			{
				RaiseItemExpired(oItem);
			}
		}
	}

	public override bool ContainsId(int nId)
	{
		lock (items)
		{
			foreach (MciAudioPlayer oItem in items)
			{
				if (oItem != null && oItem.GetSequence() == nId)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Raise due items, drop failed ones and return the remaining count.
	/// </summary>
	public override int GetLimit()
	{
		int nInx;
		MciAudioPlayer oItem;
		int nCount;
		long nNow = DateTime.Now.Ticks;

		nCount = 0;
		lock (items)
		{
			for (nInx = 0; nInx < items.Count; nInx++)
			{
				oItem = items[nInx];
				// The flag from __nafe49d8a8c5f034229460489 suppresses raising, while failure is
				// checked separately, so an item can be raised and removed in one pass; e.g. three
				// items with one failed return 2.
				if (!oItem.__nafe49d8a8c5f034229460489() && nNow >= oItem.GetNextDueTicks())
				{
					RaiseItemExpired(oItem);
				}
				if (oItem.IsFailed())
				{
					items.RemoveAt(nInx--);
					RaiseItemDisposed(oItem);
				}
			}
			nCount = items.Count;
		}
		return nCount;
	}
}
