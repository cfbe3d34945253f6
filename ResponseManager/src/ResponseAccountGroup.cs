/*
 * Holds a named, numbered group of response accounts as an observable list. Each list change sets
 * UtcTimestamp to the current UTC ticks and moves item-modified subscriptions, so removed accounts
 * are unhooked and added ones hooked. Their modification events are re-raised through the group's
 * own event with the group as sender. Serialization writes the timestamp as Unix time, the name
 * and the accounts.
 */
using System;
using System.Collections.Generic;

using BosMon;
using BosMon.UserManagement;
using BosMon.Collections;
using BosMon.Data.Serialization;

using ResponseManager;
using BosMon.Utils;

sealed class ResponseAccountGroup : LockedObservableList<IResponseAccount>, IResponseGroup
{
	public event ItemModifiedEventHandler<IResponseAccount> ObservableItemModifiedEvent;

	int id;
	string name;
	long utcTimestamp;

	public ResponseAccountGroup(int id, string name)
	{
		SetId(id);
		SetName(name);
		// Id and name are set before the handler is attached; UtcTimestamp stays 0 until the first
		// list change.
		OnModified += OnListModified;
	}

	public int Id
	{
		get
		{
			return id;
		}
	}

	protected void SetId(int value)
	{
		id = value;
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	protected void SetName(string value)
	{
		name = value;
	}

	public long UtcTimestamp
	{
		get
		{
			return utcTimestamp;
		}
	}

	protected void SetUtcTimestamp(long value)
	{
		utcTimestamp = value;
	}

	void OnListModified(object sender, BosMon.Collections.NotifyListChangedEventArgs<IResponseAccount> e)
	{
		SetUtcTimestamp(DateTime.UtcNow.Ticks);

		// Old items are unhooked before new ones are hooked, so an account appearing in both ends
		// up with exactly one subscription.
		if(e.OldItems != null)
		{
			foreach(IResponseAccount response in e.OldItems)
				response.ObservableItemModifiedEvent -= OnItemModified;
		}

		if(e.NewItems != null)
		{
			foreach(IResponseAccount response in e.NewItems)
				response.ObservableItemModifiedEvent += OnItemModified;
		}
	}

	/// <summary>
	/// Returns null when no account in the group matches.
	/// </summary>
	public IResponseAccount Get(IAccountSettings aAccount)
	{
		IResponseAccount response;
		TryGet(aAccount, out response);
		return response;
	}

	/// <summary>
	/// Linear search; != on these interface types compares references, so only the very same
	/// settings object matches and the first match wins.
	/// </summary>
	public bool TryGet(IAccountSettings aAccount, out IResponseAccount response)
	{
		foreach(IResponseAccount r in this)
		{
			if(r.UserAccount != aAccount)
				continue;

			response = r;
			return true;
		}

		response = null;
		return false;
	}

	void OnItemModified(object sender, ItemModifiedEventArgs<IResponseAccount> e)
	{
		// Forwarding is skipped when nothing listens to the group's event.
		if(ObservableItemModifiedEvent == null)
			return;

		ObservableItemModifiedEvent(this, e);
	}

	public void GetSerializedData(IBosMonSerializationWriter aData, IBosMonSerializationAdditionalInfo aAdditionalInformation)
	{
		aData.Begin();
		// The tick-based timestamp is converted to Unix time before writing.
		aData.Write(StringTable.Get(1770924428), Misc.ConvertToUnixTimestamp(UtcTimestamp, true));
		aData.Write(StringTable.Get(1770924516), Name);
		aData.Write(StringTable.Get(1770925656), (IEnumerable<IBosMonSerializable>)this, null); // List<IResponseAccount>
		aData.End();
	}

	public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo aAdditionalInformation)
	{
		return StringTable.Get(1770925672);
	}
}
