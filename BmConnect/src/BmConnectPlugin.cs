using System.Net;
using System.Security.Cryptography.X509Certificates;
using BosMon.Plugins;

namespace BmConnect
{
    /// <summary>
    /// Remote access plug-in: relay connections to the configured servers and UPnP port forwarding,
    /// started by the web server plug-in with its certificate and local endpoint.
    /// </summary>
    public sealed class BmConnectPlugin : BosMonPlugin
    {
        private static BmConnectPlugin instance;
        private BmConnectController controller;

        public override string PluginName { get { return "BmConnect"; } }
        public override string PluginDescription { get { return LiteralStore.ahk(-1923393070); } }
        public override int PluginVersion { get { return 1 << 24; } }
        public override PluginType PluginType { get { return PluginType.Client; } }

        public static BmConnectPlugin GetInstance()
        {
            return instance;
        }

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            instance = this;
            controller = new BmConnectController(this);
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            Stop();
            controller.Resolver().Stop();
            controller.CloseStatusWindow();
        }

        /// <summary>
        /// Connects to every configured relay server when the relay is enabled in the settings.
        /// </summary>
        public void Start(X509Certificate2 certificate, IPEndPoint localEndPoint)
        {
            if (controller.ConfigStorage().GetEnabled())
            {
                controller.StartHandlers(certificate, localEndPoint);
            }
        }

        public void Stop()
        {
            controller.StopHandlers();
        }

        public IBmConnectUPnPHandler GetUPnPHandler()
        {
            return controller.Resolver();
        }

        public bool TryGetBmConnectHandler(int index, out IBmConnectHandler handler)
        {
            return controller.FindHandlerByIndex(index, out handler);
        }

        /// <summary>
        /// The address of the relayed client whose local connection uses the given port.
        /// </summary>
        public bool TryGetBmConnectClient(int port, out IPAddress address)
        {
            return controller.FindAddress(port, out address);
        }
    }
}
