/*
 * Drives a serial radio receiver through a one-command-at-a-time text protocol and decodes the
 * lines it sends unasked. A Request or Set method records the pending command, its reply handler
 * and its arguments, starts a one-shot timeout and raises commandSent with the command text. Each
 * incoming line is then passed to ProcessResponse. While a reply handler is set, lines go only to
 * it, and it ends the command through CompleteCommand or FailCommand, or the timeout ends it
 * through AbortCommand; these raise succeeded, failed or aborted. With no handler set, lines are
 * parsed as pager telegrams or as multi-line channel blocks, and the results are raised through
 * dataReceived.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using System;
using System.Timers;

internal sealed class RadioController
{
    /// <summary>
    /// Receives one reply line plus the argument array that BeginCommand stored for the pending
    /// command.
    /// </summary>
    protected delegate void ResponseHandler( string response, object[] args );

    public enum CommandType
    {
        None,
        Hello,
        SystemInformation,
        StandBy,
        SetRxMode,
        SetDecodeMode,
        SetBaudrate,
        SetFrequency,
        GetRssi,
        GetFrequencyOffset,
        GetSquelch,
        IncreaseSquelch,
        DecreaseSquelch,
        ToggleDebug,
        ReadRegister,
        WriteRegister,
        Reset,
        Password
    }

    public enum BaudRate
    {
        Baud512,
        Baud1200,
        Baud2400
    }

    public enum DecodeMode
    {
        SuppressedMode,
        Alphanumeric,
        NemericStandard,
        NumericHex,
        RawDataHex
    }

    /// <summary>
    /// Tracks the multi-line system information reply. Step counts the lines accepted so far, from
    /// 0 to 3, and the two value lines are held until the closing empty line arrives.
    /// </summary>
    private sealed class SystemInfoState
    {
        public int Step;
        public string FirstValue = string.Empty;
        public string SecondValue = string.Empty;
    }

    // receive buffers for recognizing frames
    private sealed class ChannelState
    {
        public enum ChannelFlags
        {
            Header = 1,
            CapcodeLine = 2,
            Text = 4,
        }

        /// <summary>
        /// Header is set by the first ZVEI1 line of a block and stays set while the state lives.
        /// CapcodeLine and Text mark an item waiting to be emitted, and FlushChannelState clears
        /// them.
        /// </summary>
        public ChannelFlags flags;
        /// <summary>
        /// totalFirst, totalSecond and sampleCount accumulate over every header line of the block.
        /// FlushChannelState divides the totals by sampleCount to report integer averages.
        /// </summary>
        public int totalFirst;
        public int totalSecond;
        /// <summary>
        /// Per-item total of the two-digit hex field taken from each capcode and text line. A value
        /// of 255 counts as 3, and the total is reset after each item is emitted.
        /// </summary>
        public int sum;
        public int sampleCount;
        public string indicator = string.Empty;
        public string identifier = string.Empty;
        public string tag = string.Empty;
        public string description = string.Empty;

        public bool HasFlag( ChannelFlags flag )
        {
            // True only when every bit of flag is set, so a combined mask requires all of its
            // bits.
            return ((flags & flag) == flag);
        }

        public void AddFlag( ChannelFlags flag )
        {
            this.flags |= flag;
        }

        public void RemoveFlag( ChannelFlags flag )
        {
            this.flags &= ~flag;
        }

        public void ClearFlags()
        {
            this.flags = 0;
        }
    }

    private CommandType currentCommand;
    /// <summary>
    /// Null whenever no command is waiting for a reply. ProcessResponse uses this to choose between
    /// routing a line to the command and parsing it as received data.
    /// </summary>
    private ResponseHandler responseHandler;
    /// <summary>
    /// Holds the arguments of the current command. ParseLine also reuses it to carry the
    /// ChannelState of an open block from one line to the next. Ending a command does not clear it.
    /// </summary>
    protected object[] currentArgs;
    private Timer timeoutTimer;
    private int timeoutMs = 5000;

    private ControlArgsHandler succeeded;
    private ControlArgsHandler failed;
    private ControlArgsHandler aborted;
    private MessageEventHandler commandSent;
    private DataEventHandler dataReceived;

    public RadioController()
    {
        timeoutTimer = new Timer();
        // Every event starts as an empty delegate, so Invoke can be called without a null check
        // even when there are no subscribers.
        succeeded = delegate
        {
        };
        failed = delegate
        {
        };
        aborted = delegate
        {
        };
        commandSent = delegate
        {
        };
        dataReceived = delegate
        {
        };

        timeoutTimer.Elapsed += OnTimeoutElapsed;
        // One-shot: each Start fires Elapsed at most once, and CompleteCommand, FailCommand and
        // AbortCommand each stop the timer.
        timeoutTimer.AutoReset = false;
    }

    /// <summary>
    /// Adds a subscriber to succeeded. The Add and Remove pairs below for failed, aborted,
    /// commandSent and dataReceived work the same way on their own fields.
    /// </summary>
    public void AddSucceededHandler( ControlArgsHandler value )
    {
        ControlArgsHandler handler = succeeded;
        ControlArgsHandler previous;
        do
        {
            previous = handler;
            ControlArgsHandler combined = (ControlArgsHandler)Delegate.Combine(previous, value);
            // CompareExchange stores combined only if the field still holds previous, and it
            // returns the value it found. A different value means another thread changed the list
            // in the meantime, so the loop rebuilds from that newer value.
            handler = System.Threading.Interlocked.CompareExchange(ref succeeded, combined, previous);
        }
        while (handler != previous);
    }

    public void RemoveSucceededHandler( ControlArgsHandler value )
    {
        ControlArgsHandler handler = succeeded;
        ControlArgsHandler previous;
        do
        {
            previous = handler;
            // Delegate.Remove drops the last occurrence of value. If value is not subscribed, the
            // list is unchanged and the exchange succeeds on the first pass.
            ControlArgsHandler combined = (ControlArgsHandler)Delegate.Remove(previous, value);
            handler = System.Threading.Interlocked.CompareExchange(ref succeeded, combined, previous);
        }
        while (handler != previous);
    }

    public void AddFailedHandler( ControlArgsHandler value )
    {
        ControlArgsHandler handler = failed;
        ControlArgsHandler previous;
        do
        {
            previous = handler;
            ControlArgsHandler combined = (ControlArgsHandler)Delegate.Combine(previous, value);
            handler = System.Threading.Interlocked.CompareExchange(ref failed, combined, previous);
        }
        while (handler != previous);
    }

    public void RemoveFailedHandler( ControlArgsHandler value )
    {
        ControlArgsHandler handler = failed;
        ControlArgsHandler previous;
        do
        {
            previous = handler;
            ControlArgsHandler combined = (ControlArgsHandler)Delegate.Remove(previous, value);
            handler = System.Threading.Interlocked.CompareExchange(ref failed, combined, previous);
        }
        while (handler != previous);
    }

    public void AddAbortedHandler( ControlArgsHandler value )
    {
        ControlArgsHandler handler = aborted;
        ControlArgsHandler previous;
        do
        {
            previous = handler;
            ControlArgsHandler combined = (ControlArgsHandler)Delegate.Combine(previous, value);
            handler = System.Threading.Interlocked.CompareExchange(ref aborted, combined, previous);
        }
        while (handler != previous);
    }

    public void RemoveAbortedHandler( ControlArgsHandler value )
    {
        ControlArgsHandler handler = aborted;
        ControlArgsHandler previous;
        do
        {
            previous = handler;
            ControlArgsHandler combined = (ControlArgsHandler)Delegate.Remove(previous, value);
            handler = System.Threading.Interlocked.CompareExchange(ref aborted, combined, previous);
        }
        while (handler != previous);
    }

    public void AddCommandSentHandler( MessageEventHandler value )
    {
        MessageEventHandler handler = commandSent;
        MessageEventHandler previous;
        do
        {
            previous = handler;
            MessageEventHandler combined = (MessageEventHandler)Delegate.Combine(previous, value);
            handler = System.Threading.Interlocked.CompareExchange(ref commandSent, combined, previous);
        }
        while (handler != previous);
    }

    public void RemoveCommandSentHandler( MessageEventHandler value )
    {
        MessageEventHandler handler = commandSent;
        MessageEventHandler previous;
        do
        {
            previous = handler;
            MessageEventHandler combined = (MessageEventHandler)Delegate.Remove(previous, value);
            handler = System.Threading.Interlocked.CompareExchange(ref commandSent, combined, previous);
        }
        while (handler != previous);
    }

    public void AddDataReceivedHandler( DataEventHandler value )
    {
        DataEventHandler handler = dataReceived;
        DataEventHandler previous;
        do
        {
            previous = handler;
            DataEventHandler combined = (DataEventHandler)Delegate.Combine(previous, value);
            handler = System.Threading.Interlocked.CompareExchange(ref dataReceived, combined, previous);
        }
        while (handler != previous);
    }

    public void RemoveDataReceivedHandler( DataEventHandler value )
    {
        DataEventHandler handler = dataReceived;
        DataEventHandler previous;
        do
        {
            previous = handler;
            DataEventHandler combined = (DataEventHandler)Delegate.Remove(previous, value);
            handler = System.Threading.Interlocked.CompareExchange(ref dataReceived, combined, previous);
        }
        while (handler != previous);
    }

    public int GetTimeoutMs()
    {
        return this.timeoutMs;
    }


    /// <summary>
    /// Takes effect from the next command sent; a timer that is already running keeps its old
    /// interval.
    /// </summary>
    public void SetTimeoutMs( int value )
    {
        timeoutMs = value;
    }

    /// <summary>
    /// Expects one line per call. A pending command's handler consumes the line alone. Otherwise
    /// the line is tried both as a telegram and as part of a channel block, and each parser ignores
    /// shapes it does not recognize.
    /// </summary>
    public void ProcessResponse( string response )
    {
        // Copied to a local because the timeout thread can set the field to null between the null
        // check and the call.
        ResponseHandler handler = responseHandler;
        if (handler != null)
        {
            handler(response, currentArgs);
            return;
        }
        ParseTelegram(response);
        ParseLine(response);
    }

    private void ParseTelegram( string line )
    {
        // Layout is seven digits, a space, a subcode A to D, a space, one function character, '>',
        // a space, then the message. For example, "1234567 B 3> text" gives capcode 1234567,
        // subcode B, function 3 and message "text".
        if (line.Length > 12 && line[7] == ' ' && line[9] == ' ' && line[12] == ' ' && line[11] == '>' && line[8] >= 'A' && line[8] <= 'D'
            && char.IsDigit(line[0]) && char.IsDigit(line[1]) && char.IsDigit(line[2]) && char.IsDigit(line[3]) && char.IsDigit(line[4]) && char.IsDigit(line[5]) && char.IsDigit(line[6]))
        {
            string capcode = line.Substring(0, 7);
            string subcode = line[8].ToString();
            string function = line[10].ToString();
            // Length over 12 keeps this call valid, and a 13-character line yields an empty
            // message.
            string datamessage = line.Substring(13);
            // A message equal to the string converted from hex "00" is reported as null.
            if (datamessage.Equals(Converter.HexToAsciiString("00")))
            {
                datamessage = null;
            }
            // Raised with CommandType.None because the line does not answer any command.
            dataReceived.Invoke(this, new DataEventArgs(CommandType.None, new ChannelData(capcode, subcode, function, datamessage)));
        }
    }

    /// <summary>
    /// Emits the pending item, if a capcode line was seen, then clears the per-item fields. Header,
    /// the totals and sampleCount survive, so later items in the same block report the same
    /// averages. For example, header values 10 and 13 give totalFirst 23 and sampleCount 2, which
    /// is reported as 11.
    /// </summary>
    private void FlushChannelState( ChannelState state )
    {
        if (state.HasFlag(ChannelState.ChannelFlags.CapcodeLine))
        {
            // sampleCount is at least 1 here, because Header is set only after a header line has
            // incremented it, and ParseLine checks Header before any flush.
            dataReceived.Invoke(this, new DataEventArgs(CommandType.None, new ExtendedItemInfo(state.identifier, state.tag, state.indicator, state.description, state.sum, state.totalFirst / state.sampleCount, state.totalSecond / state.sampleCount)));
        }
        state.description = string.Empty;
        state.tag = string.Empty;
        state.indicator = string.Empty;
        state.identifier = string.Empty;
        state.sum = 0;
        state.RemoveFlag(ChannelState.ChannelFlags.CapcodeLine | ChannelState.ChannelFlags.Text);
    }

    /// <summary>
    /// Assembles a channel block across calls. A ZVEI1 header line opens or extends the block,
    /// capcode lines start items, '|' text lines add to the description, and an empty line closes
    /// the block.
    /// </summary>
    private void ParseLine( string line )
    {
        string text;

        // 'as' gives null when currentArgs holds a command's arguments, such as a boxed enum, an
        // int or a SystemInfoState, so those are never treated as an open block.
        ChannelState state = currentArgs != null ? currentArgs[0] as ChannelState : null;
        // A header line has 28 characters: "ZVEI1" at characters 0-4, a four-character number at
        // 5-8, "  Funkgespr.T" at 9-21 and a six-character number at 22-27.
        if (line.Length == 28 && line.Substring(0, 5).Equals("ZVEI1") && line.Substring(9, 13).Equals("  Funkgespr.T"))
        {
            if (state == null)
            {
                state = new ChannelState();
            }
            string first = line.Substring(5, 4);
            string second = line.Substring(22, 6);
            int num2;
            int num3;
            // On a non-numeric value the line is logged and dropped. A state created just above is
            // discarded, and currentArgs is left unchanged.
            if (!int.TryParse(first, out num2) || !int.TryParse(second, out num3))
            {
                BosMonLog.WriteLine(LogSeverity.Debug, "SerialCommunicationHandler", "Zweitempfang parsen", "Kann Parameter nicht in Zahl wandeln! Parameter: " + line);
                return;
            }
            state.totalFirst += num2;
            state.totalSecond += num3;
            state.sampleCount++;
            state.AddFlag(ChannelState.ChannelFlags.Header);
            // Storing the state in currentArgs is what lets the following lines of the block find
            // it.
            this.currentArgs = new object[]
            {
                state
            };
            return;
        }
        if (state == null || !state.HasFlag(ChannelState.ChannelFlags.Header))
        {
            return;
        }
        // An empty line ends the block: the pending item is emitted and the state is discarded, so
        // the next header line starts fresh totals.
        if (line.Length == 0)
        {
            FlushChannelState(state);
            currentArgs = null;
            return;
        }
        // A capcode line has 35 characters: spaces at 3 and 7, two hex digits at 12-13, an
        // indicator of -, +, * or ~ at 25, a seven-character identifier at 27-33 and a tag
        // character at 34.
        if (line.Length == 35 && line[3] == ' ' && line[7] == ' ' && (line[25] == '-' || line[25] == '+' || line[25] == '*' || line[25] == '~') && Converter.IsHex(line.Substring(12, 2)))
        {
            // A second capcode line arriving before the first item is emitted flushes that first
            // item, so each capcode line yields its own item.
            if (state.HasFlag(ChannelState.ChannelFlags.CapcodeLine))
            {
                FlushChannelState(state);
            }
            int num = Converter.HexToInt(line.Substring(12, 2));
            state.sum += ((num == 255) ? 3 : num);
            state.indicator = line[25].ToString();
            state.identifier = line.Substring(27, 7);
            state.tag = line[34].ToString();
            state.AddFlag(ChannelState.ChannelFlags.CapcodeLine);
            return;
        }
        // Text lines count only after a capcode line; before one, they are ignored.
        if (!state.HasFlag(ChannelState.ChannelFlags.CapcodeLine))
        {
            return;
        }
        // A text line is longer than 27 characters, with spaces at 3 and 7, two hex digits at
        // 12-13 and '|' at 25. The text itself starts at character 27.
        if (line.Length > 27 && line[3] == ' ' && line[7] == ' ' && line[25] == '|' && Converter.IsHex(line.Substring(12, 2)))
        {
            int num = Converter.HexToInt(line.Substring(12, 2));
            text = line.Substring(27);
            state.sum += ((num == 255) ? 3 : num);
            // A bare "|" only adds to sum, and " | OKAY" emits the item. Any other text is
            // appended to the description with no separator.
            if (text.Equals("|"))
            {
                return;
            }
            if (text.Equals(" | OKAY"))
            {
                FlushChannelState(state);
                return;
            }
            state.description += text;
            state.AddFlag(ChannelState.ChannelFlags.Text);
        }
    }

    /// <summary>
    /// Runs on a thread-pool thread, since the timer has no SynchronizingObject, and ends whatever
    /// command is current by raising aborted.
    /// </summary>
    private void OnTimeoutElapsed( object sender, System.Timers.ElapsedEventArgs e )
    {
        AbortCommand(currentCommand);
    }

    /// <summary>
    /// Fail, Abort and Complete each stop the timer and clear the command and handler before
    /// raising their event. This lets a subscriber start the next command from inside the event
    /// without that command being cleared afterwards.
    /// </summary>
    private void FailCommand( CommandType command )
    {
        BosMonLog.WriteLine(LogSeverity.Debug, "SerialCommunicationHandler", "zeitüberschreitung", "Handshake\t" + command.ToString() + " ausgelöst!");
        timeoutTimer.Stop();
        currentCommand = CommandType.None;
        responseHandler = null;
        failed.Invoke(this, new ResultEventArgs(command));
    }

    private void AbortCommand( CommandType command )
    {
        BosMonLog.WriteLine(LogSeverity.Debug, "SerialCommunicationHandler", "zeitüberschreitung erzeugt", "Handshake\t" + command.ToString() + " ausgelöst!");
        timeoutTimer.Stop();
        currentCommand = CommandType.None;
        responseHandler = null;
        aborted.Invoke(this, new ResultEventArgs(command));
    }

    private void CompleteCommand( CommandType command )
    {
        BosMonLog.WriteLine(LogSeverity.Debug, "SerialCommunicationHandler", "Ende Handshake", "Handshake\t" + command.ToString() + "\tabgeschlossen");
        timeoutTimer.Stop();
        currentCommand = CommandType.None;
        responseHandler = null;
        succeeded.Invoke(this, new ResultEventArgs(command));
    }

    /// <summary>
    /// Like the other overload, but passes a result record to succeeded subscribers.
    /// </summary>
    private void CompleteCommand( CommandType command, RecordBase2 result )
    {
        BosMonLog.WriteLine(LogSeverity.Debug, "SerialCommunicationHandler", "Ende Handshake", "Handshake\t" + command.ToString() + "\tabgeschlossen");
        timeoutTimer.Stop();
        currentCommand = CommandType.None;
        responseHandler = null;
        succeeded.Invoke(this, new ResultEventArgs(command, result));
    }

    /// <summary>
    /// Must run before SendCommand so the handler is in place when the reply arrives. It neither
    /// touches the timer nor checks for a command already pending; any earlier command's state is
    /// simply replaced.
    /// </summary>
    private void BeginCommand( CommandType command, ResponseHandler handler, object[] args )
    {
        currentCommand = command;
        currentArgs = args;
        responseHandler = handler;
    }

    private bool ResponseEquals( string response, string expected )
    {
        return response.Equals(expected);
    }

    public void SendHello()
    {
        BeginCommand(CommandType.Hello, new ResponseHandler(OnHelloResponse), null);
        SendCommand("Hallo");
    }

    /// <summary>
    /// Lines other than the expected greeting are ignored rather than failing the command, so it
    /// stays open until the greeting arrives or the timeout fires.
    /// </summary>
    private void OnHelloResponse( string response, object[] args )
    {
        if (!ResponseEquals(response, "Hallo f. Alarmumfeld\r"))
        {
            return;
        }
        CompleteCommand(currentCommand);
    }

    public void RequestSystemInformation()
    {
        // The reply has four lines: the "Systemdaten:" heading, two value lines stored exactly as
        // received, and an empty line. A wrong heading or a non-empty fourth line fails the
        // command. A fresh SystemInfoState is passed on each request, so Step starts at 0.
        BeginCommand(CommandType.SystemInformation, delegate (string response, object[] args)
        {
            SystemInfoState state = (SystemInfoState)args[0];
            switch (state.Step)
            {
                default:
                    return;
                case 0:
                    if (!ResponseEquals(response, "Systemdaten:\r"))
                    {
                        FailCommand(currentCommand);
                        return;
                    }
                    state.Step++;
                    return;
                case 1:
                    state.FirstValue = response;
                    state.Step++;
                    return;
                case 2:
                    state.SecondValue = response;
                    state.Step++;
                    return;
                case 3:
                    if (!ResponseEquals(response, string.Empty))
                    {
                        FailCommand(currentCommand);
                        return;
                    }
                    CompleteCommand(currentCommand, new SystemInfo(state.FirstValue, state.SecondValue));
                    return;
            }
        }, new object[]
        {
            new SystemInfoState()
        });
        SendCommand("SI");
    }

    public void RequestStandBy()
    {
        BeginCommand(CommandType.StandBy, new ResponseHandler(OnStandByResponse), null);
        SendCommand("SB");
    }

    private void OnStandByResponse( string response, object[] args )
    {
        if (!ResponseEquals(response, "ok, Standby\r"))
        {
            FailCommand(currentCommand);
            return;
        }
        CompleteCommand(currentCommand);
    }

    public void RequestRxMode()
    {
        BeginCommand(CommandType.SetRxMode, new ResponseHandler(OnRxModeResponse), null);
        SendCommand("SR");
    }

    private void OnRxModeResponse( string response, object[] args )
    {
        if (!ResponseEquals(response, "ok, RX\r"))
        {
            FailCommand(currentCommand);
            return;
        }
        CompleteCommand(currentCommand);
    }

    /// <summary>
    /// Maps the mode to its command text. NumericHex and any undefined value throw before any
    /// command state changes.
    /// </summary>
    public void SetDecodeMode2( DecodeMode mode )
    {
        string str;
        switch (mode)
        {
            case DecodeMode.SuppressedMode:
                str = "SU";
                break;
            case DecodeMode.Alphanumeric:
                str = "SA";
                break;
            case DecodeMode.NemericStandard:
                str = "SN";
                break;
            case DecodeMode.RawDataHex:
                str = "X1";
                break;
            default:
                throw new BosMonInternalException("decodemode");
        }
        BeginCommand(CommandType.SetDecodeMode, new ResponseHandler(OnDecodeModeResponse), new object[]
        {
            mode
        });
        SendCommand(str);
    }

    /// <summary>
    /// The mode saved by SetDecodeMode2 selects the one reply that counts; any other line fails the
    /// command.
    /// </summary>
    private void OnDecodeModeResponse( string response, object[] args )
    {
        DecodeMode mode = (DecodeMode)args[0];
        string str;
        switch (mode)
        {

            case DecodeMode.SuppressedMode:
                str = "ok, mute\r";
                break;
            case DecodeMode.Alphanumeric:
                str = "ok, Alpha\r";
                break;
            case DecodeMode.NemericStandard:
                str = "ok, Standard\r";
                break;
            case DecodeMode.RawDataHex:
                str = "ok, Raw\r";
                break;
            default:
                throw new BosMonInternalException("decodemode");
        }
        if (!ResponseEquals(response, str))
        {
            FailCommand(currentCommand);
            return;
        }
        CompleteCommand(currentCommand);
    }

    public void SetBaudRate( BaudRate rate )
    {
        string str;
        switch (rate)
        {

            case BaudRate.Baud512:
                str = "B0";
                break;
            case BaudRate.Baud1200:
                str = "B1";
                break;
            case BaudRate.Baud2400:
                str = "B2";
                break;
            default:
                throw new BosMonInternalException("baudrate");
        }
        // The rate is kept in args so OnBaudRateResponse can check for the matching reply; for
        // example, Baud512 sends "B0" and expects "ok, 512" followed by a carriage return.
        BeginCommand(CommandType.SetBaudrate, new ResponseHandler(OnBaudRateResponse), new object[]
        {
            rate
        });
        SendCommand( str );
    }

    private void OnBaudRateResponse( string response, object[] args )
    {
        BaudRate rate = (BaudRate)args[0];
        string str;
        switch (rate)
        {
            case BaudRate.Baud512:
                str = "ok, 512\r";
                break;
            case BaudRate.Baud1200:
                str = "ok, 1200\r";
                break;
            case BaudRate.Baud2400:
                str = "ok, 2400\r";
                break;
            default:
                throw new BosMonInternalException("baudrate");
        }
        if (!ResponseEquals(response, str))
        {
            FailCommand(currentCommand);
            return;
        }
        CompleteCommand(currentCommand);
    }

    public void SetFrequency2( int frequency )
    {
        // Accepts 1 to 999999 so the zero-padded six-digit form always fits. For example, 145 is
        // sent as "F000145" and must be answered by "F000145 ok" followed by a carriage return.
        if (frequency > 999999 || frequency <= 0)
        {
            throw new BosMonArgumentException("freq");
        }
        string str = "F" + frequency.ToString("000000");
        BeginCommand(CommandType.SetFrequency, new ResponseHandler(OnFrequencyResponse), new object[]
        {
            frequency
        });
        SendCommand(str);
    }

    private void OnFrequencyResponse( string response, object[] args )
    {
        int frequency = (int)args[0];
        if (!ResponseEquals(response, "F" + frequency.ToString("000000") + " ok\r"))
        {
            FailCommand(currentCommand);
            return;
        }
        CompleteCommand(currentCommand);
    }

    public void RequestRssi()
    {
        BeginCommand(CommandType.GetRssi, new ResponseHandler(OnRssiResponse), null);
        SendCommand("GR");
    }

    private void OnRssiResponse( string response, object[] args )
    {
    }

    /// <summary>
    /// Sets only currentCommand, as the squelch methods below also do. Replies reach the telegram
    /// and line parsers unless an earlier handler is still set.
    /// </summary>
    public void RequestFrequencyOffset()
    {
        currentCommand = CommandType.GetFrequencyOffset;
        SendCommand("GF");
    }

    private void RequestSquelch()
    {
        currentCommand = CommandType.GetSquelch;
        SendCommand("GS");
    }

    public void RaiseSquelch()
    {
        currentCommand = CommandType.IncreaseSquelch;
        SendCommand("SS+");
    }

    public void LowerSquelch()
    {
        currentCommand = CommandType.DecreaseSquelch;
        SendCommand("SS-");
    }

    public void RequestToggleDebug()
    {
        BeginCommand(CommandType.ToggleDebug, new ResponseHandler(OnToggleDebugResponse), null);
        SendCommand("SBD");
    }

    /// <summary>
    /// Both debug states count as success, and the result carries whether debugging is now on.
    /// </summary>
    private void OnToggleDebugResponse( string response, object[] args )
    {
        if (ResponseEquals(response, "ok, Debug\r"))
        {
            CompleteCommand(currentCommand, new DebugToggleArgs(true));
            return;
        }
        if (ResponseEquals(response, "ok, noDebug\r"))
        {
            CompleteCommand(currentCommand, new DebugToggleArgs(false));
            return;
        }
        FailCommand(currentCommand);
    }

    /// <summary>
    /// Register 42 is sent as "RA00042". BeginCommand is not called, so responseHandler and
    /// currentArgs keep their values, and unless something else ends the command, the timeout
    /// reports it as aborted.
    /// </summary>
    public void ReadRegister2( int register )
    {
        if (register < 0 || register > 65535)
        {
            throw new BosMonArgumentException("reg");
        }
        currentCommand = CommandType.ReadRegister;
        SendCommand("RA" + register.ToString("00000"));
    }

    /// <summary>
    /// Writing value 7 to register 42 sends "RB00042 007".
    /// </summary>
    private void WriteRegister2( int register, byte value )
    {
        if (register < 0 || register > 65535)
        {
            throw new BosMonArgumentException("reg");
        }
        currentCommand = CommandType.WriteRegister;
        SendCommand(string.Concat("RB" + register.ToString("00000"), " ", value.ToString("000")));
    }

    private void SendCommand( string command )
    {
        SendCommand(command, timeoutMs);
    }

    /// <summary>
    /// A positive timeout restarts the one-shot timer with that interval. Zero or less starts no
    /// timer, which leaves the command open until a reply ends it. The text is only handed to
    /// commandSent subscribers; nothing is written to a port here.
    /// </summary>
    private void SendCommand( string command, int timeout )
    {
        if (timeout > 0)
        {
            timeoutTimer.Interval = timeout;
            timeoutTimer.Start();
        }
        commandSent.Invoke(this, new NameEventArgs(command));
    }
}
