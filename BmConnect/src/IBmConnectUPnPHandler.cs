using System.Net;

namespace BmConnect
{
    /// <summary>
    /// UPnP port forwarding on the router.
    /// </summary>
    public interface IBmConnectUPnPHandler
    {
        bool IsRunning { get; }

        bool IsAvailable();

        void Start();

        void Stop();

        void AddTcpMapping(int externalPort, int internalPort, IPAddress localIp, string description);

        void RemoveTcpMapping(int externalPort);
    }
}
