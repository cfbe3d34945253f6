using System;
using System.Linq;
using BosMon;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Data.Processors;

namespace TelegramsEvents.EventSources
{
  /// <summary>
  /// Klasse zur Bereitstellung von Ereignissen
  /// </summary>
  internal class TelegramWindowsEventSourceProvider : IDisposable
  {
    /// <summary>
    /// Referenz auf den TelegramsEvents-Helper.
    /// </summary>
    TelegramsEventsHelper m_helper;
    /// <summary>
    /// Auf dem Meldungsfensterdatenstrom operierende Ereignisquelle
    /// </summary>
    private ITelegramProcessedEventProcessor m_telegramWindowsEventProcessor;
    /// <summary>
    /// Meldungsdatenstromverarbeiter
    /// </summary>
    private ITelegramEventProcessor m_telegramEventProcessor;
    /// <summary>
    /// was already disposed
    /// </summary>
    private bool m_isDisposed = false;

    /// <summary>
    /// Klassenkonstruktor
    /// </summary>
    /// <param name="helper"></param>
    public TelegramWindowsEventSourceProvider(TelegramsEventsHelper helper)
    {
      // The helper's Configuration and AlarmEventProcessor are read on every incoming telegram, so
      // the helper must stay usable for the whole subscription.
      m_helper = helper;
    }

    /// <summary>
    /// Initialisierung der Ereignisquelle
    /// </summary>
    public void Init()
    {
      this.RegisterEventHandler();
    }

    /// <summary>
    /// Beendet die Arbeit der Klasse.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this); 
    }

    /// <summary>
    /// Beendet die Arbeit der Klasse, falls beim Aufruf von Dispose dispose true
    /// entspricht.
    /// </summary>
    /// <param name="dispose"></param>
    private void Dispose(bool dispose)
    {
      // Repeated Dispose calls do nothing, so the handler is removed at most once.
      if (!this.m_isDisposed)
      {
        if (dispose)
        {
          this.UnregisterEventHandler();
        }
        this.m_isDisposed = true;
      }
    }

    /// <summary>
    /// Registriert interen Ereignishandler
    /// </summary>
    private void RegisterEventHandler()
    {
      // Both processors are looked up by name only here, so Sources and OnNewTelegram work only
      // after Init has run.
      m_telegramWindowsEventProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramProcessedEventProcessor>("TelegramsWindowEventProcessor");
      m_telegramEventProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
      m_telegramWindowsEventProcessor.TelegramProcessedEvent += new EventHandler<TelegramProcessedEventArgs>(this.OnNewTelegram);
    }

    /// <summary>
    /// Deregistriert internen Ereignishandler
    /// </summary>
    private void UnregisterEventHandler()
    {
      // Removing a newly created delegate still works because delegate removal matches on target
      // and method. The null check covers Dispose without a prior Init.
      if (m_telegramWindowsEventProcessor != null) m_telegramWindowsEventProcessor.TelegramProcessedEvent -= new EventHandler<TelegramProcessedEventArgs>(this.OnNewTelegram);
    }

    /// <summary>
    /// Liefert ein Array mit den zur Verfügung stehenden Meldungsfenstern zurück.
    /// </summary>
    public ITelegramProcessedSource[] Sources
    {
      get { return m_telegramWindowsEventProcessor.Sources; }
    }

    /// <summary>
    /// Gibt den Kanalnamen anhand der Quellen-ID der Meldung zurück
    /// </summary>
    /// <param name="telegram"></param>
    /// <returns></returns>
    private String GetChannelName(ITelegram telegram)
    {
      BosMon.Data.ITelegramSource source;
      // A source id that the processor does not know yields an empty channel name instead of an
      // error.
      if(m_telegramEventProcessor.Sources.TryGetValue(telegram.SourceId, out source))
      {
        return source.SourceDescription;
      }
      return "";
    }

    /// <summary>
    /// Behandelt neue Meldungen
    /// </summary>
    /// <param name="sender">Auslöser</param>
    /// <param name="e">Ereignisargumente</param>
    private void OnNewTelegram(object sender, TelegramProcessedEventArgs e)
    {
      // Verhindere das Verarbeiten von nicht dekodierbaren Meldungen
      if (e.Telegram.IsFlagSet(1u)) 
        return;
      // Verhindere das Verarbeiten von Testmeldungen
      if (e.Telegram.IsFlagSet(0x10000000u)) 
        return;
      // Verhindere das Verarbeiten von wiederholten ZVEI-Meldungen
      if (e.Telegram is ZveiTelegram) 
        return;

      // The variables are built at most once per telegram and shared by every matching profile. If
      // no profile matches, they are never built. A profile whose TelegramWindowIds is null never
      // matches.
      IVariablesCollection vars = null;

      // Schleife über alle Profile
      foreach (Prefs.AlarmSettings alarmSettings in m_helper.Configuration.AlarmSettings)
      {
        // Testen, ob Profil eingeschaltet und die Quelle bekannt ist.
        if (alarmSettings.Enabled && (alarmSettings.TelegramWindowIds?.Contains(e.SourceId) ?? false))
        {
          // Variablen einmalig belegen
          if (vars == null)
          {
            vars = new RootContainerVariablesCollection(e.Telegram, new DateTime(e.Telegram.Timestamp), TelegramEventSourceProvider.GetMessage(e.Telegram), GetChannelName(e.Telegram));
          }
          // Every enabled profile that lists this window gets its own alarm entry, all carrying
          // the same variables object and telegram.
          m_helper.AlarmEventProcessor.EnqueueAlarm(this, new AlarmEventArgs(alarmSettings, new object[] { vars, e.Telegram }));
        }
      }
    }
  }
}
