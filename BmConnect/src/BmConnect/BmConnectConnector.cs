/*
 * Keeps one SSL-protected TCP session to a BosMon host and carries many remote clients over it.
 * Connect checks the settings and resets state, then the callback chain OnConnect, OnAuthenticate
 * and OnRead drives the handshake: StateHandler sends credentials, then a server ping, then a
 * new-session request, each only after the previous reply clears m_isResponseWaiting. Received
 * bytes collect in m_readBuffer. ParseBuffer splits them into frames (a command byte, a two-byte
 * big-endian payload length, then the payload) and treats each frame first as a pending reply,
 * otherwise as a client announcement, closure, ping or transparent data. Clients are tracked in
 * m_clients by server id and reported through the NewClient, DeleteClient and NewData events. Any
 * exception in a callback goes to StopConnection, which closes the stream and raises Disconnected.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using System.Text;

namespace BmConnect
{
    class BmConnectConnector
    {
        #region Constants

        /// <summary>
        /// Frame command codes. Each H_ value below equals a C_ value with 0x80 added. ParseBuffer
        /// matches H_ values against the received command byte, and the C_ values are written as
        /// the command byte of outgoing frames.
        /// </summary>
        public const int BMHOST_CMD_VERSION = 3;
        public const int BMHOST_CMD_USERNAME = 17;
        public const int BMHOST_CMD_PASSWORD = 18;
        public const int BMHOST_CMD_HOSTNAME = 19;
        public const int BMHOST_H_NEWCLIENT4 = 177;
        public const int BMHOST_C_NEWCLIENT4 = 49;
        public const int BMHOST_H_CLOSEDCLIENT4 = 179;
        public const int BMHOST_C_CLOSEDCLIENT4 = 51;
        public const int BMHOST_C_USERNAME = 0x01;
        public const int BMHOST_H_USERNAME = 0x81;
        public const int BMHOST_C_HOSTNAME = 0x02;
        public const int BMHOST_H_HOSTNAME = 0x82;
        public const int BMHOST_C_PASSWORD = 0x03;
        public const int BMHOST_H_PASSWORD = 0x83;
        public const int BMHOST_C_NEWSESSION = 0x23;
        public const int BMHOST_H_NEWSESSION = 0xa3;
        public const int BMHOST_C_RESUMESESSION = 0x24;
        public const int BMHOST_H_RESUMESESSION = 0xa4;
        public const int BMHOST_H_SERVERVERSION = 0xa0;
        public const int BMHOST_C_SERVERVERSION = 0x20;
        public const int BMHOST_H_CLIENTVERSION = 0xb0;
        public const int BMHOST_C_CLIENTVERSION = 0x30;
        public const int BMHOST_H_PINGCLIENT = 0xbf;
        public const int BMHOST_C_CLIENTPING = 0x3f;
        public const int BMHOST_H_SERVERPING = 0xaf;
        public const int BMHOST_C_SERVERPING = 0x2f;
        public const int BMHOST_C_ACCEPTCLIENT = 0x21;
        public const int BMHOST_H_ACCEPTCLIENT = 0xa1;
        public const int BMHOST_C_KICKCLIENT = 0x22;
        public const int BMHOST_H_KICKCLIENT = 0xa2;
        public const int BMHOST_ANS_ACK = 0x81;
        public const int BMHOST_H_TRANSPARENTDATA = 0xf0;
        public const int BMHOST_C_TRANSPARENTDATA = 0x70;
        /// <summary>
        /// Value of m_state once the handshake sequence is finished. OnRead stops calling
        /// StateHandler when m_state equals it.
        /// </summary>
        const int CONNSTATE_IGNORE = -1;

        #endregion

        #region Types

        public enum BmConnectConnectorState
        {
            Connecting = 0,
            Connected = 1,
            Disconnected = 2
        }

        #endregion

        #region Instance variables

        /// <summary>
        /// Holds received bytes until they form whole frames. ParseBuffer rejects any frame longer
        /// than this array, so a leftover partial frame never fills it and each BeginRead always
        /// has free space after m_readBufferLen.
        /// </summary>
        private byte[] m_readBuffer = new byte[2055];
        private object m_lock = new object();
        bool m_trace = true;
        BmConnectConnectorState m_connectionState = BmConnectConnectorState.Disconnected;
        LockFreeQueue<byte[]> m_sendQueue = new LockFreeQueue<byte[]>();
        ASCIIEncoding m_encoding = new ASCIIEncoding();
        BmConnectPluginHelper m_helper;
        Dictionary<int, BmConnectClient> m_clients = new Dictionary<int, BmConnectClient>();
        string m_hostname;
        IPAddress m_ipAdress;
        int m_port;
        string m_username;
        string m_password;
        string m_clientHostname;
        TcpClient m_connectClient;
        SslStream m_connectStream;
        /// <summary>
        /// Number of valid bytes at the front of m_readBuffer. New reads land at this offset, and
        /// consumed frames are shifted out from the front.
        /// </summary>
        int m_readBufferLen;
        long m_lastReceived;
        /// <summary>
        /// Handshake step that StateHandler runs next: 0 sends credentials, 1 sends a ping, 2
        /// starts a session, and CONNSTATE_IGNORE means the sequence is done.
        /// </summary>
        int m_numResponses;
        bool m_isSessionStarted;
        /// <summary>
        /// Set while one request awaits its reply. While it is set, InternalSendRequest queues
        /// further requests in m_sendQueue, and ParseBuffer tries the next frame as that reply.
        /// </summary>
        bool m_isResponseWaiting;
        long m_bytesReceived;
        long m_bytesSent;
        int m_state;
        bool m_verbose;
        bool m_isStarted;
        Exception m_lastError;
        StringBuilder m_traceBuffer;
        /// <summary>
        /// Compared by SendKickClient against a newly built kick frame. While it is null,
        /// BuffersEqual returns false and the kick is sent.
        /// </summary>
        byte[] m_requestSentBuf;

        #endregion

        #region Events

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when nobody subscribed.
        /// </summary>
        public event EventHandler<BmConnectNewClientEventArgs> NewClient =
            delegate(Object sender, BmConnectNewClientEventArgs e) { };
        public event EventHandler<BmConnectNewClientEventArgs> DeleteClient =
            delegate(Object sender, BmConnectNewClientEventArgs e) { };
        public event EventHandler<BmConnectDataEventArgs> NewData =
            delegate(Object sender, BmConnectDataEventArgs e) { };
        public event EventHandler<EventArgs> Connecting =
            delegate(Object sender, EventArgs e) { };
        public event EventHandler<EventArgs> Connected =
            delegate(Object sender, EventArgs e) { };
        public event EventHandler<BmConnectDisconnectedEventArgs> Disconnected =
            delegate(Object sender, BmConnectDisconnectedEventArgs e) { };

        #endregion

        #region Properties

        public bool Trace
        {
            set { m_trace = value; }
            get
            {
                return m_trace;
            }
        }

        public string Hostname
        {
            set { m_hostname = value; }
            get { return m_hostname; }
        }

        public int Port
        {
            set { m_port = value; }
            get { return m_port; }
        }

        public String Username
        {
            set { m_username = value; }
            get { return m_username; }
        }

        /// <summary>
        /// Write-only; the value is sent only inside the password frame of SendAuthentication.
        /// </summary>
        public string Password
        {
            set { m_password = value; }
        }

        public string ClientHostname
        {
            set { m_clientHostname = value; }
            get { return m_clientHostname; }
        }

        public BmConnectConnectorState ConnectionState
        {
            get { return m_connectionState; }
        }

        /// <summary>
        /// Time of the last received data or of the last connection start, as DateTime ticks of 100
        /// ns.
        /// </summary>
        public long LastReceived
        {
            get { return m_lastReceived; }
        }

        public Exception LastError
        {
            get { return m_lastError; }
        }

        public long BytesReceived
        {
            get { return m_bytesReceived; }
        }

        public long BytesSent
        {
            get { return m_bytesSent; }
        }
        #endregion

        #region Statics

        /// <summary>
        /// Reads four bytes as a big-endian int; for example 00 00 01 02 gives 258. A first byte of
        /// 0x80 or more yields a negative value.
        /// </summary>
        static int NetworkToInt(byte[] buf, int offset)
        {
            return
                (buf[offset] << 24 | buf[offset + 1] << 16 | buf[offset + 2] << 8 | buf[offset + 3]);
        }

        /// <summary>
        /// Writes data as four bytes, most significant first, which is the counterpart of
        /// NetworkToInt.
        /// </summary>
        static void IntToNetwork(byte[] buf, int offset, int data)
        {
            buf[offset++] = (byte)((data >> 24) & 0xFF);
            buf[offset++] = (byte)((data >> 16) & 0xFF);
            buf[offset++] = (byte)((data >> 8) & 0xFF);
            buf[offset++] = (byte)(data & 0xFF);
        }

        static void ShortToNetwork(byte[] buf, int offset, short data)
        {
            buf[offset++] = (byte)((data >> 8) & 0xFF);
            buf[offset++] = (byte)(data & 0xFF);
        }

        /// <summary>
        /// Create a command.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        static byte[] CreateCommand(byte cmd, string text)
        {
            // Builds the frame in a 256-byte scratch buffer, then copies out exactly len bytes so
            // the result has no trailing padding.
            byte[] buf;
            int len;
            CreateCommand(cmd, text, out buf, out len);
            byte[] buf2 = new byte[len];

            Array.Copy(buf, buf2, len);

            return buf2;
        }

        /// <summary>
        /// Frame layout: the command byte, then the byte count of text as a big-endian short, then
        /// the ASCII text. For example, cmd 0x01 with "abc" gives 01 00 03 61 62 63 and len 6. The
        /// text must encode into the 253 bytes after the header, and ASCIIEncoding replaces
        /// non-ASCII characters with '?'.
        /// </summary>
        static void CreateCommand(byte cmd, string text, out byte[] buf, out int len)
        {
            buf = new byte[256];
            int bytesWritten;

            bytesWritten = Encoding.GetEncoding("ascii").GetBytes(text, 0, text.Length, buf, 3);

            buf[0] = cmd;
            buf[1] = (byte)((bytesWritten >> 8) & 0xFF);
            buf[2] = (byte)(bytesWritten & 0xFF);

            len = bytesWritten + 3;
        }

        /// <summary>
        /// Byte-by-byte comparison. A null argument or a length mismatch counts as not equal.
        /// </summary>
        static bool BuffersEqual(byte[] buf1, byte[] buf2)
        {
            if (buf1 == null || buf2 == null)
            {
                return false;
            }

            if (buf1.Length != buf2.Length)
            {
                return false;
            }

            for (int i = 0; i < buf1.Length; i++)
            {
                if (buf1[i] != buf2[i])
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Constructor

        public BmConnectConnector(
            string hostname,
            int port,
            string username,
            string password,
            string clientHostname,
            int type
            )
        {
            m_hostname = hostname;
            m_port = port;
            m_username = username;
            m_password = password;
            m_clientHostname = clientHostname;
            // Takes the helper from the plugin singleton; every trace line is written through it.
            m_helper = BmConnectPlugin.GetInstance().Helper;
        }

        #endregion

        #region Metods

        # region SSL methods

        /// <summary>
        /// Validate remote SSL(s) certificate.
        /// Accepts only certificates without policy errors.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        bool ValidateServerCertificate(
              object sender,
              X509Certificate certificate,
              X509Chain chain,
              SslPolicyErrors sslPolicyErrors)
        {
            // Authentication succeeds only when the chain and the host name validate with no
            // policy error. Otherwise AuthenticateAsClient fails, and OnAuthenticate's catch stops
            // the connection.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        X509Certificate LocalCertificateSelection(
                         object sender,
                         string targetHost,
                         X509CertificateCollection localCertificates,
                         X509Certificate remoteCertificate,
                         string[] acceptableIssuers
                     )
        {
            // Returning null means no client certificate is offered to the server.
            return null;
        }

        #endregion

        void CheckIfNullOrEmpty(String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                // Connect calls this for the four settings that CreateCommand encodes, so an empty
                // or null value is rejected up front rather than failing inside the handshake.
                throw new BosMonArgumentNullException();
            }
        }

        void DataReceived()
        {
            this.m_lastReceived = DateTime.Now.Ticks;
        }

        # region Asynchronous methods

        void OnConnect(IAsyncResult ar)
        {
            try
            {
                // EndConnect throws if the TCP connect failed; the catch then performs a full stop
                // with that exception.
                m_connectClient.EndConnect(ar);

                if (m_verbose)
                {
                    BosMonLog.WriteLine(
                        LogSeverity.Information, "BmConnector",
                        "OnConnect", "Connected to host " + m_hostname);
                }

                if (m_trace)
                {
                    InternalTrace("###", "Connected to host " + m_hostname);
                }

                // With leaveInnerStreamOpen set to false, closing this SslStream also closes the
                // socket stream. StopConnection relies on that.
                m_connectStream = new SslStream(
                            m_connectClient.GetStream(), false,
                            new RemoteCertificateValidationCallback(ValidateServerCertificate),
                            new LocalCertificateSelectionCallback(LocalCertificateSelection)
                );

                // m_hostname is the target host, so the server certificate must match it for
                // ValidateServerCertificate to see no name-mismatch error.
                m_connectStream.BeginAuthenticateAsClient(m_hostname, new AsyncCallback(OnAuthenticate), null);
            }
            catch (Exception e)
            {
                StopConnection(true, e);
            }
        }

        void OnAuthenticate(IAsyncResult ar)
        {
            try
            {
                m_connectStream.EndAuthenticateAsClient(ar);

                if (m_verbose)
                {
                    BosMonLog.WriteLine(
                        LogSeverity.Information, "BmConnector",
                        "OnAuthenticate", "SSL Authentication succeded to host " + m_hostname);
                }

                // Runs step 0, which sends the credentials before the first read is posted. The
                // server's reply to them then drives the next step from OnRead.
                this.StateHandler();

                // Starts the read loop. OnRead posts each following read itself.
                m_connectStream.BeginRead(m_readBuffer, m_readBufferLen,
                    m_readBuffer.Length - m_readBufferLen, new AsyncCallback(OnRead), null);
            }
            catch (Exception e)
            {
                StopConnection(true, e);
            }
        }

        void OnGetHostEntry(IAsyncResult ar)
        {
            try
            {
                // For each IPv4 entry in the lookup result, this starts a TCP connect to
                // m_ipAdress and subscribes the ten-second tick, as StartOrResolveConnection does.
                IPHostEntry entry = Dns.EndGetHostEntry(ar);

                foreach (IPAddress i in entry.AddressList)
                {
                    if (i.AddressFamily == AddressFamily.InterNetwork)
                    {
                        m_connectClient.BeginConnect(m_ipAdress, m_port, new AsyncCallback(OnConnect), null);
                        BmConnectPlugin.GetInstance().Helper.BackgroundWorker.TenSecondTick += new EventHandler<EventArgs>(BackgroundWorker_TenSecondTick);
                    }
                }
            }
            catch (Exception e)
            {
                StopConnection(true, e);
            }
        }

        /// <summary>
        /// Walks the handshake one step per call, and m_state++ moves to the next step. Each
        /// sending step sets m_isResponseWaiting, so OnRead calls this again only after ParseBuffer
        /// has taken the reply. After step 2 the next call hits default: m_state becomes -2, and
        /// the increment leaves it at CONNSTATE_IGNORE (-1), which ends the sequence.
        /// </summary>
        private void StateHandler()
        {

            switch (m_state)
            {
                case 0:
                    this.SendAuthentication();
                    break;

                case 1:
                    this.SendServerPing();
                    break;

                case 2:
                    this.SendNewSession();
                    break;

                default:
                    m_state = CONNSTATE_IGNORE - 1;
                    break;
            }

            m_state++;
        }

        /// <summary>
        /// Writes a hex dump of the frame to the helper's trace. Frames over 20 bytes are
        /// shortened: a 30-byte frame shows its first 17 bytes followed by "... (30 bytes)".
        /// </summary>
        void InternalTrace(string prefix, byte[] buf, int offset, int len)
        {
            string dateTime;
            string trace;

            DateTime now = DateTime.Now;

            dateTime = now.ToString("dd.MM.yyyy HH:mm:ss");

            if (len > 20)
            {
                trace = "[" + dateTime + "] " + this.m_hostname + ": " + prefix + " " +
                                      BitConverter.ToString(buf, offset, 17).Replace('-', ' ') +
                                      "... (" + len + " bytes)";

                m_helper.AddTrace(trace);

                return;
            }

            string buffer = BitConverter.ToString(buf, offset, len).Replace('-', ' ');
            trace = "[" + dateTime + "] " + this.m_hostname + ": " + prefix + " " + buffer;

            m_helper.AddTrace(trace);
        }

        /// <summary>
        /// Event trace line with no timestamp, prefixed by this object's hash code instead of the
        /// host name.
        /// </summary>
        void InternalTrace(string prefix, string buf)
        {
            string trace = this.GetHashCode() + ": " + prefix + " " + buf;
            m_helper.AddTrace(trace);
        }

        /// <summary>
        /// Read callback
        /// </summary>
        /// <param name="ar"></param>
        void OnRead(IAsyncResult ar)
        {
            try
            {

                int bytesRead = m_connectStream.EndRead(ar);

                if (m_verbose)
                {
                    BosMonLog.WriteLine(
                        LogSeverity.Information, "BmConnector", "OnAuthenticate",
                        "Read " + bytesRead + " bytes from host " + m_hostname);
                }

                // Zero bytes means the peer closed the stream. In that case no further read is
                // posted and the connector is torn down without an error.
                if (bytesRead == 0)
                {
                    StopConnection(true, null);
                }
                else if (bytesRead > 0)
                {
                    // The Connected event fires on the first received data, not when TCP or SSL
                    // setup completes.
                    if (m_connectionState == BmConnectConnectorState.Connecting)
                    {
                        m_connectionState = BmConnectConnectorState.Connected;
                        Connected(this, EventArgs.Empty);
                    }

                    if (m_trace)
                    {
                        // Traced before m_readBufferLen grows, because the new bytes start at the
                        // old length.
                        InternalTrace("<--", m_readBuffer, m_readBufferLen, bytesRead);
                    }

                    m_readBufferLen += bytesRead;
                    m_bytesReceived += bytesRead;
                    this.DataReceived();
                    this.ParseBuffer();

                    // Called after ParseBuffer so that a reply parsed in this read has already
                    // cleared the wait flag before the next handshake step is sent.
                    if (m_state != CONNSTATE_IGNORE && !m_isResponseWaiting)
                    {
                        StateHandler();
                    }

                    m_connectStream.BeginRead(m_readBuffer, m_readBufferLen,
                        m_readBuffer.Length - m_readBufferLen, new AsyncCallback(OnRead), null);
                }
            }
            catch (Exception e)
            {
                StopConnection(true, e);
            }
        }
        #endregion

        #region Send payload methods

        /// <summary>
        /// Sends the username, hostname and password frames back to back under one wait flag. Among
        /// these, only BMHOST_H_PASSWORD appears in ParseBuffer's reply list, so that reply is the
        /// one that releases the wait.
        /// </summary>
        void SendAuthentication()
        {
            byte[] buf;
            int len;

            CreateCommand(BMHOST_C_USERNAME, m_username, out buf, out len);
            InternalSend(buf, 0, len);

            CreateCommand(BMHOST_C_HOSTNAME, m_clientHostname, out buf, out len);
            InternalSend(buf, 0, len);

            CreateCommand(BMHOST_C_PASSWORD, m_password, out buf, out len);
            InternalSend(buf, 0, len);

            m_isResponseWaiting = true;
        }

        /// <summary>
        /// A new-session request has an empty payload: command byte plus a zero length.
        /// </summary>
        void SendNewSession()
        {
            byte[] buf = new byte[] {
                BMHOST_C_NEWSESSION,
                0,
                0
            };

            InternalSend(buf);

            m_isResponseWaiting = true;
        }

        /// <summary>
        /// Frame: the command, a payload length of 4, then the client id in big-endian. It goes
        /// through InternalSendRequest, so it waits in the queue if another reply is still pending.
        /// </summary>
        void SendKickClient(int id)
        {
            byte[] buf = new byte[] {
                BMHOST_C_KICKCLIENT,
                0, 4,
                0, 0, 0, 0
            };

            IntToNetwork(buf, 3, id);

            // Check if we've sent the same request before
            if (BuffersEqual(buf, m_requestSentBuf))
            {
                return;
            }

            InternalSendRequest(buf);
        }

        void SendServerPing()
        {
            byte[] buf = new byte[] {
                BMHOST_C_SERVERPING,
                0,
                0
            };
            InternalSend(buf);
            m_isResponseWaiting = true;
        }

        #endregion

        #region Parse payload methods

        /// <summary>
        /// Payload layout: a four-byte client id at offset 3, with the data from offset 7 onward.
        /// An 11-byte frame therefore carries 4 data bytes. Data for an id not in m_clients is not
        /// delivered; instead that client is kicked.
        /// </summary>
        void ParseTransparentDataBuffer(byte[] buf, int len)
        {
            int id = NetworkToInt(buf, 3);

            if (m_clients.ContainsKey(id) == false)
            {
                SendKickClient(id);
                return;
            }

            // The event receives m_readBuffer itself with an offset and length. ParseBuffer shifts
            // that buffer once the handler returns, so handlers must copy any data they keep.
            NewData(this, new BmConnectDataEventArgs(
                    m_clients[id], 
                    buf, 
                    7, 
                    len-7
                    ));
        }

        /// <summary>
        /// The answer frame carries one payload byte: 0 to accept the client, 1 to reject it.
        /// </summary>
        void ParseNewClient4(byte[] buf, int len)
        {
            byte[] res = new byte[] {
                BMHOST_C_NEWCLIENT4,
                0,
                1,
                0
            };

            int id;
            int ip;

            id = NetworkToInt(buf, 3);
            ip = NetworkToInt(buf, 7);

            // Reverses the byte order so that IPAddress(long) yields the address in wire order.
            // Wire bytes C0 A8 01 02 read as 0xC0A80102, swap to 0x0201A8C0, and give 192.168.1.2.
            ip = (int)(((ip & 0xFFL) << 24) |
                 ((ip & 0xFF00L) << 8) |
                 ((ip & 0xFF0000L) >> 8) |
                 ((ip & 0xFF000000L) >> 24));

            // Masking with 0xFFFFFFFFL keeps a negative int from sign-extending into the long.
            // That happens when the swapped high byte, the last octet, is 128 or more.
            BmConnectClient client = new BmConnectClient(id, new System.Net.IPAddress(ip & 0xFFFFFFFFL));
            BmConnectNewClientEventArgs e = new BmConnectNewClientEventArgs(client);

            NewClient(this, e);

            if (!e.Accept)
            {
                res[3] = 1;
            }
            else
            {
                // Stores e.Client, so a handler may replace the client object. Dictionary.Add
                // throws on an id that is already present, and OnRead's catch then stops the
                // connection.
                m_clients.Add(id, e.Client);
            }

            InternalSend(res);
        }

        /// <summary>
        /// Answers a server ping of this client with an empty-payload ping frame.
        /// </summary>
        void ParseClientPing(byte[] buf, int len)
        {
            byte[] res = new byte[] {
                BMHOST_C_CLIENTPING,
                0, 0
            };

            InternalSend(res);
        }

        /// <summary>
        /// Answers a version query with an empty-payload client-version frame; the query's payload
        /// is not read.
        /// </summary>
        void ParseClientVersion(byte[] buf, int len)
        {
            byte[] res = new byte[] {
                BMHOST_C_CLIENTVERSION,
                0, 0
            };

            InternalSend(res);
        }

        void ParseServerVersion(byte[] buf, int len)
        {
        }

        void ParseServerPing(byte[] buf, int len)
        {
        }

        void ParseKickClient(byte[] buf, int len)
        {
        }

        void ParseServerPassword(byte[] buf, int len)
        {
        }

        void ParseClosedClient4(byte[] buf, int len)
        {
            byte[] res = new byte[]{
                BMHOST_C_CLOSEDCLIENT4,
                0,
                0
            };

            BmConnectClient client;
            BmConnectNewClientEventArgs e;
            int id = NetworkToInt(buf, 3);

            // An unknown id raises no event, but the close is acknowledged either way.
            if (m_clients.TryGetValue(id, out client))
            {
                m_clients.Remove(id);
                e = new BmConnectNewClientEventArgs(client);
                DeleteClient(this, e);
            }

            InternalSend(res);
        }

        int ParseBuffer()
        {
            bool handled = false;
            int numRemoved = 0;

            // Loops while at least a command byte and a length are present. Each pass consumes one
            // whole frame, whose length is the payload length plus the 3 header bytes; for example
            // F0 00 08 means an 11-byte frame.
            while (m_readBufferLen >= 3)
            {
                int cmd = m_readBuffer[0];
                int len = ((m_readBuffer[1] << 8) | m_readBuffer[2]) + 3;

                // Such a frame could never fit in the buffer. Throwing lets OnRead stop the
                // connection instead of waiting forever for bytes that cannot arrive.
                if (len > m_readBuffer.Length)
                {
                    throw new BosMonFormatException("Received invalid data");
                }

                // Partial frame: its bytes stay at the front until a later read completes it.
                if (m_readBufferLen < len)
                {
                    break;
                }

                handled = false;

                // While a reply to our last request is expected, the next frame is first tried as
                // that reply. A recognized reply clears the wait flag and lets the next queued
                // request go out; any other command puts the flag back and is then handled as an
                // unsolicited message below.
                if (m_isResponseWaiting)
                {
                    handled = true;
                    m_isResponseWaiting = false;

                    switch (cmd)
                    {

                        case BMHOST_H_NEWSESSION:
                        case BMHOST_H_RESUMESESSION:
                            break;

                        case BMHOST_H_PASSWORD:
                            ParseServerPassword(m_readBuffer, len);
                            break;

                        case BMHOST_H_KICKCLIENT:
                            ParseKickClient(m_readBuffer, len); break;

                        case BMHOST_H_SERVERPING:
                            ParseServerPing(m_readBuffer, len); break;

                        case BMHOST_H_SERVERVERSION:
                            ParseServerVersion(m_readBuffer, len); break;

                        case BMHOST_H_ACCEPTCLIENT:
                        default:
                            handled = false;
                            m_isResponseWaiting = true;
                            break;
                    }

                    // A recognized reply frees the line, so the oldest queued request goes out
                    // now. InternalSendRequest then sends it directly and sets the wait flag
                    // again.
                    byte[] queued;

                    if (handled && m_sendQueue.Dequeue(out queued))
                    {
                        InternalSendRequest(queued);
                    }
                }

                if (!handled)
                {
                    switch (cmd)
                    {

                        case BMHOST_H_CLOSEDCLIENT4:
                            ParseClosedClient4(m_readBuffer, len);
                            break;

                        case BMHOST_H_CLIENTVERSION:
                            ParseClientVersion(m_readBuffer, len); break;

                        case BMHOST_H_TRANSPARENTDATA:
                            this.ParseTransparentDataBuffer(m_readBuffer, len); break;

                        case BMHOST_H_NEWCLIENT4:
                            ParseNewClient4(m_readBuffer, len); break;

                        case BMHOST_H_PINGCLIENT:
                            ParseClientPing(m_readBuffer, len);
                            break;

                        default:
                            break;
                    }
                }

                numRemoved++;

                // Moves any bytes that follow the consumed frame to the front of m_readBuffer, so
                // every frame is parsed starting at index 0.
                if (len < m_readBufferLen)
                {
                    Array.Copy(m_readBuffer, len, m_readBuffer, 0,
                        m_readBufferLen - len);
                }

                m_readBufferLen -= len;
            }

            return (numRemoved);
        }

        #endregion

        #region Start and stop methods

        /// <summary>
        /// With inThread set, this does the full teardown: stream and client references cleared,
        /// tick unsubscribed, state set to Disconnected, and Disconnected raised if the connector
        /// was connecting or connected. Otherwise it only closes the stream and records ex, leaving
        /// the rest to the StopConnection(true, ...) calls in the read and connect callbacks.
        /// </summary>
        void StopConnection(bool inThread, Exception ex)
        {
            SslStream stream = m_connectStream;

            if (stream != null)
            {
                stream.Close();
            }

            m_lastError = ex;

            if (inThread)
            {
                m_connectStream = null;
                m_connectClient = null;
                // Removing a new delegate instance works because delegates compare equal when they
                // share the same target and method.
                BmConnectPlugin.GetInstance().Helper.BackgroundWorker.TenSecondTick -= new EventHandler<EventArgs>(BackgroundWorker_TenSecondTick);
                bool wasConnected = (m_connectionState == BmConnectConnectorState.Connected
                                     || m_connectionState == BmConnectConnectorState.Connecting);
                m_isStarted = false;
                m_connectionState = BmConnectConnectorState.Disconnected;

                if (this.m_trace)
                {
                    InternalTrace("###", "Disconnected from host " + m_hostname);
                }

                if (wasConnected)
                {
                    Disconnected(this, new BmConnectDisconnectedEventArgs(
                        BmConnectDisconnectedEventArgs.DisconnectReason.Closed, ex));
                }
            }
        }

        /// <summary>
        /// Resets all per-connection state before connecting, so a reconnect starts with an empty
        /// buffer, no clients, handshake step 0 and no pending reply. The lock keeps concurrent
        /// starts from interleaving these resets.
        /// </summary>
        void StartOrResolveConnection()
        {
            lock (m_lock)
            {
                m_connectClient = new TcpClient();
                m_readBufferLen = 0;
                m_clients.Clear();
                m_connectionState = BmConnectConnectorState.Connecting;
                Connecting(this, EventArgs.Empty);
                m_lastReceived = System.DateTime.Now.Ticks;
                m_isStarted = true;
                m_isSessionStarted = false;
                m_isResponseWaiting = false;
                m_state = 0;
                m_lastError = null;
                m_connectClient.BeginConnect(m_hostname, m_port, new AsyncCallback(OnConnect), null);
                BmConnectPlugin.GetInstance().Helper.BackgroundWorker.TenSecondTick +=
                    new EventHandler<EventArgs>(BackgroundWorker_TenSecondTick);
            }
        }

        #endregion

        #region Internal Send methods

        /// <summary>
        /// Copies the request before queuing it, so the caller may reuse its buffer. If a reply is
        /// already pending, the request waits in m_sendQueue; otherwise it is written now. Either
        /// way, the wait flag ends up set.
        /// </summary>
        void InternalSendRequest(byte[] buf, int offset, int len)
        {
            byte[] req = new byte[len];

            Array.Copy(buf, offset, req, 0, len);

            if (m_isResponseWaiting)
            {
                m_sendQueue.Enqueue(req);
            }
            else
            {
                InternalSend(buf, offset, len);
            }

            m_isResponseWaiting = true;
        }

        void InternalSendRequest(byte[] buf)
        {
            byte[] req = new byte[buf.Length];

            Array.Copy(buf, req, buf.Length);

            if (m_isResponseWaiting)
            {
                m_sendQueue.Enqueue(req);
            }
            else
            {
                InternalSend(buf);
            }

            m_isResponseWaiting = true;
        }

        /// <summary>
        /// Writes synchronously on the SSL stream and counts the bytes as sent before the write. A
        /// null m_connectStream makes this throw.
        /// </summary>
        void InternalSend(byte[] buf, int offset, int len)
        {
            if (m_trace == true)
            {
                InternalTrace("-->", buf, offset, len);
            }

            m_bytesSent += len;
            m_connectStream.Write(buf, offset, len);
        }

        void InternalSend(byte[] buf)
        {
            if (m_trace == true)
            {
                InternalTrace("-->", buf, 0, buf.Length);
            }

            m_bytesSent += buf.Length;
            m_connectStream.Write(buf);
        }

        #endregion

        void BackgroundWorker_TenSecondTick(object sender, EventArgs e)
        {
            try
            {
                long now = DateTime.Now.Ticks;

                // 600000000 ticks of 100 ns is 60 seconds since the last received data.
                if ((m_lastReceived + 600000000) < now)
                {
                }
            }
            catch (Exception ex)
            {
                // Passes false, so only the stream is closed here and the read callback completes
                // the teardown.
                StopConnection(false, ex);
            }
        }

        #endregion

        #region Public api methods

        /// <summary>
        /// Removes the client locally first. Any transparent data that still arrives for this id
        /// then takes the unknown-id path in ParseTransparentDataBuffer.
        /// </summary>
        public void KickClient(BmConnectClient client)
        {
            m_clients.Remove(client.Id);
            SendKickClient(client.Id);
        }

        /// <summary>
        /// The header's length field counts the four-byte id plus the data but not the three header
        /// bytes. For example, 10 data bytes give 00 0E and a 17-byte frame. Header and data are
        /// written as two separate writes and are never queued, so they go out even while a reply
        /// is pending.
        /// </summary>
        public void Send(BmConnectClient client, byte[] data)
        {
            byte[] arr = new byte[] {
                BMHOST_C_TRANSPARENTDATA,
                0, 0,
                0, 0, 0, 0
            };

            ShortToNetwork(arr, 1, (short)(4 + data.Length));
            IntToNetwork(arr, 3, client.Id);

            InternalSend(arr);
            InternalSend(data);
        }

        /// <summary>
        /// Same framing as the other Send, taking only len bytes from data starting at offset.
        /// </summary>
        public void Send(BmConnectClient client, byte[] data, int offset, int len)
        {
            byte[] arr = new byte[] {
                BMHOST_C_TRANSPARENTDATA,
                0, 0,
                0, 0, 0, 0
            };

            ShortToNetwork(arr, 1, (short)(4 + len));
            IntToNetwork(arr, 3, client.Id);

            InternalSend(arr);
            InternalSend(data, offset, len);
        }

        public void Connect()
        {
            // The port is not checked here; only the four strings must be non-empty.
            CheckIfNullOrEmpty(m_hostname);
            CheckIfNullOrEmpty(m_username);
            CheckIfNullOrEmpty(m_password);
            CheckIfNullOrEmpty(m_clientHostname);

            StartOrResolveConnection();
        }

        public void Disconnect()
        {
            // Passes false, so the connector is marked Disconnected only when the callback that
            // sees the closed stream runs.
            StopConnection(false, null);
        }
        #endregion
    }
}
