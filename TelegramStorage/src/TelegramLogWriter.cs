using System;
using System.Text;
using System.IO;
using System.Threading;
using BosMon.Exceptions;
using BosMon.Data.Telegrams;

/// <summary>
/// Klasse für die Speicherung empfangener Telegramme
/// </summary>
sealed class TelegramLogWriter : IDisposable
{
    /// <summary>Instanz zur Synchronisation</summary>
    private object Lock = new object();
    /// <summary>Kennzeichnung der Nutzung der Speicherung von Telegramm</summary>
    private bool inUse;
    /// <summary>Streamwriter</summary>
    private StreamWriter wf;
    /// <summary>Pfad zur Datei für die Speicherung</summary>
    private string filePath;

    /// <summary>Flag dispose</summary>
    private bool disposed;
    /// <summary>Telegramm-Monitor</summary>
    private TelegramMonitor monitor;
    /// <summary>Optionen</summary>
    private CacheConfiguration configuration;

    /// <summary>
    /// Erzeugt Instanz für die Speicherung von Telegrammen.
    /// </summary>
    /// <param name="monitor">Zeiger auf Telegramm-Monitor</param>
    /// <param name="configuration">Zeiger auf Optionen</param>
    /// <param name="fpath">Pfad zur Datei für die Speicherung</param>
    /// 
    /// <exception cref="BosMonArgumentNullException">
    /// Einer der übergebenen Instanz-Zeiger ist NULL.
    /// </exception>
    public TelegramLogWriter(TelegramMonitor monitor, CacheConfiguration configuration, string fpath)
    {
        // fpath may be null here; Open checks it later.
        if ((monitor == null) || (configuration == null))
        {
            throw new BosMonArgumentNullException();
        }

        this.monitor = monitor;
        this.configuration = configuration;
        this.filePath = fpath;
    }

    /// <summary>
    /// Liefert für die Speicherung verwendeten Pfad.
    /// </summary>
    public string GetFilePath()
    {
        return filePath;
    }

    /// <summary>
    /// Setzt für die Speicherung zu verwendenden Pfad.
    /// </summary>
    public void SetFilePath(string fpath)
    {
        filePath = fpath;
    }

    /// <summary>
    /// Liefert Flag für ob Telegrammspeicherung derzeit genutzt wird.
    /// </summary>
    public bool IsOpen()
    {
        return inUse;
    }

    /// <summary>
    /// Sperrt Zugriff auf Instanz.
    /// </summary>
    public void AcquireLock()
    {
        // Calls must be paired with ReleaseLock on the same thread; the lock is re-entrant, so
        // WriteTelegram can still run while it is held.
        Monitor.Enter(Lock);
    }

    /// <summary>
    /// Entsperrt Zugriff auf Instanz.
    /// </summary>
    public void ReleaseLock()
    {
        Monitor.Exit(Lock);
    }

    /// <summary>
    /// Öffnen der Verwendung der Telegrammspeicherung.
    /// </summary>
    /// <exception cref="BosMonInternalException">
    /// Es ist keine Datei für die Speicherung angegeben.
    /// </exception>
    public void Open()
    {
        // The path is read once, so a concurrent SetFilePath cannot change it between the check
        // and the open.
        string wfile_fpath = filePath;
        if (string.IsNullOrEmpty(wfile_fpath))
        {
            throw new BosMonInternalException(StringTable.kv(1490392763));
        }
        lock (Lock)
        {
            // Opens in append mode with the system default code page; calling Open again replaces
            // wf without closing the earlier writer.
            wf = new StreamWriter(wfile_fpath, true, Encoding.Default);
            inUse = true;
        }
    }

    /// <summary>
    /// Schließen der Verwendung der Telegrammspeicherung.
    /// </summary>
    public void Close()
    {
        // inUse is cleared before closing, so a failing Close still leaves the instance marked
        // closed.
        lock (Lock)
        {
            if (inUse)
            {
                inUse = false;
                // Errors while closing are swallowed so that Close and Dispose never throw because
                // of the file.
                try
                {
                    wf.Close();
                    wf.Dispose();
                }
                catch (Exception)
                {
                }
                // wf is cleared after the failed or successful close so a later Open starts with a
                // new writer.
                wf = null;
            }
        }
    }

    /// <summary>
    /// Speicherung Telegramm.
    /// </summary>
    /// <param name="tele">Zeiger auf Telegramm für die Speicherung</param>
    /// 
    /// <exception cref="BosMonIOException">
    /// Es wird noch keine Speicherung genutzt.
    /// </exception>
    public void WriteTelegram(ITelegram tele)
    {
        TelegramFilter.Filter.FilterList.MATCH wmatching = TelegramFilter.Filter.FilterList.MATCH.NO;
        int sourceId;
        string wstring_date_time;
        FmsTelegram wfms_telegram;
        PocsagTelegram wpocsag_telegram;
        string wstring_telegram;
        uint flags;

        // Lock is held for the whole write so the inUse check, the rule check and the write of one
        // line are never interleaved with Close or another writer.
        Monitor.Enter(Lock);
        try
        {
            if (!inUse)
            {
                // Raised inside try, so the finally block still releases Lock.
                throw new BosMonIOException(StringTable.kv(1490389910));
            }

            // liegt für das Telegramm eine Filterregel vor,
            // so bestimmen, ob ein Filterregel zutrifft.
            if (configuration.GetBlockList() != null)
            {
                // Only NO, StrgMatch and StrgMatchAll let the message through; every other match
                // result returns without writing anything.
                wmatching = configuration.GetBlockList().Matching(tele);
                // wenn keine oder eine speichernde Filterregel
                // zutrifft, so das Telegramm speichern
                switch (wmatching)
                {
                    case TelegramFilter.Filter.FilterList.MATCH.NO:
                    case TelegramFilter.Filter.FilterList.MATCH.StrgMatch:
                    case TelegramFilter.Filter.FilterList.MATCH.StrgMatchAll:
                        break;
                    // keine Speicherung
                    default:
                        return;
                }
            }

            // Timestamp is taken as ticks; a value outside the DateTime range throws here, before
            // anything is written.
            DateTime wdt = new DateTime(tele.Timestamp);
            // The configured date format decides the time stamp text; an invalid format string
            // throws FormatException.
            wstring_date_time = wdt.ToString(configuration.GetDateFormat());

            FmsTelegram wfms_telegram1 = tele as FmsTelegram;
            FmsTelegram wfms_telegram2 = tele as FmsTelegram;
            {
                wfms_telegram = wfms_telegram2;
                // FmsTelegram is tested first, so an FmsTelegram is always written as type 1 even
                // if it also matched a later type.
                if (wfms_telegram1 != null)
                {
                    //sourceid kann je nach Datenquelle über 255 sein
                    sourceId = wfms_telegram.SourceId;
                    flags = wfms_telegram.Flags;
                    // Status and Info each add only the first hex digit of their value, so Status
                    // 0x1A adds "1" and Info 5 adds "5".
                    wstring_telegram = $"{StringTable.kv(1490392737)}{wstring_date_time}{StringTable.kv(1490392793)}1{StringTable.kv(1490392793)}{sourceId}{StringTable.kv(1490392793)}{flags}{StringTable.kv(1490392793)}{wfms_telegram.Address}{Convert.ToString(wfms_telegram.Status, 16)[0]}{Convert.ToString(wfms_telegram.Info, 16)[0]}{StringTable.kv(1490392793)}{wfms_telegram.Msg}{StringTable.kv(1490392787)}";
                }
                else
                {
                    // ZveiTelegram and ZveiDtmfTelegram lines have the same layout and differ only
                    // in the type number 2 or 3.
                    if (tele is ZveiTelegram)
                    {
                        sourceId = tele.SourceId;
                        flags = (uint)tele.Flags;
                        wstring_telegram = $"{StringTable.kv(1490392737)}{wstring_date_time}{StringTable.kv(1490392793)}2{StringTable.kv(1490392793)}{sourceId}{StringTable.kv(1490392793)}{flags}{StringTable.kv(1490392793)}{tele.Address}{StringTable.kv(1490392782)}";
                    }
                    else
                    {
                        if (tele is ZveiDtmfTelegram)
                        {
                            // Typ 3
                            sourceId = tele.SourceId;
                            flags = (uint)tele.Flags;
                            wstring_telegram = $"{StringTable.kv(1490392737)}{wstring_date_time}{StringTable.kv(1490392793)}3{StringTable.kv(1490392793)}{sourceId}{StringTable.kv(1490392793)}{flags}{StringTable.kv(1490392793)}{tele.Address}{StringTable.kv(1490392782)}";
                        }
                        else
                        {
                            // A message that is none of the four types is dropped without an
                            // error.
                            wpocsag_telegram = tele as PocsagTelegram;
                            {
                                if (wpocsag_telegram != null)
                                {
                                    sourceId = tele.SourceId;
                                    flags = (uint)tele.Flags;
                                    wstring_telegram = $"{StringTable.kv(1490392737)}{wstring_date_time}{StringTable.kv(1490392793)}4{StringTable.kv(1490392793)}{sourceId}{StringTable.kv(1490392793)}{flags}{StringTable.kv(1490392793)}{tele.Address}{StringTable.kv(1490392793)}{wpocsag_telegram.Msg}{StringTable.kv(1490392793)}{wpocsag_telegram.Func}{StringTable.kv(1490392737)}";
                                }
                                else
                                {
                                    // zu nichts passende Telegramme
                                    // werden nicht gespeichert.
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // wf is only set while inUse is true, and inUse was checked under the same lock.
            wf.WriteLine(wstring_telegram);

            // Without the per-line flush, lines stay buffered until Close, and a crash can lose
            // them.
            if (configuration.GetKeepHistory())
            {
                wf.Flush();
            }
        }
        finally
        {
            Monitor.Exit(Lock);
        }
    }

    /// <summary>
    /// Dispose.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #region private Methoden

    /// <summary>
    /// Dispose(bool)
    /// </summary>
    /// <param name="disposing">Flag für Dispose.</param>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // Close is only called on an explicit Dispose; there is no finalizer path that
                // touches wf.
                Close();
            }
            // Set after Close, so a second Dispose does nothing.
            disposed = true;
        }
    }
    #endregion
}
