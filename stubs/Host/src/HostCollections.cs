// Stand-in for the host program (the original is missing): the lists the host hands out.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using BosMon.Collections;
using BosMon.Data;

namespace StandInHost {
	/// <summary>A list that reports adds and removes through CollectionChanged.</summary>
	public class ObservedList<T> : Collection<T>, INotifyCollectionChanged<T> {
		public event NotifyCollectionChangedEventHandler<T> CollectionChanged;

		protected override void InsertItem(int index, T item) {
			lock (this) { base.InsertItem(index, item); }
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs<T>(NotifyCollectionChangedAction.Add, item));
		}

		protected override void RemoveItem(int index) {
			T item;
			lock (this) { item = this[index]; base.RemoveItem(index); }
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs<T>(NotifyCollectionChangedAction.Remove, item));
		}

		public T[] ToArray() {
			lock (this) { return this.ToList().ToArray(); }
		}
	}

	public class TelegramSourceCollection : ObservedList<ITelegramSource>, ITelegramSourceCollection {
		public bool TryGetValue(int id, out ITelegramSource source) {
			source = ToArray().FirstOrDefault(s => s.Id == id);
			return source != null;
		}
	}

	public class TelegramInputProviderCollection : ObservedList<ITelegramInputProvider>, ITelegramInputProviderCollection {
	}

	/// <summary>The monitored sources and groups (groups: none are registered through the host).</summary>
	public class MonitoredSources : IMonitoredSourcesManager, IMonitoredSourceCollection, IMonitoredGroupCollection {
		private readonly List<IMonitoredSource> m_sources = new List<IMonitoredSource>();
		private readonly List<IMonitoredGroup> m_groups = new List<IMonitoredGroup>();

		public IMonitoredSourceCollection Sources { get { return this; } }
		public IMonitoredGroupCollection Groups { get { return this; } }

		public void Add(IMonitoredSource item) { lock (m_sources) { m_sources.Add(item); } }
		public bool Remove(IMonitoredSource item) { lock (m_sources) { return m_sources.Remove(item); } }
		public bool Contains(IMonitoredSource item) { lock (m_sources) { return m_sources.Contains(item); } }
		public bool Contains(int sourceId) { IMonitoredSource s; return TryGetValue(sourceId, out s); }
		public IMonitoredSource this[int index] { get { lock (m_sources) { return m_sources[index]; } } }

		public bool TryGetValue(int sourceId, out IMonitoredSource source) {
			lock (m_sources) { source = m_sources.FirstOrDefault(s => s.MonitoredSourceId == sourceId); }
			return source != null;
		}

		public IEnumerator<IMonitoredSource> GetEnumerator() {
			lock (m_sources) { return m_sources.ToList().GetEnumerator(); }
		}

		/// <summary>Running when all run, SomeRunning when some do, else Stopped.</summary>
		public MonitoredSourcesState GetItemsState() {
			IMonitoredSource[] all;
			lock (m_sources) { all = m_sources.ToArray(); }
			int running = all.Count(s => s.SourceState == SourceState.Running);
			return running == 0 ? MonitoredSourcesState.Stopped : running == all.Length ? MonitoredSourcesState.Running : MonitoredSourcesState.SomeRunning;
		}

		public bool Contains(IMonitoredGroup item) { return m_groups.Contains(item); }
		IEnumerator<IMonitoredGroup> IMonitoredGroupCollection.GetEnumerator() { return m_groups.GetEnumerator(); }
		IMonitoredGroup IMonitoredGroupCollection.this[int index] { get { return m_groups[index]; } }
	}
}
