using System;
using System.Collections.Generic;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Processors;

/// <summary>
/// The plug-in's range alarm event processor: keeps the running range alarm handlers, hands each telegram of the
/// telegram processor to the handler of its source and raises the handlers' state changes as its own RangeAlarmEvent.
/// </summary>
internal sealed class TelegramAlarmRouter : IRangeAlarmEventProcessor
{
	private readonly WaveDemodController controller;
	private readonly HandlerCollection handlers;

	public TelegramAlarmRouter(WaveDemodController controller)
	{
		this.controller = controller;
		handlers = new HandlerCollection(this);
	}

	public string Name { get { return ResourceStrings.GetString(1302180830); } }

	public event RangeAlarmEventHandler RangeAlarmEvent;

	public IRangeAlarmHandlerCollection Handlers { get { return handlers; } }

	/// <summary>Registers the processor with the host and listens to the telegram processor.</summary>
	public void SubscribeTelegrams()
	{
		BosMon.Instance.Host.RegisterEventProcessor(Name, this);
		controller.GetTelegramEventProcessor().TelegramEvent += OnTelegram;
	}

	public void UnsubscribeTelegrams()
	{
		controller.GetTelegramEventProcessor().TelegramEvent -= OnTelegram;
		BosMon.Instance.Host.UnregisterEventProcessor(this);
	}

	private void OnTelegram(object sender, TelegramEventArgs e)
	{
		IRangeAlarmHandler handler;
		if (e.Telegram != null && handlers.TryGetValue(e.Telegram.SourceId, out handler))
			handler.AddTelegram(e.Telegram);
	}

	private void OnHandlerEvent(object sender, RangeAlarmEventArgs e)
	{
		RangeAlarmEvent?.Invoke(sender, e);
	}

	public void Dispose()
	{
		foreach (IRangeAlarmHandler handler in handlers.ToArray())
			handler.RangeAlarmEvent -= OnHandlerEvent;
	}

	/// <summary>Handlers keyed by their telegram source id; adding or removing one raises CollectionChanged.</summary>
	private sealed class HandlerCollection : IRangeAlarmHandlerCollection
	{
		private readonly TelegramAlarmRouter owner;
		private readonly List<IRangeAlarmHandler> list = new List<IRangeAlarmHandler>();

		public HandlerCollection(TelegramAlarmRouter owner)
		{
			this.owner = owner;
		}

		public event NotifyCollectionChangedEventHandler<IRangeAlarmHandler> CollectionChanged;

		public int Count { get { lock (list) { return list.Count; } } }
		public bool IsReadOnly { get { return false; } }

		public void Add(IRangeAlarmHandler item)
		{
			lock (list) { list.Add(item); }
			item.RangeAlarmEvent += owner.OnHandlerEvent;
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs<IRangeAlarmHandler>(NotifyCollectionChangedAction.Add, item));
		}

		public bool Remove(IRangeAlarmHandler item)
		{
			bool removed;
			lock (list) { removed = list.Remove(item); }
			if (removed)
			{
				item.RangeAlarmEvent -= owner.OnHandlerEvent;
				CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs<IRangeAlarmHandler>(NotifyCollectionChangedAction.Remove, item));
			}
			return removed;
		}

		public void Clear()
		{
			foreach (IRangeAlarmHandler item in ToArray())
				Remove(item);
		}

		public bool Contains(IRangeAlarmHandler item) { lock (list) { return list.Contains(item); } }
		public void CopyTo(IRangeAlarmHandler[] array, int arrayIndex) { lock (list) { list.CopyTo(array, arrayIndex); } }
		public IRangeAlarmHandler[] ToArray() { lock (list) { return list.ToArray(); } }

		public bool TryGetValue(int telegramSourceId, out IRangeAlarmHandler handler)
		{
			lock (list) { handler = list.Find(h => h.TelegramSourceId == telegramSourceId); }
			return handler != null;
		}

		public IEnumerator<IRangeAlarmHandler> GetEnumerator() { return ((IEnumerable<IRangeAlarmHandler>)ToArray()).GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
