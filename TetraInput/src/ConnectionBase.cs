/*
 * Manages one line-oriented text connection over either a serial port or a TCP client, chosen by
 * parsing the connection spec, and hands each complete received line to a subclass through
 * OnLineReceived. Settings are set first, then OpenConnection validates them, builds the matching
 * transport and wires its events into handlers that turn transport states into the abstract On*
 * callbacks. Received chunks are appended under receiveLock to a leftover buffer, split on the
 * delimiter, and the unfinished tail is kept for the next chunk. When auto-reconnect is on, trace
 * entries are also written to a LogExporter for the connection's name. CloseConnection or Dispose
 * unhooks and disposes everything through ReleaseConnection.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using BosMon.Exceptions;
using BosMon.IO;
using BosMon.Log;

internal abstract class ConnectionBase : IDisposable
{
    /// <summary>
    /// At most one of serialPort and tcpClient is set by OpenConnection, because it releases both
    /// before opening one; Send and Reconnect try the serial port first.
    /// </summary>
    private BosMonAutoReconnectSerialPort serialPort;
    private BosMonAsyncTcpClient tcpClient;
    /// <summary>
    /// Volatile so that IsOpen and IsDisposed can read these flags without taking connectionLock;
    /// writes mostly happen under that lock.
    /// </summary>
    private volatile bool isOpen;
    private volatile bool disposed;
    private string connectionName;
    private LogExporter logExporter;
    private int baudRate;
    private string connectionSpec;
    private Parity parity;
    private bool dtrRtsEnabled;
    private Encoding textEncoding;

    /// <summary>
    /// connectionLock guards the transport fields and the open/disposed state, receiveLock guards
    /// receiveBuffer, and exporterLock guards logExporter, so trace writes and receive parsing do
    /// not contend with opening or closing.
    /// </summary>
    private readonly object connectionLock = new object();
    private readonly object receiveLock = new object();
    private readonly object exporterLock = new object();
    private bool autoReconnect = true;
    /// <summary>
    /// The delimiter starts as the same table string that SendLine appends to outgoing lines.
    /// </summary>
    private string delimiter = StringTable.GetString2(444649902);
    /// <summary>
    /// Holds the text after the last delimiter seen, waiting for the rest of its line; read and
    /// replaced only under receiveLock.
    /// </summary>
    private string receiveBuffer = string.Empty;
    private LogPublisher trace = new LogPublisher(500);
    private int dataBits = 8;
    private StopBits stopBits = StopBits.One;

    protected abstract void OnLineReceived(string line);
    protected abstract void OnConnecting();
    protected abstract void OnConnected();
    protected abstract void OnReconnecting();
    protected abstract void OnFaulted(string message);
    protected abstract void OnStopped(string message);
    protected abstract void OnDisposing();

    public ConnectionBase()
    {
    }

    protected bool IsDisposed()
    {
        return disposed;
    }

    protected string GetDelimiter()
    {
        return delimiter;
    }

    /// <summary>
    /// Null is rejected and the delimiter cannot change while open, because ExtractLines and
    /// FindDelimiter read it on each received chunk.
    /// </summary>
    protected void SetDelimiter(string value)
    {
        if (value == null)
        {
            throw new BosMonArgumentNullException();
        }
        EnsureNotOpen();
        delimiter = value;
    }

    public LogPublisher GetTrace()
    {
        return trace;
    }

    public bool GetAutoReconnect()
    {
        return autoReconnect;
    }

    /// <summary>
    /// Unlike most setters this one has no open check, but the value is only read when
    /// OpenConnection runs, so a change takes effect on the next open.
    /// </summary>
    public void SetAutoReconnect(bool value)
    {
        autoReconnect = value;
    }

    public string GetConnectionName()
    {
        return connectionName;
    }

    public void SetConnectionName(string value)
    {
        connectionName = value;
    }

    public int GetBaudRate()
    {
        return baudRate;
    }

    /// <summary>
    /// This and the other guarded setters throw through EnsureNotOpen while connected, since the
    /// values are only copied into the transport at open time.
    /// </summary>
    public void SetBaudRate(int value)
    {
        EnsureNotOpen();
        baudRate = value;
    }

    public string GetConnectionSpec()
    {
        return connectionSpec;
    }

    public void SetConnectionSpec(string value)
    {
        EnsureNotOpen();
        connectionSpec = value;
    }

    public Parity GetParity()
    {
        return parity;
    }

    public void SetParity(Parity value)
    {
        EnsureNotOpen();
        parity = value;
    }

    public int GetDataBits()
    {
        return dataBits;
    }

    public void SetDataBits(int value)
    {
        EnsureNotOpen();
        dataBits = value;
    }

    public StopBits GetStopBits()
    {
        return stopBits;
    }

    public void SetStopBits(StopBits value)
    {
        EnsureNotOpen();
        stopBits = value;
    }

    public bool GetDtrRtsEnabled()
    {
        return dtrRtsEnabled;
    }

    public void SetDtrRtsEnabled(bool value)
    {
        EnsureNotOpen();
        dtrRtsEnabled = value;
    }

    public Encoding GetTextEncoding()
    {
        return textEncoding;
    }

    public void SetTextEncoding(Encoding value)
    {
        EnsureNotOpen();
        textEncoding = value;
    }

    public bool IsOpen()
    {
        return isOpen;
    }

    /// <summary>
    /// 262144 is 256 × 1024 characters; ProcessReceivedData discards the leftover buffer once it
    /// grows past this, and subclasses may override the limit.
    /// </summary>
    protected virtual int GetMaxBufferLength()
    {
        return 262144;
    }

    /// <summary>
    /// A spec is always required; a connection name is required only with auto-reconnect, because
    /// OpenConnection then names the LogExporter after it.
    /// </summary>
    private void ValidateSettings()
    {
        if (string.IsNullOrEmpty(connectionSpec))
        {
            throw new BosMonInternalException(StringTable.GetString2(444658392));
        }
        if (autoReconnect && string.IsNullOrEmpty(connectionName))
        {
            throw new BosMonInternalException(StringTable.GetString2(444658221));
        }
    }

    private void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
    }

    private void EnsureNotOpen()
    {
        if (isOpen)
        {
            throw new BosMonInternalException(StringTable.GetString2(444658198));
        }
    }

    /// <summary>
    /// True for any spec that ParseConnectionSpec classifies as serial or TCP; the parsed target is
    /// thrown away.
    /// </summary>
    public static bool IsValidConnectionSpec(string spec)
    {
        string target;
        return ParseConnectionSpec(spec, out target) != ParseResult.Invalid;
    }

    /// <summary>
    /// Null or empty specs are invalid. The serial branch takes the text from index 3 on and needs
    /// a positive integer with no sign, spaces or separators, then returns the whole spec as the
    /// port name. The TCP branch hands the text from index 6 on to TryParseEndpoint and returns
    /// that endpoint as the target. Prefixes are matched ignoring case, and anything else is
    /// invalid.
    /// </summary>
    public static ParseResult ParseConnectionSpec(string spec, out string target)
    {
        target = null;
        if (string.IsNullOrEmpty(spec))
        {
            return ParseResult.Invalid;
        }
        if (spec.StartsWith(StringTable.GetString2(444658286), StringComparison.OrdinalIgnoreCase) && spec.Length > 3)
        {
            int portNumber;
            if (!int.TryParse(spec.Substring(3), NumberStyles.None, CultureInfo.InvariantCulture, out portNumber) || portNumber <= 0)
            {
                return ParseResult.Invalid;
            }
            target = spec;
            return ParseResult.Serial;
        }
        if (spec.StartsWith(StringTable.GetString2(444658292), StringComparison.OrdinalIgnoreCase))
        {
            string endpoint = spec.Substring(6);
            string host;
            int port;
            if (!TryParseEndpoint(endpoint, out host, out port))
            {
                return ParseResult.Invalid;
            }
            target = endpoint;
            return ParseResult.Tcp;
        }
        return ParseResult.Invalid;
    }

    /// <summary>
    /// Splitting with a limit of 2 keeps any later colons in the port part, so "relay:5000" gives
    /// host "relay" and port 5000, while "relay:50:00" fails because "50:00" is not an integer. An
    /// empty host or a port outside 1 to IPEndPoint.MaxPort (65535) also fails, and on failure both
    /// outputs are reset.
    /// </summary>
    protected static bool TryParseEndpoint(string endpoint, out string host, out int port)
    {
        string[] parts = endpoint.Split(new[] { ':' }, 2);
        if (parts == null || parts.Length != 2 || parts[0].Length == 0
            || !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out port)
            || port < 1 || port > System.Net.IPEndPoint.MaxPort)
        {
            host = string.Empty;
            port = 0;
            return false;
        }
        host = parts[0];
        return true;
    }

    /// <summary>
    /// The transport references are swapped out under the lock and disposed outside it, so event
    /// handlers that snapshot serialPort or tcpClient see null and return. Handlers are detached
    /// before disposal so that late events don't reach this object, and dispose errors are
    /// swallowed so the rest of the cleanup still runs.
    /// </summary>
    private void ReleaseConnection()
    {
        BosMonAutoReconnectSerialPort port;
        BosMonAsyncTcpClient client;
        lock (connectionLock)
        {
            port = serialPort;
            serialPort = null;
            client = tcpClient;
            tcpClient = null;
        }
        if (port != null)
        {
            port.PortChangedEvent -= OnSerialPortChanged;
            port.DataReceived -= OnSerialDataReceived;
            port.ErrorReceived -= OnSerialError;
            try
            {
                port.Dispose();
            }
            catch
            {
            }
        }
        if (client != null)
        {
            client.DataReceivedEvent -= OnTcpDataReceived;
            client.ConnectionChangedEvent -= OnTcpConnectionChanged;
            client.ErrorEvent -= OnTcpError;
            try
            {
                client.Dispose();
            }
            catch
            {
            }
        }
        // Detaching the trace handler before disposing the exporter means no new trace entries
        // head for an exporter that is going away; WriteTraceEntry also checks for null under
        // exporterLock.
        trace.RemoveEntryHandler(WriteTraceEntry);
        lock (exporterLock)
        {
            if (logExporter != null)
            {
                try
                {
                    logExporter.Dispose();
                }
                catch
                {
                }
                logExporter = null;
            }
        }
        // Clearing the leftover text keeps a partial line from a previous connection from being
        // joined to data on the next one.
        lock (receiveLock)
        {
            receiveBuffer = string.Empty;
        }
    }

    /// <summary>
    /// Calling it while already open returns quietly. Any failure during setup, whether validation,
    /// an unparsable spec or a transport Open that throws, releases whatever was half built, clears
    /// isOpen, reports OnFaulted(null) and rethrows to the caller.
    /// </summary>
    protected virtual void OpenConnection()
    {
        try
        {
            lock (connectionLock)
            {
                ThrowIfDisposed();
                if (isOpen)
                {
                    return;
                }
                ValidateSettings();
                // Clears any transport, exporter or buffer left from an earlier open before
                // building new ones; ReleaseConnection takes connectionLock again, which is
                // allowed because Monitor locks are reentrant on the same thread.
                ReleaseConnection();
                // Only auto-reconnect connections export their trace to a LogExporter. Failure to
                // create it is logged and the open goes on without it.
                if (autoReconnect)
                {
                    try
                    {
                        lock (exporterLock)
                        {
                            logExporter = new LogExporter(connectionName, true);
                        }
                        trace.AddEntryHandler(WriteTraceEntry);
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteLine(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444658241),
                            string.Concat(new[] { StringTable.GetString2(444658252), connectionName, StringTable.GetString2(444658268), connectionSpec, StringTable.GetString2(444658098), ex.Message }));
                    }
                }
                // The spec is parsed again here rather than trusting an earlier
                // IsValidConnectionSpec result, since the guarded setter allowed any string.
                string target;
                ParseResult result = ParseConnectionSpec(connectionSpec, out target);
                if (result == ParseResult.Tcp)
                {
                    OpenTcp(target);
                }
                else if (result == ParseResult.Serial)
                {
                    OpenSerial(target);
                }
                else
                {
                    throw new BosMonIOException(StringTable.GetString2(444658144));
                }
                // isOpen is set only after the transport's Open has returned without throwing.
                isOpen = true;
            }
        }
        catch (Exception)
        {
            ReleaseConnection();
            isOpen = false;
            OnFaulted(null);
            throw;
        }
    }

    /// <summary>
    /// The endpoint comes from ParseConnectionSpec, so this parse normally succeeds. tcpClient is
    /// assigned before Open so that, if Open throws, the catch in OpenConnection can still dispose
    /// the client through ReleaseConnection.
    /// </summary>
    private void OpenTcp(string endpoint)
    {
        string host;
        int port;
        if (!TryParseEndpoint(endpoint, out host, out port))
        {
            throw new BosMonInternalException(StringTable.GetString2(444658144));
        }
        var client = new BosMonAsyncTcpClient(host, port);
        // With no text encoding set, the platform default encoding is used, the same fallback as
        // on the serial path.
        client.Encoding = textEncoding ?? Encoding.Default;
        client.AutoReconnectDelay = 30000;
        client.ConnectionChangedEvent += OnTcpConnectionChanged;
        client.DataReceivedEvent += OnTcpDataReceived;
        client.ErrorEvent += OnTcpError;
        tcpClient = client;
        BosMonLog.WriteLine(LogSeverity.Debug, StringTable.GetString2(444650262), StringTable.GetString2(444658241),
            string.Concat(new[] { StringTable.GetString2(444658171), client.Hostname, StringTable.GetString2(444658136), client.Port.ToString(), StringTable.GetString2(444657960) }));
        client.Open();
    }

    /// <summary>
    /// The SerialPort is built from the stored settings; DTR and RTS both follow the one flag. It
    /// is wrapped in the auto-reconnecting port, which is stored before Open for the same cleanup
    /// reason as on the TCP path.
    /// </summary>
    private void OpenSerial(string portName)
    {
        var port = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
        port.Encoding = textEncoding ?? Encoding.Default;
        port.DtrEnable = dtrRtsEnabled;
        port.RtsEnable = dtrRtsEnabled;
        port.WriteTimeout = 1000;
        var reconnectingPort = new BosMonAutoReconnectSerialPort(port);
        reconnectingPort.ReconnectDelay = 30000;
        reconnectingPort.PortChangedEvent += OnSerialPortChanged;
        reconnectingPort.DataReceived += OnSerialDataReceived;
        reconnectingPort.ErrorReceived += OnSerialError;
        serialPort = reconnectingPort;
        BosMonLog.WriteLine(LogSeverity.Debug, StringTable.GetString2(444650262), StringTable.GetString2(444658241),
            string.Concat(new[]
            {
                StringTable.GetString2(444657969), port.PortName,
                StringTable.GetString2(444657930), port.BaudRate.ToString(),
                StringTable.GetString2(444658018), port.Handshake.ToString(),
                StringTable.GetString2(444658039), port.DataBits.ToString(),
                StringTable.GetString2(444657995), port.StopBits.ToString(),
                StringTable.GetString2(444658015), port.Parity.ToString(),
                StringTable.GetString2(444657960)
            }));
        reconnectingPort.Open();
    }

    /// <summary>
    /// Runs for every trace entry while attached. If a write fails, the exporter is logged,
    /// disposed and set to null, so later entries return early instead of failing again; the
    /// handler stays attached until ReleaseConnection.
    /// </summary>
    private void WriteTraceEntry(object sender, NumberPair entry)
    {
        lock (exporterLock)
        {
            if (logExporter == null)
            {
                return;
            }
            try
            {
                logExporter.WriteRecord(entry);
            }
            catch (Exception ex)
            {
                BosMonLog.WriteLine(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444657837),
                    StringTable.GetString2(444658252) + connectionName + StringTable.GetString2(444658268) + connectionSpec + StringTable.GetString2(444657796) + ex.Message);
                try
                {
                    logExporter.Dispose();
                }
                catch
                {
                }
                logExporter = null;
            }
        }
    }

    /// <summary>
    /// Puts the error into the trace and the debug log. The cast of sender assumes the event comes
    /// from the TCP client, and any exception here, including a failed cast, is logged rather than
    /// passed to the client.
    /// </summary>
    protected virtual void OnTcpError(object sender, ErrorEventArgs e)
    {
        try
        {
            LogPublisher publisher = GetTrace();
            if (publisher != null)
            {
                publisher.LogError(e.Error.ToString());
            }
            var client = (BosMonAsyncTcpClient)sender;
            BosMonLog.WriteLine(LogSeverity.Debug, StringTable.GetString2(444650262), StringTable.GetString2(444657919),
                StringTable.GetString2(444657867) + e.Error.ToString() + StringTable.GetString2(444657885) + client.Hostname);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444657919), ex);
        }
    }

    /// <summary>
    /// Reads the snapshot of tcpClient so that a connection released on another thread is skipped.
    /// The data is pulled with ReadExisting rather than taken from the event args, and parsing is
    /// done under receiveLock.
    /// </summary>
    protected virtual void OnTcpDataReceived(object sender, DataReceivedEventArgs e)
    {
        try
        {
            BosMonAsyncTcpClient client = tcpClient;
            if (client == null)
            {
                return;
            }
            lock (receiveLock)
            {
                ProcessReceivedData(client.ReadExisting());
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444657715), ex);
        }
    }

    /// <summary>
    /// Every TCP state change, including Connecting and Connected, clears the leftover buffer
    /// before the matching callback runs: Failed maps to OnFaulted and Disconnected to OnStopped,
    /// both with a null message. States not listed here only reach the trace.
    /// </summary>
    protected virtual void OnTcpConnectionChanged(object sender, ConnectionChangedEventArgs e)
    {
        try
        {
            LogPublisher publisher = GetTrace();
            if (publisher != null)
            {
                publisher.LogWarning(e.ConnectionState.ToString());
            }
            lock (receiveLock)
            {
                receiveBuffer = string.Empty;
            }
            if (e.ConnectionState == TcpConnectionStates.Connecting)
            {
                OnConnecting();
            }
            else if (e.ConnectionState == TcpConnectionStates.Connected)
            {
                OnConnected();
            }
            else if (e.ConnectionState == TcpConnectionStates.Failed)
            {
                OnFaulted(null);
            }
            else if (e.ConnectionState == TcpConnectionStates.Disconnected)
            {
                OnStopped(null);
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444657670), ex);
        }
    }

    /// <summary>
    /// Unlike the TCP handler, the buffer is cleared only for Reconnecting, Failed and
    /// Disconnected, and the serial port's message is passed on to OnFaulted and OnStopped. The
    /// null-conditional access lets the trace line be written even if sender is not the
    /// reconnecting port.
    /// </summary>
    private void OnSerialPortChanged(object sender, PortChangedEventArgs e)
    {
        try
        {
            var port = sender as BosMonAutoReconnectSerialPort;
            LogPublisher publisher = GetTrace();
            if (publisher != null)
            {
                publisher.LogWarning(string.Concat(new[]
                {
                    port?.SerialPort?.PortName,
                    StringTable.GetString2(444657694),
                    e.ConnectionState.ToString(),
                    StringTable.GetString2(444649922),
                    e.Message
                }));
            }
            switch (e.ConnectionState)
            {
                case PortChangedEventArgs.ConnectionStates.Connecting:
                    OnConnecting();
                    break;
                case PortChangedEventArgs.ConnectionStates.Connected:
                    OnConnected();
                    break;
                case PortChangedEventArgs.ConnectionStates.Reconnecting:
                    lock (receiveLock)
                    {
                        receiveBuffer = string.Empty;
                    }
                    OnReconnecting();
                    break;
                case PortChangedEventArgs.ConnectionStates.Failed:
                    lock (receiveLock)
                    {
                        receiveBuffer = string.Empty;
                    }
                    OnFaulted(e.Message);
                    break;
                case PortChangedEventArgs.ConnectionStates.Disconnected:
                    lock (receiveLock)
                    {
                        receiveBuffer = string.Empty;
                    }
                    OnStopped(e.Message);
                    break;
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444657670), ex);
        }
    }

    /// <summary>
    /// Serial line errors are only traced and logged; they do not change the connection state or
    /// call any On* callback.
    /// </summary>
    protected virtual void OnSerialError(object sender, SerialErrorReceivedEventArgs e)
    {
        try
        {
            LogPublisher publisher = GetTrace();
            if (publisher != null)
            {
                publisher.LogError(e.EventType.ToString());
            }
            BosMonLog.WriteLine(LogSeverity.Debug, StringTable.GetString2(444650262), StringTable.GetString2(444657919),
                StringTable.GetString2(444657867) + e.EventType.ToString() + StringTable.GetString2(444657767) + connectionSpec);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444657919), ex);
        }
    }

    /// <summary>
    /// Each match becomes one line, with a single '\r' just before the delimiter removed, and the
    /// loop goes on with the text after the delimiter. If the delimiter were "\n", input
    /// "A\r\nB\nC" would deliver "A" and "B" and return "C" as the leftover for the next chunk.
    /// </summary>
    public virtual string ExtractLines(string text)
    {
        int index;
        int delimiterLength;
        for (; (index = FindDelimiter(text, out delimiterLength)) >= 0; text = text.Substring(index + delimiterLength))
        {
            int lineLength = index;
            if (lineLength > 0 && text[lineLength - 1] == '\r')
            {
                lineLength--;
            }
            OnLineReceived(text.Substring(0, lineLength));
        }
        return text;
    }

    /// <summary>
    /// Ordinal matching is not requested, so IndexOf compares using the current culture; subclasses
    /// may override this to match other delimiters and report their length.
    /// </summary>
    protected virtual int FindDelimiter(string text, out int delimiterLength)
    {
        delimiterLength = delimiter.Length;
        return text.IndexOf(delimiter);
    }

    /// <summary>
    /// Same pattern as the TCP receive handler: snapshot the port, skip if it has been released,
    /// and parse under receiveLock.
    /// </summary>
    private void OnSerialDataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        try
        {
            BosMonAutoReconnectSerialPort port = serialPort;
            if (port == null)
            {
                return;
            }
            lock (receiveLock)
            {
                ProcessReceivedData(port.ReadExisting());
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444657715), ex);
        }
    }

    /// <summary>
    /// Must be called with receiveLock held, since it reads and replaces receiveBuffer. Empty
    /// chunks are ignored. If no delimiter arrives and the leftover grows past GetMaxBufferLength,
    /// for example to 262145 characters, the whole leftover is logged and dropped rather than kept
    /// growing.
    /// </summary>
    private void ProcessReceivedData(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return;
        }
        trace?.LogMessage(data);
        receiveBuffer = ExtractLines(receiveBuffer + data);
        if (receiveBuffer.Length > GetMaxBufferLength())
        {
            BosMonLog.WriteLine(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444657715),
                string.Concat(new[] { StringTable.GetString2(444657781), connectionSpec, StringTable.GetString2(444657748), GetMaxBufferLength().ToString(), StringTable.GetString2(444659626) }));
            receiveBuffer = string.Empty;
        }
    }

    /// <summary>
    /// Appends the same table string that the delimiter field starts with, whatever the delimiter
    /// has since been set to.
    /// </summary>
    protected virtual void SendLine(string line)
    {
        Send(line + StringTable.GetString2(444649902));
    }

    /// <summary>
    /// Uses snapshots of both transport fields so that a concurrent release can't null one between
    /// the check and the call. With no transport it throws. Failures are traced with the text and
    /// then rethrown, and only a successful write is traced as information.
    /// </summary>
    protected virtual void Send(string text)
    {
        ThrowIfDisposed();
        BosMonAutoReconnectSerialPort port = serialPort;
        BosMonAsyncTcpClient client = tcpClient;
        try
        {
            if (port != null)
            {
                port.Write(text);
            }
            else if (client != null)
            {
                client.Send(text);
            }
            else
            {
                throw new BosMonInternalException(StringTable.GetString2(444659681));
            }
        }
        catch (Exception ex)
        {
            trace?.LogException(text, ex);
            throw;
        }
        trace?.LogInformation(text);
    }

    protected virtual void Send(byte[] data)
    {
        ThrowIfDisposed();
        if (data == null)
        {
            throw new BosMonArgumentNullException();
        }
        BosMonAutoReconnectSerialPort port = serialPort;
        BosMonAsyncTcpClient client = tcpClient;
        // The trace text is built before sending: each byte is formatted with a table format
        // string and the results are joined, so the trace shows the bytes as text rather than
        // decoding them.
        string text = string.Concat(Array.ConvertAll(data, b => b.ToString(StringTable.GetString2(444658387))));
        try
        {
            if (port != null)
            {
                port.Write(data, 0, data.Length);
            }
            else if (client != null)
            {
                client.Send(data, 0, data.Length);
            }
            else
            {
                throw new BosMonInternalException(StringTable.GetString2(444659681));
            }
        }
        catch (Exception ex)
        {
            trace?.LogException(text, ex);
            throw;
        }
        trace?.LogInformation(text);
    }

    /// <summary>
    /// Asks the active transport to reconnect, the serial port first; with neither set it does
    /// nothing and does not throw.
    /// </summary>
    protected void Reconnect()
    {
        BosMonAutoReconnectSerialPort port = serialPort;
        BosMonAsyncTcpClient client = tcpClient;
        if (port != null)
        {
            port.Reconnect();
            return;
        }
        if (client != null)
        {
            client.Reconnect();
        }
    }

    /// <summary>
    /// A no-op when not open. isOpen is cleared and an endpoint description is taken under the
    /// lock, so a second call returns early. OnReconnecting is called before release and its errors
    /// are only logged, then OnFaulted(null) runs after the transport is gone.
    /// </summary>
    protected virtual void CloseConnection()
    {
        string endpoint;
        lock (connectionLock)
        {
            if (!isOpen)
            {
                return;
            }
            isOpen = false;
            endpoint = serialPort != null
                ? serialPort.SerialPort.PortName
                : tcpClient != null
                    ? tcpClient.Hostname + StringTable.GetString2(444659653) + tcpClient.Port.ToString()
                    : string.Empty;
        }
        try
        {
            OnReconnecting();
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444659661), ex);
        }
        ReleaseConnection();
        OnFaulted(null);
        BosMonLog.WriteLine(LogSeverity.Debug, StringTable.GetString2(444650262), StringTable.GetString2(444659661),
            StringTable.GetString2(444659673) + endpoint + StringTable.GetString2(444657960));
    }

    public virtual void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag is set only once under connectionLock, so repeated calls return early.
    /// With disposing true, OnDisposing runs before CloseConnection, each guarded so that one
    /// failing does not skip the other. With false, only the flag is set.
    /// </summary>
    protected virtual void DisposeCore(bool disposing)
    {
        lock (connectionLock)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
        }
        if (disposing)
        {
            try
            {
                OnDisposing();
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444659501), ex);
            }
            try
            {
                CloseConnection();
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444659501), ex);
            }
        }
    }
}
