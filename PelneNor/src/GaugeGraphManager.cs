/*
 * Shows a live signal-level gauge for each wave source in the host's status bar. Each gauge is a
 * status label paired with a progress bar. Wave events record a peak level on the matching entry,
 * and a 200 ms UI timer copies each stored level into its bar. The entries array is never changed
 * in place: every change builds a new array under a lock, so the event handler and the timer can
 * walk a snapshot without locking. Start registers the status items, subscribes to wave events and
 * starts the timer, and Stop reverses each of these steps.
 */
using System; using System.ComponentModel; using System.Collections.Generic; using System.Text; using System.Windows.Forms; using BosMon; using BosMon.Data; using BosMon.Data.Processors; using BosMon.Plugins; using BosMon.Exceptions; using PelneNor.Visualization; 
 
internal sealed class GaugeGraphManager : IWaveVisualizationHandler, IDisposable 
{
  /// <summary>
  /// Throws on a null processor or host. The timer is created here but does not tick until Start.
  /// </summary>
  public GaugeGraphManager(IWaveEventProcessor processor, IBosMonHost host)
  {
    if (processor == null)
      throw new BosMonArgumentNullException();
    if (host == null)
      throw new BosMonArgumentNullException();
    waveProcessor = processor;
    bosMonHost = host;
    InitializeTimer();
  }

  /// <summary>
  /// Holds one source's two status controls and its latest peak Level, which OnWaveEvent writes and
  /// OnTimerTick reads.
  /// </summary>
  private sealed class GaugeGraphEntry
  {
    public int sourceId;
    public ToolStripStatusLabel statusLabel;
    public ToolStripProgressBar progressBar;
    public GaugeGraphEntry(int id, ToolStripStatusLabel label, ToolStripProgressBar bar)
    {
      sourceId = id;
      statusLabel = label;
      progressBar = bar;
    }

    public int Level;
  }


  public void Dispose()
  {
    // Stop runs first so the items are unregistered and the handler detached before the controls
    // are disposed.
    Stop();
    updateTimer.Dispose();
    foreach(GaugeGraphEntry entry in entries)
    {
      entry.statusLabel.Dispose();
      entry.progressBar.Dispose();
    }
    entries = new GaugeGraphEntry[0];
  }

  /// <summary>
  /// Wywolywane przez silnik demodulujacy w watku demodulujacym na poczet aktualizowania wizualizacji.
  /// </summary>
  /// <param name="sender">Obiekt wywolujacy zdarzenie.</param>
  /// <param name="e">Informacje do zdarzenia.</param>
  private void OnWaveEvent(object sender, WaveEventArgs e)
  {
    // Four 16-bit samples are read 4 bytes apart, starting at byte Channel*2. The last one ends at
    // Channel*2+13. For channel 1 the offsets are 2, 6, 10 and 14, so the packet needs at least 16
    // bytes.
    int requiredLength = e.Packet.Channel * 2 + 14;

    // Only the first entry with a matching source id is updated, because the loop returns after
    // it.
    foreach(GaugeGraphEntry entry in entries)
    {
      if (entry.sourceId == e.Source.Id && e.Packet.Length >= requiredLength)
      {
        int sample0 = BitConverter.ToInt16(e.Packet.Data, e.Packet.Channel * 2);
        int sample1 = BitConverter.ToInt16(e.Packet.Data, e.Packet.Channel * 2 + 4);
        int sample2 = BitConverter.ToInt16(e.Packet.Data, e.Packet.Channel * 2 + 8);
        int sample3 = BitConverter.ToInt16(e.Packet.Data, e.Packet.Channel * 2 + 12);
        // The samples are widened to int before Math.Abs, so -32768 gives 32768, which equals the
        // bar's Maximum.
        entry.Level = Math.Max(Math.Max(Math.Abs(sample0), Math.Abs(sample1)), Math.Max(Math.Abs(sample2), Math.Abs(sample3)));
        return;
      }
    }
  }

  private void InitializeTimer()
  {
    updateTimer = new Timer();
    updateTimer.Interval = 200;
    updateTimer.Tick += new EventHandler(OnTimerTick);
  }

  private void OnTimerTick(object sender, EventArgs e)
  {
    try
    {
      // Taking a local snapshot keeps the loop on one array even if Add or Delete replaces the
      // entries meanwhile.
      GaugeGraphEntry[] current = entries;

      for(int i = 0; i < current.Length; i++)
      {
        GaugeGraphEntry entry = current[i];
        // An exception from any entry is swallowed, and the entries after it are not updated on
        // this tick.
        entry.progressBar.Value = entry.Level;
      }
    }
    catch(Exception)
    {
    }
  }

  public void AddGaugeGraph(int sourceId)
  {
    // This resource text is used when no wave source has the requested id.
    string description = ResourceStrings.GetString(1302182237);

    foreach(IWaveSource source in waveProcessor.WaveSources)
    {
      if (source.Id == sourceId)
      {
        description = source.Description;
        // A description of 20 characters keeps characters 0-7, then the resource separator, then
        // characters 14-19.
        if (description.Length > 16)
          description = description.Substring(0, 8) + ResourceStrings.GetString(1302182221) + description.Substring(description.Length - 6);
        break;
      }
    }
    ToolStripStatusLabel label = new ToolStripStatusLabel(description);
    ToolStripProgressBar progressBar = new ToolStripProgressBar();
    // The maximum is 32768 to match the largest Level that OnWaveEvent can produce.
    progressBar.Maximum = 32768;
    progressBar.Tag = sourceId;
    progressBar.AutoSize = false;
    progressBar.Size = new System.Drawing.Size(100, 17);
    lock(entriesLock)
    {
      // The entries array is rebuilt as a copy rather than appended to, so readers of the old
      // array are not disturbed.
      List <GaugeGraphEntry> list = new List<GaugeGraphEntry>(entries);
      list.Add(new GaugeGraphEntry(sourceId, label, progressBar));
      entries = list.ToArray();
    }

    // When the manager is stopped, the new items are registered later by Start instead.
    if (registered)
    {
      bosMonHost.RegisterStatusItem(0, label);
      bosMonHost.RegisterStatusItem(0, progressBar);
    }
  }

  public void DeleteGaugeGraph(int sourceId)
  {
    GaugeGraphEntry entry;
    List <GaugeGraphEntry> list;
    int index;

    lock(entriesLock)
    {
      list = new List<GaugeGraphEntry>(entries);
      // Add does not reject duplicate ids, so only the first entry with this id is removed.
      index = list.FindIndex(delegate(GaugeGraphEntry item) { return (item.sourceId == sourceId); });
      if (index < 0)
        return;

      entry = list[index];
      list.RemoveAt(index);
      entries = list.ToArray();
    }

    // The items are unregistered even when the manager is stopped.
    bosMonHost.UnRegisterStatusItem(entry.statusLabel);
    bosMonHost.UnRegisterStatusItem(entry.progressBar);

    entry.statusLabel.Dispose();
    entry.progressBar.Dispose();
  }

  public void Start()
  {
    // Calling Start a second time does nothing.
    if (!registered)
    {
      foreach(GaugeGraphEntry entry in entries)
      {
        bosMonHost.RegisterStatusItem(0, entry.statusLabel);
        bosMonHost.RegisterStatusItem(0, entry.progressBar);
      }

      // The subscription happens after every current item is registered.
      waveProcessor.WaveEvent += OnWaveEvent;

      updateTimer.Start();

      registered = true;
    }
  }

  public void Stop()
  {
    if (registered)
    {
      foreach(GaugeGraphEntry entry in entries)
      {
        bosMonHost.UnRegisterStatusItem(entry.statusLabel);
        bosMonHost.UnRegisterStatusItem(entry.progressBar);
      }

      waveProcessor.WaveEvent -= OnWaveEvent;

      updateTimer.Stop();

      registered = false;
    }
  }

  /// <summary>Procesor przetwarzajacy wezel danych.</summary>
  private IWaveEventProcessor waveProcessor;

  /// <summary>Referencja do glownego okna aplikacji.</summary>
  private IBosMonHost bosMonHost;

  /// <summary>Tablica zawierajaca obiekty statusu dla zrodel.</summary>
  private volatile GaugeGraphEntry[] entries = new GaugeGraphEntry[0];

  /// <summary>Zegar mierzacy czas dla aktualizowania wygladu statusu.</summary>
  private Timer updateTimer;

  /// <summary>Blokada na poczet tworzenia obiektow związanych z wizualizacja.</summary>
  private readonly object entriesLock = new object();

  /// <summary><c>true</c>, jesli obiekty obslugi beda zarejestrowane w aplikacji.</summary>
  private bool registered;
}
