namespace BosMon.Data.Processors {
	/// <summary>
	/// Handler signature for the WaveEvent raised by IWaveEventProcessor; it carries the sender and
	/// the wave event data.
	/// </summary>
	public delegate void WaveEventHandler(object sender, WaveEventArgs e);

	/// <summary>
	/// Interface for WaveEvent processors.
	/// </summary>
	public interface IWaveEventProcessor : IEventProcessor {
		/// <summary>
		/// Register new WaveSource.
		/// </summary>
		void Register(IWaveSource s);
		/// <summary>
		/// Remove WaveSource.
		/// </summary>
		void Remove(IWaveSource s);
		/// <summary>
		/// Returns all registered WaveSources.
		/// </summary>
		IWaveSource[] WaveSources { get; }
		/// <summary>
		/// When implemented this is called by the event processor
		/// if a new event is raised.
		/// </summary>
		void NewEvent(object sender, WaveEventArgs e);
		/// <summary>
		/// The WaveEvent gets raised if a new wave event has
		/// been received.
		/// </summary>
		event WaveEventHandler WaveEvent;
	}
}
