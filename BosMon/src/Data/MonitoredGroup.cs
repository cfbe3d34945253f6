using System.Collections.Generic;
using BosMon.Exceptions;

namespace BosMon.Data {
	
	/// <summary>
	/// An instance of a subset of monitored sources of various types operated together. <br/>
	/// Items of the group implement IMonitoredSource.
	/// </summary>
	public class MonitoredGroup : IMonitoredGroup {

		/// <summary>
		/// Items of the group.
		/// </summary>
		public readonly List<IMonitoredSource> Items = new List<IMonitoredSource>();

		/// <summary>
		/// Name of the monitored group.
		/// </summary>
		public readonly string Name;

		/// <summary>
		/// Contructor. <br/>
		/// If name is not given throws a BosMonArgumentNullException.
		/// </summary>
		/// <param name="name">Name of the monitored group.</param>
		public MonitoredGroup(string name) {
			// An empty name is rejected the same way as a null name, so every group has a
			// non-empty Name.
			if(string.IsNullOrEmpty(name)) {
				throw new BosMonArgumentNullException();
			}
			Name = name;
		}

		string IMonitoredGroup.Name => Name;

		IReadOnlyList<IMonitoredSource> IMonitoredGroup.Items => Items;

		/// <summary>
		/// Gets the state of all the items as a bit field. <br/>
		/// The enum MonitoredSourcesState is a Flags enumeration.
		/// </summary>
		/// <returns>Returns the state as a bit field of type MonitoredSourcesState.</returns>
		public MonitoredSourcesState GetItemsState() {
			// States other than Running, Starting and Stopped set no flag, so they do not affect
			// the result.
			bool stopped = false, running = false, starting = false;

			foreach(IMonitoredSource item in Items) {
				switch(item.SourceState) {
					case SourceState.Running:
						running = true;
						break;
					case SourceState.Starting:
						starting = true;
						break;
					case SourceState.Stopped:
						stopped = true;
						break;
				}
			}
			// if some items are running
			if(running) {
				// AND if some items are either stopped or starting return "Part of the devices is running"
				if(stopped || starting) {
					return MonitoredSourcesState.SomeRunning;
				}
			}
			// if some items are either stopped or starting return "Stopped"
			if(stopped || starting) {
				// Starting counts as stopped, so a group where nothing is running yet is reported
				// as Stopped.
				return MonitoredSourcesState.Stopped;
			}
			// if some items are running return "Running"
			if(running) {
				return MonitoredSourcesState.Running;
			}
			// default = stopped
			return MonitoredSourcesState.Stopped;
		}
	}
}
