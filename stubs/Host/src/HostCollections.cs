// Stand-in for the host program (the original is missing): the lists the host hands out.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

using BosMon;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Gui;
using BosMon.Prefs;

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

	/// <summary>The perspectives (no part creates one, so none until <see cref="Create"/>); activating one puts the open
	/// MDI windows it names back in their place, size and state.</summary>
	public class PerspectiveList : List<IPerspective>, IPerspectiveCollection {
		public event PerspectiveEventHandler PerspectiveChanged;

		public IPerspective Create() {
			Perspective p = new Perspective();
			Add(p);
			return p;
		}

		public void Activate(IPerspective perspective) {
			foreach (Form form in Instance.Host.GetMainFrm().MdiChildren) {
				BosMonFormConfiguration c = (perspective.Forms ?? new BosMonFormConfiguration[0]).FirstOrDefault(f => form is IBosMonMdiForm m && m.Configuration.Id == f.Id);
				if (c != null) { form.WindowState = c.WindowState; form.Location = c.WindowLocation; form.Size = c.WindowSize; }
			}
		}

		public IPerspective Get(int id) { return this.FirstOrDefault(p => p.Id == id); }
		public bool TryGet(int id, out IPerspective perspective) { return (perspective = Get(id)) != null; }
	}

	public class Perspective : IPerspective {
		public int Id { get; } = BosMon.Utils.Misc.CreateUID();
		public string Title { get; set; }
		public bool FormsFixed { get; set; }
		public BosMonFormConfiguration[] Forms { get; set; }
	}
}
