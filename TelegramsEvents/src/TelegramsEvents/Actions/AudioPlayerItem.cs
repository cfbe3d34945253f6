using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using BosMon;
using BosMon.Exceptions;

using TelegramsEvents.Prefs;

namespace TelegramsEvents.Actions
{
  /// <summary>
  /// Each instance drives its own MCI device, addressed by a GUID alias, so several items can be
  /// open at once without name clashes. StartTime is the delay in milliseconds times 10,000 ticks
  /// plus now; for example, 1500 ms becomes 15,000,000 ticks later. Every MCI call is routed to
  /// MainFrm's thread.
  /// </summary>
  internal class AudioPlayerItem : AlarmEventItem, IDisposable
  {
    /// <summary>
    /// MCI-Interface des Betriebssystems ansprechen. Es muß die vollen Pfadangaben zur Datei enthalten oder es muß
    /// von der Datei eine kurzer Pfadangabe mittels GetShortPathName ermittelt werden.
    /// </summary>
    /// <param name="cmd">Der MCI-Befehl, der ausgeführt werden soll</param>
    /// <param name="ret">Falls diese Variable nicht null ist, so wird er von MCI optional geliefertes Ergebnis hier gespeichert.</param>
    /// <param name="retLen">länge des Speicherbereiches von ret. Einfach ret.Capacity übergeben.</param>
    /// <param name="hwnd">Windows-Handle für evtl. Callback, mit IntPtr.Zero keiner belegt.</param>
    /// <returns></returns>
    [DllImport("winmm.dll")]
    private static extern int mciSendString(string cmd, StringBuilder ret, int retLen, IntPtr hwnd);

    /// <summary>
    /// Diese Funktion liefert bei einem MCI-Fehler die entsprechende Fehlerbeschreibung zurück.
    /// </summary>
    /// <param name="errCode">Der MCI-Fehlercode, wie er von mciSendString() zurückgegeben wird.</param>
    /// <param name="errText">Der Ort, wo die Fehlerbeschreibung hingespeichert wird.</param>
    /// <param name="errLen">die Länge des Speicherbereichs, in dem die Fehlerbeschreit gespeichert wird.</param>
    /// <returns>ungleich 0, falls die Beschreibung korrekt ermittelt werden konnte, 0 im anderen Fall.</returns>
    [DllImport("winmm.dll")]
    private static extern int mciGetErrorString(int errCode, StringBuilder errText, int errLen);

    /// <summary>
    /// Diese Funktion ermittelt den Kurzen Dateinamen des als ersten Parameter gegebenen Arguments.
    /// </summary>
    /// <param name="lpszLongPath">Eingabe: Langer Dateiname</param>
    /// <param name="lpszShortPath">Ausgabe: Kurzer Dateiname</param>
    /// <param name="cchBuffer">Maximal erlaubte Länge für den Puffer</param>
    /// <returns>Anzahl der verwendeten Zeichen im Puffer.</returns>
    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    private static extern int GetShortPathName(String lpszLongPath, StringBuilder lpszShortPath, int cchBuffer);

    /// <summary>
    ///  Zähler für interne Nummern.
    /// </summary>
    private static int m_counter = 0;
    /// <summary>
    /// Lock-Object für interne Nummern.
    /// </summary>
    private static object m_counterLock = new object();
    /// <summary>
    /// Einstellungen zum Abspielen
    /// </summary>
    private PlaySoundSettings m_settings;
    /// <summary>
    /// Zeigt an, ob das Audio-File derzeit geöffnet ist.
    /// </summary>
    private bool m_isOpen = false;
    /// <summary>
    /// Enthält die Länge des Audio-Files nach dem Öffnen. Erst danach stimmt der Wert.
    /// </summary>
    private int m_length;
    /// <summary>
    /// Enthält einen eindeutigen MCI-Aliasnamen.
    /// </summary>
    private String m_internalId;
    /// <summary>
    /// Enthält den vollqualifiierten Dateinamen des abzuspielenden Tonfiles, also 
    /// inclusive Pfad und Dateiendung.
    /// </summary>
    private String m_fileName;

    /// <summary>
    /// Zeigt an, ob dieses Audio-File schon disposed worden ist.
    /// </summary>
    private bool m_isDisposed = false;

    /// <summary>
    /// Zeigt an, ob diese Audio-Datei ausserhalb der Reihe abgespielt werden soll
    /// </summary>
    private bool m_playConcurrent = false;

    /// <summary>
    /// Klassenkonstruktor
    /// </summary>
    /// <param name="id">Ereignis-ID</param>
    /// <param name="telegram">Telegramm</param>
    /// <param name="variables">Telegrammsvariablen</param>
    /// <param name="settings">Einstellungen</param>
    public AudioPlayerItem(int id, BosMon.Data.Telegrams.ITelegram telegram, BosMon.Data.Variables.IVariablesCollection variables, PlaySoundSettings settings)
    {
      // Ereignis-ID
      m_id = id;

      m_settings = settings;

      // Ziel-Mediafile ermitteln, könnte eine Variable enthalten
      m_fileName = variables.ReplaceVariables(settings.PlaySoundFilename);

      // The value is copied at construction, so the PlayConcurrent setter changes only this item
      // and never the settings.
      m_playConcurrent = settings.PlaySoundsConcurrent;

      // interne Kennung ist eine GUID
      m_internalId = Guid.NewGuid().ToString();

      // Startzeit ist gegen die LastTicks
      StartTime = settings.PlaySoundDelay * 10L * 1000L + DateTime.Now.Ticks;
    }

    /// <summary>
    /// Dtor falls mal einer vergessen hat, das Audio-File zu disposen.
    /// </summary>
    ~AudioPlayerItem()
    {
      Dispose();
    }

    /// <summary>
    /// Wrapper um MCI-SendString
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="sb"></param>
    /// <param name="retLen"></param>
    /// <param name="hwnd"></param>
    /// <returns></returns>
    private int MyMciSendString(String cmd, StringBuilder sb, int retLen, IntPtr hwnd)
    {
      // Every non-zero MCI result is logged here. Callers that also throw therefore leave a log
      // entry even if their exception is swallowed.
      int ret = mciSendString(cmd, sb, retLen, hwnd);
      if(ret != 0)
      {
        BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Error, "TelegramsEvents", "MciSendString", "Errored MCI Command: \"" + cmd + "\": " + GetMciError(ret));
      }
      return ret;
    }


    /// <summary>
    /// Zeigt an, ob das Audio-File ausserhalb der Reihe abgespielt werden soll (True), oder ob diese einfach als WAV-Loop Parallel zu anderen 
    /// laufen solllen.
    /// </summary>
    public bool PlayConcurrent
    {
      get
      {
        return m_playConcurrent;
      }
      set
      {
        m_playConcurrent = value;
      }
    }

    /// <summary>
    /// Liefert den vollqualifizierten Dateinamen.
    /// </summary>
    public String FileName
    {
      get
      {
        return m_fileName;
      }
    }

    /// <summary>
    /// Liefert die Spielzeit in Millisekunden, die beim Öffnen der Datei ermittelt wurde.
    /// </summary>
    public int Length
    {
      get
      {
        return m_length;
      }
    }

    /// <summary>
    /// Enthält true, falls das Spielen der AudioDatei schon abgeschlossen ist, ansonsten false.
    /// </summary>
    public override bool IsStopped
    {
      get
      {
        // Reading this property has a side effect. Once an open file's position reaches its
        // length, the item is marked stopped. No MCI "stop" is sent on that path, and the file
        // stays open until Dispose.
        if(!base.IsStopped)
        {
          // Läuft das Ereignis derzeit und haben wir es noch nicht als beendet markiert?
          if(m_isOpen && (GetPosition() >= m_length)) base.Stop(); // haben wir das Ende erreicht und es noch nicht festgehalten?
        }
        return base.IsStopped;
      }
    }
    /// <summary>
    /// Ermittelt die Abspielposition in Millisekunden. Ist die Audio-Datei nicht geöffnet, so wird 0 geliefert.
    /// Wirft eine Ausnahme, falls die Position nicht gelesen werden kann.
    /// </summary>
    public int GetPosition()
    {
      // Invoke runs this method again on MainFrm's thread and blocks the caller until it returns.
      // The same pattern guards Start, Stop and Dispose.
      if(PlaySoundActionProvider.MainFrm.InvokeRequired)
      {
        return (int)PlaySoundActionProvider.MainFrm.Invoke(new IntDelegate(GetPosition));
      }
      else
      {
        if(m_isOpen)
        {
          int errCode;
          StringBuilder ret = new StringBuilder(261);
          String cmd = "status " + m_internalId + " position";
          if((errCode = MyMciSendString(cmd, ret, ret.Capacity, IntPtr.Zero)) != 0)
          {
            throw new BosMonIOException("Fehler beim Lesen von 'Position': " + GetMciError(errCode));
          }
          else
          {
            // A reply that is not a whole number makes int.Parse throw a FormatException. The
            // value is compared against m_length, which is read in the same unit.
            return int.Parse(ret.ToString());
          }
        }
        else
        {
          return 0;
        }
      }
    }
    /// <summary>
    /// Startet das Spielen der Audio-Datei. Öffnet dazu die Datei, ermittelt ihre Länge und startet dann
    /// das Spielen.
    /// </summary>
    public override void Start()
    {
      if(PlaySoundActionProvider.MainFrm.InvokeRequired)
      {
        PlaySoundActionProvider.MainFrm.Invoke(new VoidDelegate(Start));
      }
      else
      {
        // Start is one-shot: once started, further calls do nothing, even after the item has
        // stopped.
        if(! IsStarted)
        {
          // The item is marked started before Open so that the Stop in the catch block passes its
          // IsStarted check. If the order were reversed, a failed Play would leave the item never
          // marked stopped.
          base.Start();
          try
          {
            Open();
            // Length is valid only after Open, so the file plays from 0 to its full measured
            // length.
            Play(0, Length);
          }
          catch(Exception x)
          {
            // markiere die AudioDatei als beendet, damit die Ressource freigegeben wird
            if(m_isOpen) Stop(); else base.Stop();
            throw x;
          }
        }
      }
    }

    /// <summary>
    /// Stoppt das Spielen der Audio-Datei. Die Audio-Datei bleibt geöffnet und wird erst mit Dispose geschlossen.
    /// </summary>
    public override void Stop()
    {
      if(PlaySoundActionProvider.MainFrm.InvokeRequired)
      {
        PlaySoundActionProvider.MainFrm.Invoke(new VoidDelegate(Stop));
      }
      else
      {
        // base.Stop runs before the MCI command. A failing "stop" therefore still leaves the item
        // stopped, and later calls do not retry.
        if(IsStarted && (! IsStopped))
        {
          base.Stop();
          int errCode;
          String fullcmd = "stop " + m_internalId;
          Debug.WriteLine("AudioPlayerItem::Close() Stoppe Datei mit der ID " + m_internalId);
          if((errCode = MyMciSendString(fullcmd, null, 0, IntPtr.Zero)) != 0)
          {
            throw new BosMonIOException("Fehler beim Aufruf von 'Stop': " + GetMciError(errCode));
          }
        }
      }
    }

    /// <summary>
    /// Liefert den vollqualifizierten Dateinamen zurück.
    /// </summary>
    /// <returns>Den vollqualifizierten Dateinamen</returns>
    public override string ToString()
    {
      return m_fileName;
    }

    /// <summary>
    /// Ermittelt eine fortlaufende Nummer.
    /// </summary>
    /// <returns>Die nächste Nummer des Zählers.</returns>
    private int GetUniqueId()
    {
      lock(m_counterLock)
      {
        return m_counter++;
      }
    }
    /// <summary>
    /// Ermittelt die Länge einer offenen Audio-Datei in Millisekunden. Die Audio-Datei muß geöffnet sein.
    /// Wirft eine Ausnahme, falls die Länge nicht gelesen werden kann.
    /// </summary>
    /// <returns>Die Länge der Datei in Millisekunden</returns>
    private int GetLength()
    {
      int errCode;
      StringBuilder ret = new StringBuilder(261);
      String cmd = "status " + m_internalId + " length";
      if((errCode = MyMciSendString(cmd, ret, ret.Capacity, IntPtr.Zero)) != 0)
      {
        throw new BosMonIOException("Fehler beim Lesen von 'Length': " + GetMciError(errCode));
      }
      return int.Parse(ret.ToString());
    }
    /// <summary>
    /// Öffnet eine Audio-Datei und ermittelt anschließend ihre Länge. Wird eine Audio-Datei schon zum wiederholten Male geöffnet, so passiert nichts.
    /// Im Fehlerfall wird eine Ausnahme geworfen. 
    /// </summary>
    private void Open()
    {
      if(! m_isOpen)
      {
        int errCode;
        StringBuilder shortfilename = new StringBuilder(261);
        // A zero result means the short name could not be obtained, for example for a missing
        // file. The short form keeps spaces out of the path, since spaces would split the MCI
        // command string.
        if((errCode = GetShortPathName(m_fileName, shortfilename, shortfilename.Capacity)) == 0)
        {
          throw new BosMonIOException("Fehler beim Auslesen des kurzen Dateinamens für '" + m_fileName + "': Windows-Fehler " +     Marshal.GetLastWin32Error().ToString());
        }
        Debug.WriteLine("AudioPlayerItem::Open() Öffne Datei mit der ID " + m_internalId);
        // The MPEGVideo type lets the same command handle compressed formats such as MP3. The GUID
        // alias names the device in every later command.
        String fullcmd = "open " + shortfilename.ToString() + " type MPEGVideo alias " + m_internalId;
        if((errCode = MyMciSendString(fullcmd, null, 0, IntPtr.Zero)) != 0)
        {
          throw new BosMonIOException("Fehler beim Öffnen der Audiodatei: " + GetMciError(errCode));
        }
        else
        {
          // m_isOpen is set before GetLength so that the Close in the catch block really releases
          // the alias if reading the length fails.
          m_isOpen = true;
          try
          {
            m_length = GetLength();
          }
          catch(Exception x)
          {
            Close();
            throw x;
          }
        }
      }
    }
    /// <summary>
    /// Schließt die offene Audio-Datei. Wird eine Audio-Datei wiederholt geschlossen, so tut das Funktion nichts.
    /// Wirft eine Ausnahme beim Fehlschlagen.
    /// </summary>
    private void Close()
    {
      if(m_isOpen)
      {
        Debug.WriteLine("AudioPlayerItem::Close() Schließe Datei mit der ID " + m_internalId);
        int errCode;
        String fullcmd = "close " + m_internalId;
        if((errCode = MyMciSendString(fullcmd, null, 0, IntPtr.Zero)) != 0)
        {
          throw new BosMonIOException("Fehler beim Aufruf von 'Close': " + GetMciError(errCode));
        }
        // The flag is cleared only after a successful "close", so a failed close leaves it set and
        // a later Close will retry.
        m_isOpen = false;
      }
    }
    /// <summary>
    /// Spielt eine geöffnete Audio-Datei bis zu einem bestimmten Zeitpunkt ab (Generell am besten die gesamte Länge der Audio-Datei). Die Parameter sind
    /// der Startzeitpunkt und die Endzeit in Millisekunden von Beginn des Audio-Files. Schlägt der Aufruf fehl, so bricht die Funktion
    /// mit einer Ausnahme ab.
    /// </summary>
    /// <param name="from">Anfangszeitpunkt</param>
    /// <param name="to">Endzeitpunkt</param>
    private void Play(int from, int to)
    {
      int errCode;
      String fullcmd = "play " + m_internalId + " from " + from.ToString() + " to " + to.ToString();
      Debug.WriteLine("AudioPlayerItem::Close() Spiele Datei mit der ID " + m_internalId + " ab");
      if((errCode = MyMciSendString(fullcmd, null, 0, IntPtr.Zero)) != 0)
      {
        throw new BosMonIOException("Fehler beim Aufruf von 'Play': " + GetMciError(errCode));
      }
    }

    /// <summary>
    /// Liefert eine zum MCI-Fehlercode gehörige Fehlerbeschreibung zurück.
    /// </summary>
    /// <param name="errorCode">Der Fehlercode</param>
    /// <returns>eine Fehlerbeschreibung</returns>
    private string GetMciError(int errorCode)
    {
      StringBuilder errBuff = new StringBuilder(255);
      // A zero result means MCI has no text for this code, so the numeric code is reported
      // instead.
      if(mciGetErrorString(errorCode, errBuff, errBuff.Capacity) == 0)
      {
        return "MCI-Fehler " + errorCode.ToString();
      }
      else
      {
        return errBuff.ToString();
      }
    }
    /// <summary>
    /// Gibt die eventuell durch dieses Objekt belegten externen Ressourcen durch Aufruf von Stop() und Close() frei.
    /// </summary>
    public void Dispose()
    {
      // From the finalizer after the main window is gone there is no thread to invoke on.
      if(PlaySoundActionProvider.MainFrm.InvokeRequired && PlaySoundActionProvider.MainFrm.IsHandleCreated)
      {
        PlaySoundActionProvider.MainFrm.Invoke(new VoidDelegate(Dispose));
      }
      else
      {
        if(! m_isDisposed)
        {
          // The flag is set first, so a second Dispose, including one from the finalizer, does
          // nothing. Stop and Close are caught separately so that a failed stop still lets the
          // device be closed, and Dispose itself never throws.
          m_isDisposed = true;
          try
          {
            Stop(); // Eine aufgerufene Instanz ändert nichts, falls Instanz schon beendet ist.
          }
          catch(Exception x)
          {
            BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Error, "TelegramsEvents", "Dispose()", "Stop() failed: " + x.Message); // We need a log here because we do not throw an exception
          }
          try
          {
            Close(); // wird nichts machen falls schon geschehen
          }
          catch(Exception x)
          {
            BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Error, "TelegramsEvents", "Dispose()", "Close() failed: " + x.Message); // We need a log here because we do not throw an exception
          }
          // This is reached only on the first Dispose, which keeps the finalizer from calling
          // Dispose again.
          GC.SuppressFinalize(this);
        }
      }
    }
    /// <summary>
    /// Delegate, wird benötigt, da MCI-Code im MainForm zu starten ist, ansonsten stürzt das ganze ab.
    /// </summary>
    /// <returns></returns>
    private delegate int IntDelegate();

    /// <summary>
    /// Delegate, wird benötigt, da MCI-Code im MainForm zu starten ist, ansonsten stürzt das ganze ab.
    /// </summary>
    private delegate void VoidDelegate();

  }
}
