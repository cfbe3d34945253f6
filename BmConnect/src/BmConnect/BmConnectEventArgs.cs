/*
 * Defines the argument types passed with client lifecycle and data events, each of which carries
 * the BmConnectClient it concerns.
 */
using System;
using BosMon;
using System.Windows.Forms;
using System.Net.Sockets;
using BosMon.Gui;
using BosMon.Utils;
using System.Net.NetworkInformation;
using BosMon.Exceptions;
using BmConnect.Prefs;
using BosMon.Prefs;
using BosMon.Filter;

namespace BmConnect
{
    /// <summary>
    /// Unlike the other argument types here, this one does not derive from EventArgs, so it cannot
    /// be used with EventHandler&lt;T&gt;.
    /// </summary>
    class BmConnectCloseClientEventArgs
    {
        public readonly BmConnectClient Client;

        public BmConnectCloseClientEventArgs(BmConnectClient client)
        {
            Client = client;
        }
    }

    class BmConnectEventArgs : EventArgs
    {
        public readonly BmConnectClient Client;

        public BmConnectEventArgs(BmConnectClient client)
        {
            Client = client;
        }
    }

    class BmConnectNewClientEventArgs : EventArgs
    {
        /// <summary>
        /// Starts false; a handler sets it to give its answer back to whoever raised the event.
        /// </summary>
        public Boolean Accept;
        public readonly BmConnectClient Client;

        public BmConnectNewClientEventArgs(BmConnectClient client)
        {
            Client = client;
        }
    }

    /// <summary>
    /// Buffer is stored as the same array reference, not copied; the valid bytes are Buffer[Offset]
    /// up to Buffer[Offset + Length - 1].
    /// </summary>
    class BmConnectDataEventArgs : EventArgs
    {
        public readonly BmConnectClient Client;
        public readonly byte[] Buffer;
        public readonly int Offset;
        public readonly int Length;

        public BmConnectDataEventArgs(BmConnectClient client, byte[] buffer, int offset, int length)
        {
            Client = client;
            Buffer = buffer;
            Offset = offset;
            Length = length;
        }
    }
}
