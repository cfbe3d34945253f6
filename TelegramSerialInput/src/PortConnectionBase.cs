using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using BosMon.Exceptions;
using BosMon.IO;
using BosMon.Utils;
using BosMon.Log;
using TelegramSerialInput;

/// <summary>
/// baseclass for all input procotols capable of data input (COM, TCP)
/// </summary>
internal abstract class PortConnectionBase : IDisposable
{
	//the port of the actual communication
	protected SerialPort ComPort = null;
	protected BosMonAsyncTcpClient TcpLink = null;

	/// <summary>
	/// internal reference to the parent input that owns this port
	/// </summary>
	private TelegramSourceManager _serialInputPeer = null;

	//status flag, true if open
	private bool _isOpen = false;

	//name of save file
	private String _saveFile = null;

	//indicates if this input is disposed already
	private Boolean _isDisposed = false;

	//streamwriter for writing to savefile
	private StreamWriter _streamWriter = null;

	//the baud rate, currently only used for serial port
	private int _baudRate;

	//the com port or remote ip
	private string _portString = null;

	//the serial port parity
	private Parity _parity = System.IO.Ports.Parity.None;

	//the serial port stop bits
	private StopBits _stopBits;

	//the serial port encoding
	private Encoding _encoding;

	//flag to use savefile or not, default is yes
	private bool _useSaveFile = true;

	//delimiter at the end of each telegram
	private string _trailer = BosMonProtocol.DemodulatedTelegram.Trailer;

	//received data not yet processed
	private string _recBuffer = String.Empty;

	//dataBits, default 8
	private int _dataBits = 8;

	/// <summary>
	/// called for every complete telegram found in the received data
	/// </summary>
	/// <param name="line">telegram without delimiter</param>
	protected abstract void OnLineReceived(string line);

	/// <summary>
	/// called before the port is opened
	/// </summary>
	protected abstract void OnConnecting();

	/// <summary>
	/// called when the connection is established
	/// </summary>
	protected abstract void OnConnected();

	/// <summary>
	/// called before the port is closed
	/// </summary>
	protected abstract void OnDisconnecting();

	/// <summary>
	/// called after the port is closed
	/// </summary>
	protected abstract void OnDisconnected();

	/// <summary>
	/// called when the remote side closed the connection
	/// </summary>
	protected abstract void OnReconnecting();

	/// <summary>
	/// called when the input is disposed
	/// </summary>
	protected abstract void OnDisposing();

	/// <summary>
	/// constructor of the input class, taking the owner of this port
	/// </summary>
	/// <param name="peer">owner of this port</param>
	public PortConnectionBase(TelegramSourceManager peer)
	{
		_serialInputPeer = peer;
	}

	/// <summary>
	/// is this input disposed already
	/// </summary>
	/// <returns>true if disposed, false if not</returns>
	protected bool GetIsDisposed()
	{
		return _isDisposed;
	}

	/// <summary>
	/// returns the delimiter between telegrams
	/// </summary>
	/// <returns>the delimiter</returns>
	protected String GetDelimiter()
	{
		return _trailer;
	}

	/// <summary>
	/// sets the delimiter between telegrams
	/// </summary>
	/// <param name="trailer">value to set</param>
	protected void SetDelimiter(String trailer)
	{
		// Settings are read only in OpenConnection, so changing them while open would not take
		// effect; the same rule guards every setter below.
		if(_isOpen)
		{
			throw new BosMonInternalException("Could not change port setting while port still oppen");
		}
		_trailer = trailer;
	}

	/// <summary>
	/// is a saveFile used
	/// </summary>
	/// <returns>true if used, false if not</returns>
	public bool GetLoggingEnabled()
	{
		return _useSaveFile;
	}

	/// <summary>
	///  sets the flag to use a saveFile or not to true or false
	/// </summary>
	/// <param name="p_useSaveFile">flag to set</param>
	public void SetLoggingEnabled(bool p_useSaveFile)
	{
		_useSaveFile = p_useSaveFile;
	}

	/// <summary>
	/// returns the filename of the saveFile
	/// </summary>
	/// <returns>the filename</returns>
	public String GetLogFilePath()
	{
		return _saveFile;
	}

	/// <summary>
	/// sets the SaveFile property
	/// </summary>
	/// <param name="saveFile">value to set</param>
	public void SetLogFilePath(String saveFile)
	{
		_saveFile = saveFile;
	}

	/// <summary>
	/// returns the baud data speed in bits per second
	/// </summary>
	/// <returns>the baud data speed in bits per second</returns>
	public int GetBaudRate()
	{
		return _baudRate;
	}

	/// <summary>
	///  sets the serial data speed in bits per second
	/// </summary>
	/// <param name="baudRate">baud rate in bits per second to set</param>
	public void SetBaudRate(int baudRate)
	{
		if (_isOpen)
		{
			throw new BosMonInternalException("Could not change port setting while port still oppen");
		}
		_baudRate = baudRate;
	}

	/// <summary>
	/// returns the port (or ip) string
	/// </summary>
	/// <returns>port (or ip) string</returns>
	public String GetPortName()
	{
		return _portString;
	}

	/// <summary>
	/// sets the port string to use
	/// </summary>
	/// <param name="portString">port string to set</param>
	public void SetPortName(String portString)
	{
		if (_isOpen)
		{
			throw new BosMonInternalException("Could not change port setting while port still oppen");
		}
		_portString = portString;
	}

	/// <summary>
	/// returns the parity setting
	/// </summary>
	/// <returns>parity setting</returns>
	public Parity GetParity()
	{
		return _parity;
	}

	/// <summary>
	/// sets the parity setting for the port
	/// </summary>
	/// <param name="parity">parity to set</param>
	public void SetParity(Parity parity)
	{
		if (_isOpen)
		{
			throw new BosMonInternalException("Could not change port setting while port still oppen");
		}
		_parity = parity;
	}

	/// <summary>
	/// returns the data bits setting
	/// </summary>
	/// <returns>data bits setting</returns>
	public int GetDataBits()
	{
		return _dataBits;
	}

	/// <summary>
	/// sets the dataBits
	/// </summary>
	/// <param name="dataBits">data bits to set</param>
	public void SetDataBits(int dataBits)
	{
		if (_isOpen)
		{
			throw new BosMonInternalException("Could not change port setting while port still oppen");
		}
		_dataBits = dataBits;
	}

	/// <summary>
	/// returns the stop bits setting
	/// </summary>
	/// <returns>stop bits setting</returns>
	public StopBits GetStopBits()
	{
		return _stopBits;
	}

	/// <summary>
	/// sets the stop bit setting for the port
	/// </summary>
	/// <param name="stopBits">stop bits to set</param>
	public void SetStopBits(StopBits stopBits)
	{
		if (_isOpen)
		{
			throw new BosMonInternalException("Could not change port setting while port still oppen");
		}
		_stopBits = stopBits;
	}

	/// <summary>
	/// returns the encoding to use
	/// </summary>
	/// <returns>actual encoding to use</returns>
	public Encoding GetEncoding()
	{
		return _encoding;
	}

	/// <summary>
	/// changed the encoding use for serial input
	/// </summary>
	/// <param name="encoding">encoding to use</param>
	public void SetEncoding(Encoding encoding)
	{
		if (_isOpen)
		{
			throw new BosMonInternalException("Could not change port setting while port still oppen");
		}
		_encoding = encoding;
	}

	/// <summary>
	/// returns the actual open state of the port from outside
	/// </summary>
	/// <returns>the open state of the port</returns>
	public bool GetIsOpen()
	{
		return _isOpen;
	}

	/// <summary>
	/// returns the owner of this port
	/// </summary>
	/// <returns>the owner of this port</returns>
	protected TelegramSourceManager GetOwner()
	{
		return _serialInputPeer;
	}

	/// <summary>
	/// checks if the state of all properties is valid to start the port
	/// </summary>
	private void CheckPortParameters()
	{
		// A missing port string or, with logging on, a missing save file path is rejected before
		// anything is closed or opened.
		if (String.IsNullOrEmpty(_portString))
			throw new BosMonInternalException("Port String is not valid");
		if (_useSaveFile)
		{
			if( String.IsNullOrEmpty(_saveFile))
				throw new BosMonInternalException("Save File is not valid");
		}
	}

	public static bool IsValidPortName(String portString)
	{
		string dummy;
		// Valid means only that the prefix and length rules of ParsePortType are met; a TCP host
		// and port are checked later, at open time.
		return (ParsePortType(portString, out dummy) != PORT_TYPE.None);
	}

	public static PORT_TYPE ParsePortType(String portString, out String retString)
	{
		retString = null;
		// A null portString throws here instead of returning None, so callers must pass a non-null
		// string.
		if (portString.Length < 1)
			return PORT_TYPE.None;
		if (portString.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
		{
			// A bare "COM" without a number falls through to None, as does any suffix that
			// int.TryParse rejects.
			if(portString.Length > 3)
			{
				int portNr;
				if (!int.TryParse(portString.Substring(3), out portNr))
				{
					return PORT_TYPE.None;
				}
				retString = portString;
				return PORT_TYPE.Com;
			}
		}
		else if (portString.StartsWith("TCP", StringComparison.OrdinalIgnoreCase))
		{
			// Accepts any "TCP" string longer than 8 characters and drops its first 6, so the
			// prefix is expected to be six characters long; a value of 7 or 8 characters is
			// rejected outright.
			if (portString.Length > 8)
			{
				retString = portString.Substring(6);
				return PORT_TYPE.Tcp;
			}
		}
		return PORT_TYPE.None;
	}

	protected static bool TryParseHostPort(String portString, out String ipString, out int port)
	{
		// Splits at the first colon only, so "host:port" yields two parts; a missing colon or a
		// non-numeric port makes the parse fail with an empty host and port 0.
		String[] ipPortParts = portString.Split(new char[] { ':' }, 2);
		if (ipPortParts == null || ipPortParts.Length!=2 || !int.TryParse(ipPortParts[1], out port))
		{
			ipString = String.Empty;
			port = 0;
			return false;
		}
		ipString = ipPortParts[0];
		return true;
	}

	/// <summary>
	/// closes the port and the save file
	/// </summary>
	private void InternalClosePort()
	{
		//clear the old stuff
		if (ComPort != null)
		{
			//detach event listeners in com port case
			ComPort.DataReceived -= serialPort_DataReceived;
			// Handlers are removed before disposing so that no late event runs against a port that
			// is being torn down.
			ComPort.ErrorReceived -= OnSerialError;
			try
			{
				//it may throw exceptions, so we don't need them
				ComPort.Dispose();
			}
			catch { }
			// Clearing the references makes Send throw and lets OpenConnection start again from
			// scratch.
			ComPort = null;
		}
		else if(TcpLink != null)
		{
			//or in tcp case

			TcpLink.DataReceivedEvent -= new DataReceivedEventHandler(OnTcpDataReceived);
			TcpLink.ConnectionChangedEvent -= new ConnectionChangedEventHandler(OnTcpConnectionChanged);
			TcpLink.ErrorEvent -= new BosMon.IO.ErrorEventHandler(OnTcpError);
			try
			{
				TcpLink.Dispose();
			}
			catch { }
			TcpLink = null;
		}
		if (_streamWriter != null)
		{
			try
			{
				_streamWriter.Close();
			}
			catch{}
			_streamWriter = null;
		}
		//clear the receive buffer
		_recBuffer = String.Empty;
	}

	/// <summary>
	/// Overrides may match several delimiter forms; trailerLength tells ExtractMessages how many
	/// characters to skip after the match.
	/// </summary>
	protected virtual int FindDelimiter(String str, out int trailerLength)
	{
		trailerLength = _trailer.Length;
		// An empty delimiter would match at position 0 on every pass and ExtractMessages would
		// never leave its loop.
		return str.IndexOf(_trailer);
	}

	/// <summary>
	/// open the serial port
	/// </summary>
	protected virtual void OpenConnection()
	{
		PORT_TYPE portType = PORT_TYPE.None;
		int port = 0;
		//only open it if it is not open yet
		if(!_isOpen)
		{
			try
			{
				//verify the state of all inputs
				CheckPortParameters();

				//close everything first
				InternalClosePort();

				//open the save file if flagged to use
				if (_useSaveFile)
				{
					// AppendText keeps earlier log contents; with AutoFlush every chunk reaches
					// the file at once, even if the process ends without closing the writer.
					_streamWriter = System.IO.File.AppendText(_saveFile);
					_streamWriter.AutoFlush = true;
				}
				string portString;
				portType = ParsePortType(_portString, out portString);
				if (portType == PORT_TYPE.Tcp)
				{
					string ip;
					if (!TryParseHostPort(portString, out ip, out port))
					{
						throw new BosMonInternalException("invalid port string");
					}
					TcpLink = new BosMonAsyncTcpClient(ip, port);
					TcpLink.AutoReconnectDelay = 30000;
					TcpLink.ConnectionChangedEvent += new ConnectionChangedEventHandler(OnTcpConnectionChanged);
					TcpLink.DataReceivedEvent += new DataReceivedEventHandler(OnTcpDataReceived);
					TcpLink.ErrorEvent += new BosMon.IO.ErrorEventHandler(OnTcpError);
					BosMonLog.WriteLine(LogSeverity.Info, "SerialInput", "InternalOpenPort", "starting BosMonTcpClient for " + TcpLink.Hostname + ":" + TcpLink.Port.ToString());
					// The flag is set before Open() because the TCP client reports the established
					// link later through ConnectionChangedEvent, which raises OnConnected; a
					// failing Open() resets it in the catch block.
					_isOpen = true;
					OnConnecting();
					TcpLink.Open();
				}
				else if (portType == PORT_TYPE.Com)
				{
					PortAccess.ValidatePortName(portString);
					//create and open the real serial port
					ComPort = new SerialPort(portString,
											_baudRate,
											_parity,
											_dataBits,
											_stopBits);
					ComPort.Encoding = _encoding;
					BosMonLog.WriteLine(LogSeverity.Info, "SerialInput", "InternalOpenPort", "starting SerialPort on " + ComPort.PortName + " at speed " + ComPort.BaudRate + " with Handshake " + ComPort.Handshake.ToString() + " data bits " + ComPort.DataBits + " with stop bits " + ComPort.StopBits.ToString() + " and parity " + ComPort.Parity.ToString());
					OnConnecting();
					ComPort.Open();
					// Drops whatever arrived before the handlers are attached, so the first
					// telegram is not joined to a stale fragment.
					ComPort.DiscardInBuffer();

					//registration to Rx events
					ComPort.DataReceived += serialPort_DataReceived;
					ComPort.ErrorReceived += OnSerialError;
					// Set only after Open() and handler registration succeed, so a failed serial
					// open leaves the port reported as closed.
					_isOpen = true;
					OnConnected();
				}
				else
					throw new BosMonIOException("invalid port string");
			}
			catch (Exception e)
			{
				//clean up
				InternalClosePort();
				// OnDisconnected is raised even when OnConnecting was never called, since any
				// failure from the parameter check onward lands here.
				OnDisconnected();
				_isOpen = false;

				//and give it out
				throw e;
			}
		}
	}

	/// <summary>
	/// eveent handler for port error
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	protected virtual void OnTcpError(object sender, BosMon.IO.ErrorEventArgs e)
	{
		try
		{
			BosMonAsyncTcpClient bosMonTcpClient = (BosMonAsyncTcpClient)sender;
			BosMonLog.WriteLine(LogSeverity.Info, "SerialInput", "serialPort_ErrorReceived", "Error receiving data from " + e.Error.ToString() + ": " + bosMonTcpClient.Hostname);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "SerialInput", "serialPort_ErrorReceived", ex);
		}
	}

	/// <summary>
	/// event handler for tcp port input
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	protected virtual void OnTcpDataReceived(object sender, DataReceivedEventArgs e)
	{
		String gotData = default(string);
		try
		{
			String in_data = TcpLink.ReadExisting();
			if ((gotData = in_data) != null)
			{
				if (_streamWriter != null)
				{
					_streamWriter.Write(gotData);
				}
			}
			// Data from the previous event that did not yet end with a delimiter is prepended, so
			// a telegram split across reads is reassembled.
			_recBuffer = _recBuffer + gotData;
			_recBuffer = ExtractMessages(_recBuffer);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "SerialInput", "serialPort_DataReceived", ex);
		}
	}

	/// <summary>
	/// event handler for connection change
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	protected virtual void OnTcpConnectionChanged(object sender, ConnectionChangedEventArgs e)
	{
		try
		{
			// Any state change drops the partial telegram, so bytes from an old connection are
			// never joined with those of a new one.
			_recBuffer = String.Empty;
			if (e.ConnectionState == TcpConnectionStates.disconnected)
			{
				OnDisconnected();
			}
			else if (e.ConnectionState == TcpConnectionStates.listening)
			{
				OnConnecting();
			}
			else if (e.ConnectionState == TcpConnectionStates.connected)
			{
				OnConnected();
			}
			else if (e.ConnectionState == TcpConnectionStates.remote_disconnected)
			{
				OnReconnecting();
			}
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "SerialInput", "_bosMonTcpClient_ConnectionChangedEvent", ex);
		}
	}

	/// <summary>
	/// event handler for port error
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	protected virtual void OnSerialError(object sender, SerialErrorReceivedEventArgs e)
	{
		try
		{
			BosMonLog.WriteLine(LogSeverity.Info, "SerialInput", "serialPort_ErrorReceived", "Error receiving data from " + e.EventType.ToString() + ": " + ComPort.PortName);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "SerialInput", "serialPort_ErrorReceived", ex);
		}
	}

	/// <summary>
	/// scans one cycle of the buffer processing every full telegram
	/// contained in it. Each telegram found is given to
	/// OnLineReceived()
	/// </summary>
	/// <param name="buffer">buffer with telegram data</param>
	/// <returns>buffer without processed data</returns>
	public virtual String ExtractMessages(String buffer)
	{
		int traillength;
		while (true)
		{
			// Repeats until no delimiter remains. Example with delimiter "\r\n": "A\r\nB\r\nC"
			// gives OnLineReceived("A"), OnLineReceived("B") and returns "C" to be kept for the
			// next read.
			var trailpos = FindDelimiter(buffer, out traillength);
			if (trailpos >= 0)
			{
				// Two delimiters in a row produce an empty telegram that is still passed on.
				OnLineReceived(buffer.Substring(0, trailpos));
				buffer = buffer.Substring(trailpos + traillength);
			}
			else
				break;
		}
		return buffer;
	}

	/// <summary>
	/// event handler for serial port input
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
	{
		String gotData = default(String);

		try
		{
			String in_data = ComPort.ReadExisting();
			if ((gotData = in_data)!=null)
			{
				if(_streamWriter!=null)
				{
					//write to savefile first
					_streamWriter.Write(gotData);
				}
			}
			//complete with preceding string
			_recBuffer = _recBuffer + gotData;

			BosMonLog.WriteLine(LogSeverity.Detail, "SerialInput", "serialPort_DataReceived", "Receiving on " + _portString + ":" + _recBuffer);

			//detect telegrams in the buffer
			_recBuffer=ExtractMessages(_recBuffer);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "SerialInput", "serialPort_DataReceived", ex);
		}
	}

	/// <summary>
	/// send a string to the port
	/// and echo it to the save file if one is open
	/// </summary>
	/// <param name="str">string to send</param>
	protected virtual void Send(String str)
	{
		//write a string to the serial port
		if (ComPort != null)
			ComPort.Write(str);
		else if (TcpLink != null)
			TcpLink.Send(str);
		else
			throw new BosMonInternalException("Serial Port not available");

		//"echo" string back to save file
		if (_streamWriter != null)
			_streamWriter.WriteLine("Sended data:" + str);
	}

	/// <summary>
	/// send bytes to the port
	/// and echo them to the save file if one is open
	/// </summary>
	/// <param name="a">bytes to send</param>
	protected virtual void Send(byte[] a)
	{
		//write the bytes to the serial port
		if (ComPort != null)
			ComPort.Write(a, 0, a.Length);
		else if (TcpLink != null)
			TcpLink.Send(a, 0, a.Length);
		else
			throw new BosMonInternalException("Serial Port not available");

		//"echo" bytes back to save file
		if (_streamWriter != null)
			_streamWriter.WriteLine("Sended data:" + string.Concat(Array.ConvertAll(a, x => x.ToString("X2"))));
	}

	/// <summary>
	/// closes the port
	/// </summary>
	public virtual void Dispose()
	{
		// Dispose2 guards against repeated calls, so Dispose may be called more than once.
		Dispose2(true);
		//tell the garbage collector, not to call the finalizer
		//because we already cleaned up
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// close the port and notify the owner
	/// </summary>
	/// <param name="a">true if called from Dispose</param>
	virtual protected void Dispose2(bool a)
	{
		//is it disposed already?
		if (!_isDisposed)
		{
			// Derived and managed resources are touched only when called from Dispose, not from a
			// finalizer.
			if (a)
			{
				//perform cleanups of the derived input
				OnDisposing();

				//and close the port
				Disconnect();
			}

			//be done
			_isDisposed = true;
		}
	}

	/// <summary>
	/// Port close method
	/// </summary>
	virtual protected void Disconnect()
	{
		if (_isOpen)
		{
			// The flag is cleared first, so a second Disconnect, for example from Dispose after a
			// manual close, does nothing.
			_isOpen = false;
			//remember the port name for logging
			string origPortName = ComPort!=null? ComPort.PortName : String.Empty;
			OnDisconnecting();
			InternalClosePort();
			OnDisconnected();
			BosMonLog.WriteLine(LogSeverity.Info, "SerialInput", "ClosePort", "Port " + origPortName + " closed");
		}
	}
}
