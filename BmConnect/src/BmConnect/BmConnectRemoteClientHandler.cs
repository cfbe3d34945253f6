/*
 * Manages one outgoing TCP connection for a client using asynchronous connect and read callbacks.
 * Connect starts BeginConnect; OnConnect opens the stream, raises Connected and begins the read
 * loop. OnRead raises NewData for each chunk received and then re-arms the read. A zero-byte read
 * or any exception leads to StopConnection(true), which closes the stream and client, resets the
 * flags and raises Disconnected. When trace is on, the traffic is written to the helper's trace
 * buffer.
 */
using System;
using System.Net.Sockets;
using System.Net;
using BosMon.Utils;
using BosMon.Exceptions;
using System.Runtime;
using System.Security.Principal;

namespace BmConnect
{
    class BmConnectRemoteClientHandler
    {
        /// <summary>
        /// Each event starts with an empty delegate so it can be raised without a null check.
        /// </summary>
        public event EventHandler<BmConnectDataEventArgs> NewData = delegate(Object e, BmConnectDataEventArgs s) { };
        public event EventHandler<BmConnectEventArgs> Connected = delegate(Object e, BmConnectEventArgs s) { };
        public event EventHandler<BmConnectEventArgs> Disconnected = delegate(Object e, BmConnectEventArgs s) { };
        
        /// <summary>
        /// m_readBufferLen is reset to 0 after every NewData, so every read starts at offset 0 and
        /// can take up to 2048 bytes.
        /// </summary>
        byte[] m_readBuffer = new byte[2048];
        int m_readBufferLen = 0;

        BmConnectClient m_client;
        TcpClient m_tcpClient = null;
        NetworkStream m_tcpStream = null;

        bool m_isConnecting = false;
        bool m_isConnected = false;
        bool m_isStarted = false;

        BmConnectPluginHelper m_helper;

        public BmConnectClient Client
        {
            get
            {
                return m_client;
            }
        }

        bool m_trace = true;

        public bool Trace
        {
            get { return m_trace; }
            set { m_trace = value; }
        }

        public BmConnectRemoteClientHandler(BmConnectClient client)
        {
            m_client = client;
            // Requires the plugin singleton and its helper to already exist when a handler is
            // created.
            m_helper = BmConnectPlugin.GetInstance().Helper;
        }

        public System.Net.IPEndPoint LocalEndPoint
        {
            get
            {
                // The field is copied to a local so a concurrent StopConnection setting it to null
                // cannot cause a failure between the check and the use. Returns null when there is
                // no client or no socket.
                TcpClient tcp = m_tcpClient;
                if (tcp != null)
                {
                    Socket sock = tcp.Client;
                    if (sock != null)
                        return (IPEndPoint)sock.LocalEndPoint;
                }
                return null;
            }
        }

        public bool IsConnected
        {
            get
            {
                return m_isConnected;
            }
        }

        void InternalTrace(String prefix, byte[] buf, int offset, int len)
        {
            // Payloads over 20 bytes are shortened to the first 17 bytes plus the total length;
            // for example, 100 bytes gives 17 hex pairs and then "... (100 bytes)". Payloads of 20
            // bytes or fewer are shown in full.
            if (len > 20)
            {
                String line = GetHashCode().ToString() + "(" + m_client.Id.ToString() + "): " + prefix + " " + BitConverter.ToString(buf, offset, 17).Replace('-', ' ') + "... (" + len + " bytes)";
                m_helper.AddTrace(line);
            }
            else
            {
                String line = GetHashCode().ToString() + "(" + m_client.Id.ToString() + "): " + prefix + " " + BitConverter.ToString(buf, offset, len).Replace('-', ' ');
                m_helper.AddTrace(line);
            }
        }

        void InternalTrace(String prefix, String buf)
        {
            String line = GetHashCode().ToString() + ": " + prefix + " " + buf;
            m_helper.AddTrace(line);
        }

        public void Connect(IPEndPoint ep)
        {
            m_tcpClient = new TcpClient();
            m_isConnecting = true;
            // OnConnect runs on a thread-pool thread when the attempt finishes, whether it
            // succeeds or fails.
            m_tcpClient.BeginConnect(ep.Address, ep.Port, OnConnect, null);
        }

        public void Disconnect()
        {
            // This only closes the stream; the pending read then fails or ends, and OnRead does
            // the full cleanup and raises Disconnected.
            this.StopConnection(false, null);
        }

        public void Send(byte[] data)
        {
            if (m_trace)
                InternalTrace("-->", data, 0, data.Length);

            // The write is synchronous and relies on OnConnect having set m_tcpStream; before
            // that, the field is null.
            m_tcpStream.Write(data, 0, data.Length);
        }

        public void Send(byte[] data, int offset, int len)
        {
            if (m_trace)
                InternalTrace("-->", data, offset, len);

            m_tcpStream.Write(data, offset, len);
        }

        void StopConnection(Boolean inThread, Exception ex)
        {
            // The true branch is used from the I/O callbacks and does the full teardown. The false
            // branch is used by Disconnect from other threads and only closes the stream, leaving
            // the rest to the read callback.
            if (inThread)
            {
                if (m_tcpStream != null)
                {
                    m_tcpStream.Close();
                    m_tcpStream = null;
                }
                if (m_tcpClient != null)
                {
                    m_tcpClient.Close();
                    m_tcpClient = null;
                }
                m_isConnected = false;
                m_isConnecting = false;
                m_isStarted = false;

                if (m_trace)
                    InternalTrace("###", "Disconnected from webserver");

                Disconnected(this, new BmConnectEventArgs(m_client));
            }
            else
            {
                var tmp = m_tcpStream;
                if (tmp != null)
                    tmp.Close();
            }
        }

        private void OnConnect(IAsyncResult ar)
        {
            try
            {
                // EndConnect throws if the connection failed, and the catch then raises
                // Disconnected even though Connected was never raised.
                m_tcpClient.EndConnect(ar);
                m_tcpStream = m_tcpClient.GetStream();
                m_isConnected = true;

                if (m_trace)
                    InternalTrace("###", "Connected to webserver");

                // Raised before the first read is started, so handlers can send data before any
                // reply comes in.
                Connected(this, new BmConnectEventArgs(m_client));

                m_tcpStream.BeginRead(m_readBuffer, m_readBufferLen, m_readBuffer.Length - m_readBufferLen, OnRead, null);
            }
            catch (Exception ex)
            {
                StopConnection(true, ex);
            }
        }

        private void OnRead(IAsyncResult ar)
        {
            try
            {
                int readLen = m_tcpStream.EndRead(ar);
                // A zero-length read means the remote side closed the connection.
                if (readLen == 0)
                {
                    StopConnection(true, null);
                }
                else if (readLen > 0)
                {
                    if (m_trace)
                        InternalTrace("<--", m_readBuffer, m_readBufferLen, readLen);

                    m_readBufferLen += readLen;
                    // Handlers get the shared buffer itself and must consume it before they
                    // return, because the next BeginRead writes over the same bytes.
                    NewData(this, new BmConnectDataEventArgs(m_client, m_readBuffer, 0, m_readBufferLen));
                    m_readBufferLen = 0;

                    m_tcpStream.BeginRead(m_readBuffer, m_readBufferLen, m_readBuffer.Length - m_readBufferLen, OnRead, null);
                }
            }
            catch (Exception ex)
            {
                StopConnection(true, ex);
            }
        }
    }
}
