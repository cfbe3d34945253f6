using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using WaveVisualisation;

/// <summary>
/// Shows the level of each wave source chosen on its page (WaveSourcePickerControl) in the status bar: a label and
/// a bar per source, fed by the wave processor's events and refreshed five times a second.
/// </summary>
internal sealed class WaveVisualisationController : IDisposable {

	public WaveVisualisationController(WaveVisualisationPlugin plugin) {
		this.plugin = plugin;
		this.settings = new WaveSourceSettings(plugin.ConfigurationStorage);
		this.waveProcessor = plugin.PluginHost.GetEventProcessor<IWaveEventProcessor>("WaveEventProcessor");
		this.page = new WaveSourcePickerControl(this);
		plugin.PluginHost.RegisterConfigPage(plugin.PluginName, plugin.PluginName, this.page);
		this.timer.Interval = 200;
		this.timer.Tick += this.OnTimerTick;
	}

	public WaveSourceSettings GetSettings() {
		return this.settings;
	}

	public IWaveEventProcessor GetWaveProcessor() {
		return this.waveProcessor;
	}

	public bool IsStarted() {
		return this.plugin.IsStarted();
	}

	public void Start() {
		this.CreateStatusItems();
		this.waveProcessor.WaveEvent += this.OnWaveEvent;
		this.timer.Start();
	}

	public void Stop() {
		this.timer.Stop();
		this.waveProcessor.WaveEvent -= this.OnWaveEvent;
		this.ClearStatusItems();
	}

	public void Dispose() {
		this.plugin.PluginHost.UnRegisterConfigPage(this.page);
		this.page.Dispose();
		this.timer.Dispose();
	}

	/// <summary>
	/// A label and a level bar per chosen source; a chosen source that is not registered shows its id.
	/// </summary>
	public void CreateStatusItems() {
		List<Level> levels = new List<Level>();
		foreach (int id in this.settings.GetSelectedIds()) {
			IWaveSource source = Array.Find(this.waveProcessor.WaveSources, s => s.Id == id);
			Level level = new Level { Id = id, Label = new ToolStripStatusLabel(source != null ? source.Description : id.ToString()), Bar = new ToolStripProgressBar() };
			level.Bar.Maximum = 32768;
			this.plugin.PluginHost.RegisterStatusItem(0, level.Label);
			this.plugin.PluginHost.RegisterStatusItem(0, level.Bar);
			levels.Add(level);
		}
		this.levels = levels.ToArray();
	}

	public void ClearStatusItems() {
		Level[] old = this.levels;
		this.levels = new Level[0];
		foreach (Level level in old) {
			this.plugin.PluginHost.UnRegisterStatusItem(level.Label);
			this.plugin.PluginHost.UnRegisterStatusItem(level.Bar);
			level.Label.Dispose();
			level.Bar.Dispose();
		}
	}

	/// <summary>
	/// Keeps the largest sample of the packet's channel since the last refresh.
	/// </summary>
	private void OnWaveEvent(object sender, WaveEventArgs e) {
		foreach (Level level in this.levels) {
			if (level.Id == e.Source.Id && e.Packet.BitsPerSample == 16) {
				int step = 2 * e.Packet.NumChannels;
				for (int i = 2 * e.Packet.Channel; i + 1 < e.Packet.Length; i += step)
					level.Value = Math.Max(level.Value, Math.Abs((int)BitConverter.ToInt16(e.Packet.Data, i)));
			}
		}
	}

	private void OnTimerTick(object sender, EventArgs e) {
		foreach (Level level in this.levels) {
			level.Bar.Value = level.Value;
			level.Value = 0;
		}
	}

	private sealed class Level {
		public int Id;
		public ToolStripStatusLabel Label;
		public ToolStripProgressBar Bar;
		public int Value;
	}

	private readonly WaveVisualisationPlugin plugin;
	private readonly WaveSourceSettings settings;
	private readonly IWaveEventProcessor waveProcessor;
	private readonly WaveSourcePickerControl page;
	private readonly Timer timer = new Timer();
	private volatile Level[] levels = new Level[0];
}
