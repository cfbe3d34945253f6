using BosMon.Exceptions;
using System;
using System.IO.Ports;
using System.Threading;

namespace BosMon.IO
{
    /// <summary>
    /// Serial port that opens again after a failed open: with ReconnectDelay above 0 the next
    /// attempt follows that many milliseconds later, until Dispose. Data and error events of the
    /// wrapped port are passed on with this instance as sender.
    /// </summary>
    public class BosMonAutoReconnectSerialPort : IDisposable
    {
        public event EventHandler<PortChangedEventArgs> PortChangedEvent;
        public event SerialDataReceivedEventHandler DataReceived;
        public event SerialErrorReceivedEventHandler ErrorReceived;

        private readonly object m_sync = new object();
        private Timer m_timer;
        private bool m_disposed;

        public BosMonAutoReconnectSerialPort(SerialPort serialPort)
        {
            SerialPort = serialPort ?? throw new BosMonArgumentNullException(nameof(serialPort));
            serialPort.DataReceived += (sender, e) => DataReceived?.Invoke(this, e);
            serialPort.ErrorReceived += (sender, e) => ErrorReceived?.Invoke(this, e);
        }

        public SerialPort SerialPort { get; private set; }

        /// <summary>
        /// Milliseconds between open attempts; 0 or less stops after the first failure.
        /// </summary>
        public int ReconnectDelay { get; set; }

        public void Open()
        {
            TryOpen();
        }

        /// <summary>
        /// Closes the port and opens it again at once.
        /// </summary>
        public void Reconnect()
        {
            lock (m_sync)
            {
                if (m_disposed)
                    return;
                StopTimer();
                if (SerialPort.IsOpen)
                    SerialPort.Close();
            }
            OnPortChanged(PortChangedEventArgs.ConnectionStates.Reconnecting, "");
            TryOpen();
        }

        public string ReadExisting()
        {
            return SerialPort.ReadExisting();
        }

        public void Write(string text)
        {
            SerialPort.Write(text);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            SerialPort.Write(buffer, offset, count);
        }

        private void TryOpen()
        {
            lock (m_sync)
            {
                if (m_disposed)
                    return;
            }
            OnPortChanged(PortChangedEventArgs.ConnectionStates.Connecting, "");
            try
            {
                lock (m_sync)
                {
                    if (m_disposed)
                        return;
                    if (!SerialPort.IsOpen)
                        SerialPort.Open();
                }
            }
            catch (Exception ex)
            {
                OnPortChanged(PortChangedEventArgs.ConnectionStates.Failed, ex.Message);
                lock (m_sync)
                {
                    if (m_disposed || ReconnectDelay <= 0)
                        return;
                    StopTimer();
                    m_timer = new Timer(OnTimer, null, ReconnectDelay, Timeout.Infinite);
                }
                return;
            }
            OnPortChanged(PortChangedEventArgs.ConnectionStates.Connected, "");
        }

        private void OnTimer(object state)
        {
            OnPortChanged(PortChangedEventArgs.ConnectionStates.Reconnecting, "");
            TryOpen();
        }

        private void StopTimer()
        {
            if (m_timer != null)
            {
                m_timer.Dispose();
                m_timer = null;
            }
        }

        private void OnPortChanged(PortChangedEventArgs.ConnectionStates state, string message)
        {
            PortChangedEvent?.Invoke(this, new PortChangedEventArgs(state, message));
        }

        public void Dispose()
        {
            lock (m_sync)
            {
                if (m_disposed)
                    return;
                m_disposed = true;
                StopTimer();
                if (SerialPort.IsOpen)
                    SerialPort.Close();
                SerialPort.Dispose();
            }
            OnPortChanged(PortChangedEventArgs.ConnectionStates.Disconnected, "");
        }
    }
}
