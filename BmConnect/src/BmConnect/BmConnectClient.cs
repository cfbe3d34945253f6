/*
 * Holds the state of one remote connection: a numeric id and remote IP set at construction, plus a
 * wait handle and a connector and handler attached afterwards.
 */
using System.Net.Sockets;
using System.Threading;
using System.Net;
using System.Net.NetworkInformation;
using BosMon.Exceptions;
using BosMon.Prefs;
using System.Windows.Forms;

namespace BmConnect
{
    class BmConnectClient
    {
        public readonly int Id;
        public readonly IPAddress IPAddress;
        /// <summary>
        /// Starts unsignaled; each Set releases one waiting thread and then resets itself.
        /// </summary>
        public readonly AutoResetEvent WaitLock = new AutoResetEvent(false);
        public BmConnectConnector Connector;
        public BmConnectRemoteClientHandler Handler;

        public BmConnectClient(int id, IPAddress ipAddress)
        {
            Id = id;
            IPAddress = ipAddress;
        }
    }
}
