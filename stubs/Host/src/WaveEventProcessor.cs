// Stand-in for the host program (the original is missing): the wave event processor no part provides.
using System.Collections.Generic;

using BosMon.Data;
using BosMon.Data.Processors;

namespace StandInHost {
	/// <summary>Keeps the registered wave sources and passes each wave event on to the WaveEvent handlers.</summary>
	public class WaveEventProcessor : IWaveEventProcessor {
		private readonly List<IWaveSource> m_sources = new List<IWaveSource>();

		public WaveEventProcessor(string name) {
			Name = name;
		}

		public string Name { get; private set; }

		public event WaveEventHandler WaveEvent;

		public void Register(IWaveSource s) { lock (m_sources) { m_sources.Add(s); } }
		public void Remove(IWaveSource s) { lock (m_sources) { m_sources.Remove(s); } }
		public IWaveSource[] WaveSources { get { lock (m_sources) { return m_sources.ToArray(); } } }

		public void NewEvent(object sender, WaveEventArgs e) {
			WaveEvent?.Invoke(sender, e);
		}

		public void Dispose() {
		}
	}
}
