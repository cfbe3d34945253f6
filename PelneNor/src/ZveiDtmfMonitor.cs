/*
 * Pairs ZVEI telegrams from the receiver's ZveiReceiver detectors with a DTMF telegram that
 * follows them, and turns runs of sample frames into DTMF alarm telegrams. RestoreDuration
 * subscribes OnTelegramEvent to this module's own event and to each ZveiReceiver, then starts a
 * background thread; ClearState undoes both. OnZveiTelegram and OnDtmfTelegram only store
 * telegrams under m_telegramLock and signal the two AutoResetEvents. ThreadProc does the waiting:
 * it emits a mixed ZveiDtmfTelegram when a DTMF is present, or a ZVEI-only one once the configured
 * DTMF delay passes.
 */
using System;
using System.Threading;
using BosMon;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Prefs;
using BosMon.Log;

sealed class ZveiDtmfMonitor : SourceConfiguration
{
    #region Fields
    /// <summary>
    /// Set only by shifting m_zveiTelegram2 down when a telegram with the same address follows it,
    /// so both copies share one DTMF.
    /// </summary>
    private ZveiTelegram m_zveiTelegram1;
    /// <summary>
    /// Most recent held ZVEI telegram, waiting for a DTMF or for the delay to run out.
    /// </summary>
    private ZveiTelegram m_zveiTelegram2;
    /// <summary>
    /// Clock tick when the matching slot was filled; ThreadProc adds the DTMF delay to it.
    /// </summary>
    private long m_tickTelegram1;
    private long m_tickTelegram2;
    private DtmfTelegram m_dtmfTelegram;
    private bool m_thread_run;
    private Thread m_thread;
    /// <summary>
    /// Last qualifying frame and the sample count where it was seen or last emitted; together they
    /// enforce consecutive counts.
    /// </summary>
    private SymbolSample m_telegramFrame;
    private uint m_telegramSampleCountStart;
    private AutoResetEvent m_event_zvei_dtmf = new AutoResetEvent(false);
    private AutoResetEvent m_event_dtmf = new AutoResetEvent(false);
    /// <summary>
    /// Guards the telegram slots and their ticks, which are shared between the event handlers and
    /// ThreadProc.
    /// </summary>
    private object m_telegramLock = new object();
    #endregion Fields

    #region Constructors (1)
    public ZveiDtmfMonitor(IBosMonConfigurationStorage config)
        : base(config, false)
    {
    }
    #endregion Constructors

    #region Properties (1)
    public override string SourceDescription
    {
        get
        {
            IWaveSource source = this.FindWaveSource();
            if (source != null)
            {
                return(source.Description + " (DTMF 5 ZVEI)");
            }
            return("Demod WAV GALSALIX");
        }
    }
    #endregion Properties

    #region [Rest of] Methods

    public override uint GetModuleId()
    {
        return 65535u;
    }

    public override void RestoreDuration()
    {
        // Handlers are attached before the thread starts; a ZVEI arriving in between only sets the
        // event, which the new thread then finds signaled.
        this.RegisterTelegramProducers();
        this.StartThread();
    }

    public override void ClearState()
    {
        // DeRegisterTelegramProducers walks GetReceiver().GetDetectors(), so it is skipped without
        // a receiver; the thread is stopped either way.
        if (this.GetReceiver() != null)
        {
            this.DeRegisterTelegramProducers();
        }
        this.StopThread();
    }

    protected override void OnSourceChanged(object sender, TelegramBatchArgs e)
    {
        // Only batches whose clearMask is 1 are read; e.Priority gives how many entries are
        // examined, and setMask serves as the sample count.
        if (e.clearMask != 1)
        {
            return;
        }
        for (int o = 0; o < e.Priority; o++)
        {
            if (e.Items[o].Frequency > 14)
            {
                this.HandlePagerFrame(e.Items[o], e.setMask, e.Timestamp);
                continue;
            }
        }
    }
    /// <summary>
    /// A symbol is emitted only when the same frequency shows in consecutive sample counts, and the
    /// first sighting only records it. Example: frequency 17 at counts 40 and 41 emits "a" at 41.
    /// Because the start moves to the current count after each emission, a symbol held over 40, 41
    /// and 42 emits at both 41 and 42.
    /// </summary>
    public void HandlePagerFrame(SymbolSample frame, uint sampleCount, long timestamp)
    {
        // Weak frames are dropped without touching the tracked frame, so with the start at 40, a
        // weak frame at 41 and a strong one at 42 restarts tracking at 42.
        if (frame.Amplitude < 2)
        {
            return;
        }
        else if (this.m_telegramFrame.Frequency != frame.Frequency || this.m_telegramSampleCountStart != sampleCount - 1)
        {
            // A new frequency or a gap in counts restarts tracking and emits nothing; in uint
            // arithmetic, count 0 matches only a start of uint.MaxValue.
            this.m_telegramFrame = frame;
            this.m_telegramSampleCountStart = sampleCount;
            return;
        }
        else
        {
            string strMessage;
            switch (frame.Frequency)
            {
                // The tone letters ZveiDtmfTelegram accepts (a-e); '*' is the E tone.
                case 16:
                    strMessage = DtmfTelegram.CIVIL3ALARM;
                    break;
                case 17:
                    strMessage = DtmfTelegram.FIREALARM;
                    break;
                case 18:
                    strMessage = DtmfTelegram.TESTALARM;
                    break;
                case 19:
                    strMessage = DtmfTelegram.CIVIL1ALARM;
                    break;
                case 20:
                    strMessage = DtmfTelegram.CIVIL2ALARM;
                    break;
                // A frequency outside 16..20, such as 15, gives a null message, and nothing is
                // passed on for it.
                default:
                    strMessage = null;
                    break;
            }
            if (strMessage != null)
            {
                this.OnDtmfSymbol(strMessage);
            }
            this.m_telegramSampleCountStart = sampleCount;
            return;
        }
    }

    private void OnDtmfSymbol(string strMessage)
    {
        // Nothing is built while no handler is attached; once registered, OnTelegramEvent is among
        // the handlers, so this telegram also reaches the pairing logic.
        if (this.settings != null)
        {
            DtmfTelegram telegram = new DtmfTelegram(Instance.Host.GetUniqueTimestamp(), strMessage,
                0, this.Id, null);
            TelegramEventArgs2 args = new TelegramEventArgs2(telegram);
            this.settings(this, args);
        }
    }
    private void StartThread()
    {
        // A running thread is stopped first so only one ThreadProc uses the shared fields;
        // m_thread_run is set before Start so the loop is entered.
        if (m_thread != null)
        {
            StopThread();
        }
        m_thread = new Thread(ThreadProc);
        m_thread.IsBackground = true;
        m_thread_run = true;
        m_thread.Start();
    }

    private void StopThread()
    {
        Thread thread = m_thread;

        // Fields are cleared before both events are set, so a thread woken from either wait sees
        // m_thread_run false and leaves.
        m_thread = null;
        m_thread_run = false;

        if (thread != null && thread.IsAlive)
        {
            // Signal the thread
            m_event_dtmf.Set();
            m_event_zvei_dtmf.Set();

            // Wait for thread to stop
            try
            {
                // The thread gets five seconds to finish before Abort is tried.
                if (!thread.Join(5000))
                {
                    thread.Abort();
                }
            }
            catch (Exception ex)
            {
                if (ex is System.Threading.ThreadStateException || ex is System.Security.SecurityException)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, ResourceStrings.GetString(1302172361), "DemodWavGALSALIXOscilloscope processor worker thread abort", ResourceStrings.GetString(1302173218) + ex.ToString());
                }
            }
        }
    }

    private void ThreadProc()
    {
        try
        {
            while (m_thread_run)
            {
                try
                {
                    // Sleeps until a ZVEI is stored or StopThread signals; the flag check that
                    // follows tells the two apart.
                    m_event_zvei_dtmf.WaitOne();
                }
                catch (Exception)
                {
                    break;
                }
                if (!m_thread_run)
                {
                    break;
                }

                // Runs while a ZVEI is held, waiting up to 500 ms at a time for a DTMF; once both
                // slots are empty, control returns to the outer wait.
                while (m_thread_run &&
                    (m_zveiTelegram1 != null || m_zveiTelegram2 != null))
                {
                    try
                    {
                        m_event_dtmf.WaitOne(500, true);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    // Retrieve ZVEI and DTMF telegram
                    lock (m_telegramLock)
                    {
                        // A DTMF found here came after the held ZVEI, since OnZveiTelegram clears
                        // it; each held ZVEI goes out with it and the Mixed flag.
                        if (m_dtmfTelegram != null)
                        { // Got a DTMF?
                            if (m_zveiTelegram1 != null)
                            {
                                OnZveiDtmfTelegram(m_zveiTelegram1.Address, m_dtmfTelegram.Address, m_zveiTelegram1.Flags | (uint)TelegramFlags.Mixed, m_zveiTelegram1.SourceId);
                            }
                            if (m_zveiTelegram2 != null)
                            {
                                OnZveiDtmfTelegram(m_zveiTelegram2.Address, m_dtmfTelegram.Address, m_zveiTelegram2.Flags | (uint)TelegramFlags.Mixed, m_zveiTelegram2.SourceId);
                            }
                            m_zveiTelegram1 = m_zveiTelegram2 = null;
                            m_dtmfTelegram = null;
                        }
                        else
                        { // Timeout
                            // Delay milliseconds times 10,000 gives Clock ticks: with 2000 ms, a
                            // ZVEI held at tick 0 goes out alone once the clock passes 20,000,000,
                            // up to about 500 ms later.
                            long currentTime = Clock.ElapsedTicks();
                            if (m_zveiTelegram1 != null &&
                                m_tickTelegram1 + (this.GetReceiver().GetSession().GetSourceRegistry().GetDtmfDelayMilliseconds()) * (1000 * 10) < currentTime)
                            {
                                OnZveiDtmfTelegram(m_zveiTelegram1.Address, string.Empty, m_zveiTelegram1.Flags, m_zveiTelegram1.SourceId);
                                m_zveiTelegram1 = null;
                            }
                            if (m_zveiTelegram2 != null &&
                                m_tickTelegram2 + (this.GetReceiver().GetSession().GetSourceRegistry().GetDtmfDelayMilliseconds()) * (1000 * 10) < currentTime)
                            {
                                OnZveiDtmfTelegram(m_zveiTelegram2.Address, string.Empty, m_zveiTelegram2.Flags, m_zveiTelegram2.SourceId);
                                m_zveiTelegram2 = null;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception outside the wait calls, including one from a handler raised under the
            // lock, ends the thread after logging.
            BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(1302172361), "DemodWavGALSALIXOscilloscope analysis thread exception", ex);
        }
    }

    private void OnTelegramEvent(object sender, TelegramEventArgs2 e)
    {
        // Types other than Zvei and Dtmf are ignored, although this handler sees every telegram
        // raised on this module's own event.
        switch (e.Telegram.Type)
        {
            case (int)TelegramType_t.Zvei:
                this.OnZveiTelegram((ZveiTelegram)e.Telegram);
                return;
            case (int)TelegramType_t.Dtmf:
                this.OnDtmfTelegram((DtmfTelegram)e.Telegram);
                return;
        }
    }

    private void OnZveiTelegram(ZveiTelegram telegram)
    {
        // Read before taking the lock, so the time is the arrival time even while ThreadProc holds
        // the lock.
        long currentTime = Clock.ElapsedTicks();
        lock (m_telegramLock)
        {
            if (m_zveiTelegram2 == null)
            {
                m_zveiTelegram2 = telegram;
                m_tickTelegram2 = currentTime;
                m_zveiTelegram1 = null;
            }
            else
            {
                if (m_zveiTelegram1 != null)
                {
                    // Two held already: both go out without a DTMF, and the new one is held alone.
                    // For example, 12345, 12345, 67890 emits both 12345 telegrams and keeps 67890.
                    OnZveiDtmfTelegram(m_zveiTelegram1.Address, string.Empty, m_zveiTelegram1.Flags, m_zveiTelegram1.SourceId);
                    OnZveiDtmfTelegram(m_zveiTelegram2.Address, string.Empty, m_zveiTelegram2.Flags, m_zveiTelegram2.SourceId);
                    m_zveiTelegram1 = null;
                    m_zveiTelegram2 = telegram;
                    m_tickTelegram2 = currentTime;
                }
                else
                {
                    // A different address ends the wait for the held telegram, which goes out
                    // without a DTMF.
                    if (m_zveiTelegram2.Address != telegram.Address)
                    {
                        OnZveiDtmfTelegram(m_zveiTelegram2.Address, string.Empty, m_zveiTelegram2.Flags, m_zveiTelegram2.SourceId);
                        m_zveiTelegram2 = telegram;
                        m_tickTelegram2 = currentTime;
                    }
                    else
                    {
                        // Same address: the held one moves to the first slot, keeping its time.
                        m_zveiTelegram1 = m_zveiTelegram2;
                        m_tickTelegram1 = m_tickTelegram2;

                        m_zveiTelegram2 = telegram;
                        m_tickTelegram2 = currentTime;
                    }
                }
            }
            // As a result, a DTMF received before this ZVEI is never paired with it.
            m_dtmfTelegram = null;
        }
        // If the thread is in its inner loop, this event stays set and is consumed at its next
        // outer wait.
        m_event_zvei_dtmf.Set();
    }

    private void OnDtmfTelegram(DtmfTelegram telegram)
    {
        lock (m_telegramLock)
        {
            // Only the latest DTMF is kept; a second one arriving before the thread runs replaces
            // the first.
            m_dtmfTelegram = telegram;
        }
        m_event_dtmf.Set();
    }

    private void OnZveiDtmfTelegram(string strZvei, string strDtmf, uint flags, int sourceId)
    {
        ZveiDtmfTelegram telegram = new ZveiDtmfTelegram(Instance.Host.GetUniqueTimestamp(), 
            strZvei, strDtmf, flags, sourceId, null);
        if (this.settings != null)
        {
            TelegramEventArgs2 args = new TelegramEventArgs2(telegram);
            this.settings(this, args);
        }
    }
    private void RegisterTelegramProducers()
    {
        // Listening to its own event lets DTMF telegrams from HandlePagerFrame join held ZVEI
        // telegrams.
        this.settings += new ModuleEventHandler(OnTelegramEvent);
        foreach(SourceConfiguration producer in this.GetReceiver().GetDetectors())
        {
            if (!(producer is ZveiReceiver))
            {
                continue;
            }
            ZveiReceiver old = producer as ZveiReceiver;
            old.settings += new ModuleEventHandler(OnTelegramEvent);
        }
    }

    private void DeRegisterTelegramProducers()
    {
        // A new delegate for the same target and method removes the one added in
        // RegisterTelegramProducers.
        this.settings -= new ModuleEventHandler(OnTelegramEvent);
        foreach (SourceConfiguration producer in this.GetReceiver().GetDetectors())
        {
            if (!(producer is ZveiReceiver))
            {
                continue;
            }
            ZveiReceiver old = producer as ZveiReceiver;
            old.settings -= new ModuleEventHandler(OnTelegramEvent);
        }
    }
    #endregion [Rest of] Methods
}
