/*
 * Streams telegrams from an HTTP(S) log endpoint on a background thread and raises each parsed
 * telegram as an event. Open stops any running worker, starts a range-alarm handler if one is
 * configured, and launches a thread that runs Process. Close undoes this: it stops the handler,
 * aborts the pending request, closes the response, wakes any delay and joins the thread. Each pass
 * of Process builds the URL from settings, waits for a request slot shared by all instances, and
 * feeds 256-byte reads to the LineAssembler. The assembler rebuilds lines, parses each block from
 * <telegram> to </telegram>, stores its timestamp as the resume point for the next request and
 * raises TelegramReceived.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using PelneNor.RangeAlarm;
using TelegramNetIO.InChannel;

internal sealed class HttpTelegramInput : TelegramSourceBase, IConnectionController
{
    /// <summary>
    /// Holds the worker thread only while it runs; Connecting clears it, so a second Close returns
    /// at once.
    /// </summary>
    private Thread _thread;
    /// <summary>
    /// Set by the closing thread and read by the worker loop, so it is volatile to make each read
    /// see the latest value.
    /// </summary>
    private volatile bool _destroying;
    /// <summary>
    /// Kept in fields so Connecting can abort a blocking GetResponse or Read from another thread.
    /// </summary>
    private HttpWebResponse _response;
    private HttpWebRequest _request;
    private ConfigurationTemplate2 _settings;
    private readonly LineAssembler _threadEvents;
    private TelegramBridge _parent;
    private IRangeAlarmHandler _alarmHandler;
    /// <summary>
    /// Delay waits on this event; Connecting sets it to end a 60 s or 5 min wait at once, and
    /// Create resets it before a new thread starts.
    /// </summary>
    private readonly AutoResetEvent _reconnectDelay = new AutoResetEvent(false);

    public HttpTelegramInput(TelegramBridge parent, ConfigurationTemplate2 settings)
        : base(parent)
    {
        if(settings == null)
            throw new BosMonArgumentNullException();
        _settings = settings;
        _threadEvents = new LineAssembler(settings);
        _parent = parent;
    }

    /// <summary>
    /// Static, so shared by every instance: the start time in ticks of the most recent request,
    /// used by Connect to space requests apart.
    /// </summary>
    private static long _processStart = 0;
    private static readonly object _processStartLocker = new object();

    public ConfigurationTemplate2 GetCurrentSettings()
    {
        return _settings;
    }

    protected void SetSettings(ConfigurationTemplate2 value)
    {
        _settings = value;
    }

    ConfigItem IConnectionController.GetConfiguration()
    {
        return GetCurrentSettings();
    }

    /// <summary>
    /// Handlers attach to the assembler's delegate, so they are invoked on the worker thread.
    /// </summary>
    public override void AddItemChangedHandler(EventHandler<TelegramEventArgs2> value)
    {
        _threadEvents.TelegramReceived += value;
    }

    public override void RemoveItemChangedHandler(EventHandler<TelegramEventArgs2> value)
    {
        _threadEvents.TelegramReceived -= value;
    }

    public override bool GetEnabled()
    {
        return _settings.GetEnabled();
    }

    protected override void SetEnabled(bool value)
    {
        _settings.SetEnabled(value);
    }

    public override int Id
    {
        get
        {
            return _settings.GetUid();
        }
    }

    public override string SourceDescription
    {
        get
        {
            return _settings.GetLabel() + ", тек. журнал";
        }
    }

    public override string Description
    {
        get
        {
            return _settings.GetLabel();
        }
    }

    public override ITelegramInputProvider Provider
    {
        get
        {
            return base.GetBridge().GetDefaultInputProvider();
        }
    }

    public override string MonitoredSourceGroupName
    {
        get
        {
            return "КАРТЭ";
        }
    }

    public override int MonitoredSourceId
    {
        get
        {
            return _settings.GetUid();
        }
    }

    public override string MonitoredSourceName
    {
        get
        {
            return _settings.GetLabel();
        }
    }

    /// <summary>
    /// The query part depends on settings; nothing is added when logging is off. A stored threshold
    /// wins over the load mode: ALL sends "_", LINES sends GetHighThreshold as a line count, and
    /// HOURS goes back GetLowThreshold hours. For example, 3 hours means now minus 3 ×
    /// 36,000,000,000 ticks.
    /// </summary>
    private string GetSourceAdr()
    {
        long startTicks = 0;
        string sourceAdr = "debugInf?reset_buf_02_sAKfb3ypdubNcO";
        if (_settings.GetLogEnabled())
        {
            if (_settings.GetThreshold() > 0)
            {
                // Adding 1 ms starts the log just after the telegram whose timestamp ProcessLine
                // stored, so that telegram is not fetched again after a reconnect.
                startTicks = Misc.ConvertToUnixTimestampMilli(_settings.GetThreshold(), false) + 1;
                sourceAdr += "&GetLogFrom=" + startTicks.ToString();
            }
            else
            {
                switch (_settings.GetLoadMode())
                {
                    case ConfigurationTemplate2.LOAD_MODES.ALL:
                        sourceAdr += "&GetLastLines=_";
                        break;
                    case ConfigurationTemplate2.LOAD_MODES.LINES:
                        sourceAdr += "&GetLastLines=" + _settings.GetHighThreshold().ToString();
                        break;
                    case ConfigurationTemplate2.LOAD_MODES.HOURS:
                        startTicks = Misc.ConvertToUnixTimestampMilli(DateTime.Now.Ticks - _settings.GetLowThreshold() * TimeSpan.TicksPerHour, false);
                        sourceAdr += "&GetLogFrom=" + startTicks.ToString();
                        break;
                }
            }
        }

        string requestAdr = (_settings.GetSoundEnabled() ? "https://" : "http://") + _settings.GetStoredText() + ":" + _settings.GetTimeoutSeconds().ToString();

        if (_settings.GetKind() == ConfigItem.ItemKind.KAP)
        {
            requestAdr += "/kap/" + _settings.GetAlarmLabel() + "/" + sourceAdr;
        }
        else if (_settings.GetKind() == ConfigItem.ItemKind.NEVISKA)
        {
            requestAdr += "/nevisk/" + _settings.GetAlarmLabel() + "/" + sourceAdr;
        }
        else
        {
            // This is thrown inside Process's loop but caught only by its outer catch, so an
            // unsupported kind ends the worker thread.
            throw new BosMonIOException("Неподдерживаемый протокол загрузки телеграмм.");
        }

        return requestAdr;
    }

    private HttpWebRequest GetWebRequest(string adr)
    {
        var request =
            (HttpWebRequest)WebRequest.Create(adr);
        // Timeout limits GetResponse and ReadWriteTimeout limits each stream Read, both in
        // milliseconds; a Read timeout ends the current stream and leads to a reconnect.
        request.Timeout = _settings.GetShortInterval();
        request.ReadWriteTimeout = _settings.GetLongInterval();
        // An empty WebProxy sends the request directly; the system proxy is used only when
        // GetAlarmEnabled is true.
        IWebProxy proxy = !_settings.GetAlarmEnabled() ? new WebProxy() : WebRequest.GetSystemWebProxy();
        request.Proxy = proxy;

        if (_settings.GetPopupEnabled())
        {
            var authHeader = _settings.GetServerAddress() + ":" +
                             _settings.GetPassword();
            // Basic credentials are encoded with the system default code page, not UTF-8.
            authHeader = Convert.ToBase64String(Encoding.Default.GetBytes(authHeader));
            request.Headers["Authorization"] = "Basic " +
                                               authHeader;
        }
        return request;
    }

    private void Delay(int interval)
    {
        _reconnectDelay.WaitOne(interval, false);
    }

    private void ConnectingStates(string errStr)
    {
        RaiseChannelStateChanged(this, InChannelState.Connecting,
            "Загрузка телеграмм с КАРТЭ " + _settings.GetLabel() + " по адресу " + errStr + " должна автоматически начаться после соединения с сервером.");
    }

    private void ConnectingState()
    {
        RaiseChannelStateChanged(this, InChannelState.Connecting);
    }

    /// <summary>
    /// Reports the same Connecting state as ConnectingState, but is used on the first attempt, when
    /// no wait happens.
    /// </summary>
    private void WaitingState()
    {
        RaiseChannelStateChanged(this, InChannelState.Connecting);
    }

    private void ConnectedState()
    {
        RaiseChannelStateChanged(this, InChannelState.Connected);
    }

    private void DisconnectedState()
    {
        RaiseChannelStateChanged(this, InChannelState.Disconnected);
    }

    private void DisconnectedReasonState(string e)
    {
        RaiseChannelStateChanged(this, InChannelState.Disconnected, e);
    }

    /// <summary>
    /// Stops the worker. _destroying is set before the abort so the worker treats the resulting
    /// exceptions as expected and does not report them. The abort and close unblock network calls,
    /// the Set ends any wait, and Join then waits without a timeout.
    /// </summary>
    private void Connecting()
    {
        var t = _thread;
        if (t == null)
            return;
        _thread = null;
        _destroying = true;
        if (_request != null)
        {
            _request.Abort();
            _request = null;
        }
        if (_response != null)
        {
            _response.Close();
            _response = null;
        }
        _reconnectDelay.Set();
        BosMonLog.WriteLine(LogSeverity.Debug, "Net::Inline", "Destroying " + _settings.GetLabel(), "_thread.Join(INF)");
        t.Join();
        BosMonLog.WriteLine(LogSeverity.Debug, "Net::Inline", "Destroying " + _settings.GetLabel(), "Destroyed");
    }

    /// <summary>
    /// _destroying is cleared and the event reset before Start, so a Set left over from an earlier
    /// Close cannot cut the new thread's first wait short.
    /// </summary>
    private void Create()
    {
        _thread = new Thread(Process);
        _thread.IsBackground = true;
        _destroying = false;
        _reconnectDelay.Reset();
        _thread.Start();
    }

    /// <summary>
    /// Request throttle shared across instances. With sleep 2000, if the last start was more than
    /// 20,000,000 ticks ago the slot is taken now; otherwise the thread waits 2 s and checks again.
    /// The loop stops without taking a slot once _destroying is set.
    /// </summary>
    private void Connect(int sleep)
    {
        do
        {
            lock (_processStartLocker)
            {
                if (_processStart + sleep * TimeSpan.TicksPerMillisecond < DateTime.Now.Ticks)
                {
                    _processStart = DateTime.Now.Ticks;
                    break;
                }
            }
            Delay(sleep);
        } while (!_destroying);
    }

    private void Process()
    {
        // Counts failed attempts in a row: the first attempt waits nothing, attempts 1 to 29 wait
        // 60 s, and from 30 on the wait is 5 min. It is reset to 0 after each successful connect.
        uint tries = 0;
        HttpWebResponse response = null;
        // A telegram may span several reads; the assembler carries the unfinished line across
        // chunks.
        var buffer = new byte[256];

        try
        {
            while (!_destroying)
            {
                HttpWebRequest request = null;
                if (tries > 0)
                {
                    if (tries < 30)
                    {
                        ConnectingStates("установления соединения");
                        Delay(60 * 1000);
                    }
                    else
                    {
                        ConnectingStates("загрузка со слишком большими интервалами");
                        Delay(60 * 5 * 1000);
                    }
                    // Checked right after the delay, because Close ends the wait early.
                    if (_destroying)
                        break;
                    ConnectingState();
                }
                else
                {
                    WaitingState();
                }
                ++tries;

                string sourceAdr = GetSourceAdr();
                BosMonLog.WriteLine(LogSeverity.Debug, "Net::Inline", "Process", "request " + sourceAdr);
                _request = request = GetWebRequest(sourceAdr);

                System.Net.IPAddress ipAddressObj;
                // A host that is not an IPv4 literal is resolved first; a resolution failure
                // reports Disconnected with its reason and counts as a failed try.
                if (!IPAddress.TryParse(_settings.GetStoredText(), out ipAddressObj) || ipAddressObj.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    try
                    {
                        var adr = System.Net.Dns.GetHostEntry(_settings.GetStoredText());
                    }
                    catch (System.Net.Sockets.SocketException de)
                    {
                        BosMonLog.WriteLine(LogSeverity.Debug, "Net::Inline", "SocketException", "Exception: " + de.ToString());
                        DisconnectedReasonState(de.Message);
                        continue;
                    }
                }

                Connect(2 * 1000);

                try
                {
                    _response = response = (HttpWebResponse) request.GetResponse();
                }
                catch (Exception de)
                {
                    DisconnectedReasonState(de.Message);
                    BosMonLog.WriteLine(LogSeverity.Debug, "Net::Inline", "GetResponse", "GetResponse " + sourceAdr + "; Exception: " + de.ToString());
                    if (response != null)
                        response.Close();
                    // A WebException can carry an error response from the server; closing it
                    // releases the connection.
                    var webEx = de as WebException;
                    if (webEx != null && webEx.Response != null)
                        webEx.Response.Close();
                    continue;
                }

                ConnectedState();

                // Drops any partial line or telegram left from the previous connection so it is
                // not joined to new data.
                _threadEvents.Reset();

                tries = 0;

                using (var stream = response.GetResponseStream())
                {
                    try
                    {
                        // Read returns 0 when the server ends the stream; the loop then closes the
                        // response and the outer loop reconnects at once with tries at 0.
                        for (int bytes; !_destroying && (bytes = stream.Read(buffer, 0, buffer.Length)) > 0; )
                        {
                            _threadEvents.ProcessChunk(buffer, bytes);
                        }
                    }
                    catch (Exception de)
                    {
                        // During Close, the abort makes Read throw, so no error state is reported.
                        if(!_destroying)
                            DisconnectedReasonState(de.Message);
                        BosMonLog.WriteLine(LogSeverity.Debug, "Net::Inline", "Process", "Exception: " + de.ToString());
                    }
                }
                response.Close();
            }
            DisconnectedState();
        }
        catch (Exception ex)
        {
            BosMonLog.WriteLine(LogSeverity.Debug, "Net::Inline", "Process", "Exception: " + ex.ToString());
            DisconnectedReasonState(ex.Message);
        }
    }

    public override void Open()
    {
        // Close runs first, so calling Open again restarts the worker; nothing starts when the
        // input is disabled.
        Close();
        if (GetEnabled())
        {
            if (_settings.GetRangeAlarmConfiguration().Enabled)
            {
                _alarmHandler = RangeAlarmManager.CreateHandler(Id, Id, _settings.GetRangeAlarmConfiguration());
                _alarmHandler.Start();
            }
            else
                _alarmHandler = null;
            Create();
        }
    }

    public override void Close()
    {
        if(_alarmHandler != null)
            _alarmHandler.Stop();

        Connecting();
    }

    private sealed class LineAssembler
    {
        public EventHandler<TelegramEventArgs2> TelegramReceived;
        private StringBuilder _telegramXml;
        private byte[] _pending;
        private int _pendingLength;
        private ConfigurationTemplate2 _settings;

        public LineAssembler(ConfigurationTemplate2 settings)
        {
            TelegramReceived = (sender, e) => { };
            _pending = new byte[1024];
            _settings = settings;
        }

        /// <summary>
        /// Lines outside a block are ignored until a trimmed, case-insensitive "&lt;telegram&gt;".
        /// Inside a block every line is collected until "&lt;/telegram&gt;", and then the block is
        /// cleared whether parsing succeeded or not.
        /// </summary>
        private void ProcessLine(string line)
        {
            line = line.Trim();
            if (_telegramXml == null)
            {
                if (line.Equals("<telegram>", StringComparison.OrdinalIgnoreCase))
                {
                    _telegramXml = new StringBuilder();
                    _telegramXml.AppendLine(line);
                    return;
                }
            }
            else
            {
                _telegramXml.AppendLine(line);
                if (line.Equals("</telegram>", StringComparison.OrdinalIgnoreCase))
                {
                    ITelegram telegram;
                    if (XmlTelegramFactory.TryFromXml(_telegramXml.ToString(), _settings.GetUid(), out telegram, true, false))
                    {
                        // The threshold is updated before the event is raised, so the next
                        // GetSourceAdr resumes after this telegram.
                        _settings.SetThreshold(telegram.Timestamp);
                        TelegramReceived(this, new TelegramEventArgs2(telegram));
                    }
                    _telegramXml = null;
                }
            }
        }

        public void Reset()
        {
            _telegramXml = null;
            _pendingLength = 0;
        }

        /// <summary>
        /// Copies only as much as fits in the 1024-byte buffer; for example, with 1000 bytes
        /// pending and count 100, only 24 bytes are kept.
        /// </summary>
        private int AppendPending(byte[] data, int offset, int count)
        {
            if (_pendingLength + count > _pending.Length)
                count = _pending.Length - _pendingLength;
            Array.Copy(data, offset, _pending, _pendingLength, count);
            _pendingLength += count;
            return count;
        }

        /// <summary>
        /// Splits on LF. Bytes before the first LF are joined to the pending tail before decoding,
        /// so a UTF-8 character split across reads still decodes correctly. For example, with
        /// "&lt;tele" pending, the chunk "gram&gt;\r\nab" gives an LF at index 6 and a line length
        /// of 7, reduced to 6 because of the CR. The decoded "&lt;telegram&gt;\r" is trimmed, and
        /// "ab" becomes the new pending tail.
        /// </summary>
        public void ProcessChunk(byte[] data, int length)
        {
            int lineStart = 0;
            int lastLineEnd = -1;
            for (int i = 0; i < length; i++)
            {
                if (data[i] == 10)
                {
                    // The length counts one terminator byte, LF or else CR, which Trim in
                    // ProcessLine removes.
                    int lineLength = i - lineStart + 1;
                    if (lineLength > 1 && data[i - 1] == 13)
                        lineLength--;
                    if (lineLength + _pendingLength > 0)
                    {
                        string line;
                        if (_pendingLength > 0)
                        {
                            var joined = new byte[_pendingLength + lineLength];
                            Array.Copy(_pending, 0, joined, 0, _pendingLength);
                            Array.Copy(data, lineStart, joined, _pendingLength, lineLength);
                            line = Encoding.UTF8.GetString(joined);
                            _pendingLength = 0;
                        }
                        else
                        {
                            line = Encoding.UTF8.GetString(data, lineStart, lineLength);
                        }
                        ProcessLine(line);
                    }
                    lineStart = i + 1;
                    lastLineEnd = i;
                }
            }
            // Now the index just past the last LF, or 0 when the chunk had none, so that chunk is
            // kept whole as pending.
            lastLineEnd++;
            if (lastLineEnd < length)
                AppendPending(data, lastLineEnd, length - lastLineEnd);
        }
    }
}
