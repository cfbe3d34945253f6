using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using BmConnect;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Plugins;
using BosMon.Utils;
using BosMon.Log;

internal sealed class BmConnectController
{
    internal const string TargetReq = "GetSpecificPortMappingEntry";
    private PeriodicNotifier notifier = new PeriodicNotifier();
    private ConnectionSettingsControl configPage;
    private IBosMonHost host;
    private BmConnectPlugin plugin;
    private DeviceSessionManager[] handlers;
    private StringBuilder log = new StringBuilder(2097152);
    private AppSettings settings;
    private StatusWindow statusWindow;
    private PublicIpDetector ipDetector;
    private IpCommands ipCommands;
    private AddressResolver resolver;
    private ToolStripMenuItem menuItem;

    public BmConnectController(BmConnectPlugin aBmConnectPlugin)
    {
        plugin = aBmConnectPlugin ?? throw new BosMonArgumentNullException();
        host = plugin.PluginHost;
        notifier = new PeriodicNotifier();
        settings = new AppSettings(plugin.ConfigurationStorage);
        ipDetector = new PublicIpDetector(string.Empty);
        ipDetector.SetUrl(settings.GetPublicIpUrl());
        Resources.WsdMulticast = settings.GetSsdpAddress();
        resolver = new AddressResolver(settings.GetTimeoutMs(), settings.GetRefreshIntervalMs());
        ipCommands = new IpCommands(this);
        ipCommands.RegisterMethods();
        RegisterConfigPage();
    }

    public PeriodicNotifier Options()
    {
        return notifier;
    }

    public AppSettings ConfigStorage()
    {
        return settings;
    }

    public BmConnectPlugin Plugin()
    {
        return plugin;
    }

    public IBosMonHost Host()
    {
        return host;
    }

    public DeviceSessionManager[] Handlers()
    {
        return handlers;
    }

    public PublicIpDetector UriFilter()
    {
        return ipDetector;
    }

    public AddressResolver Resolver()
    {
        return resolver;
    }

    private void TrimLog(StringBuilder stringBuilder, int maxLength)
    {
        if (stringBuilder.Length <= maxLength)
        {
            return;
        }
        stringBuilder.Remove(0, stringBuilder.Length - maxLength);
    }

    public void AppendLog(string text)
    {
        BosMonLog.WriteLine(LogSeverity.Diagnostic, LiteralStore.ahk(-1923393070), LiteralStore.ahk(-1923391646), text);
        lock (log)
        {
            log.AppendLine(text);
            TrimLog(log, 1048576);
        }
    }

    public string ReadLog(bool resetLog)
    {
        lock (log)
        {
            string result = log.ToString();
            if (resetLog)
            {
                log.Length = 0;
            }
            return result;
        }
    }

    public void ClearLog()
    {
        lock (log)
        {
            log.Length = 0;
        }
    }

    public bool FindHandlerByName(string lookupName, out IBmConnectHandler handler)
    {
        DeviceSessionManager[] sessions = handlers;
        if (sessions == null)
        {
            handler = null;
            return false;
        }
        DeviceSessionManager obj = sessions.Where((DeviceSessionManager hand) => hand.Name == lookupName).FirstOrDefault();
        handler = obj;
        return obj != null;
    }

    public bool FindHandlerByIndex(int idx, out IBmConnectHandler handler)
    {
        DeviceSessionManager[] array = handlers;
        if (array != null && array.Length > idx)
        {
            handler = array[idx];
            return true;
        }
        handler = null;
        return false;
    }

    public bool FindAddress(int port, out IPAddress ip)
    {
        DeviceSessionManager[] array = handlers;
        if (array != null)
        {
            DeviceSessionManager[] array2 = array;
            foreach (DeviceSessionManager session in array2)
            {
                if (session.TryGetAddressByPort(port, out ip))
                {
                    return true;
                }
            }
        }
        ip = IPAddress.Any;
        return false;
    }

    private bool IsRemoteHost(string hostname)
    {
        try
        {
            IPAddress[] hostAddresses = Dns.GetHostAddresses(hostname);
            if (hostAddresses != null)
            {
                IPAddress[] array = hostAddresses;
                for (int i = 0; i < array.Length; i++)
                {
                    if (IPAddress.IsLoopback(array[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, LiteralStore.ahk(-1923393070), LiteralStore.ahk(-1923391626), ex);
        }
        return false;
    }

    private string StripSuffix(string hostname, string textToRight)
    {
        int num = hostname.LastIndexOf(textToRight);
        if (num <= 0)
        {
            return hostname;
        }
        return hostname.Substring(0, num);
    }

    public void StartHandlers(X509Certificate cert, IPEndPoint endPoint)
    {
        if (handlers != null)
        {
            throw new BosMonInternalException(LiteralStore.ahk(-1923391670));
        }
        List<DeviceSessionManager> list = new List<DeviceSessionManager>();
        int num = 0;
        while (num < settings.GetServers().Length)
        {
            if (IsRemoteHost(StripSuffix(settings.GetServers()[num], LiteralStore.ahk(-1923391701))))
            {
                string text = settings.GetServers()[num];
                WebSocketClient client = new WebSocketClient(LiteralStore.ahk(-1923391709) + text);
                if (!client.Url.StartsWith(LiteralStore.ahk(-1923391696)))
                {
                    client.SetCertificate(cert);
                }
                WebSocketChannel channel = new WebSocketChannel(client);
                DeviceSessionManager item = new DeviceSessionManager(text, channel);
                item.SetRemoteEndPoint(endPoint);
                item.SetLogHandler(delegate(DeviceSessionManager connection, uint type, string status)
                {
                    AppendLog(LiteralStore.ahk(-1923391740) + DateTime.Now.ToString(LiteralStore.ahk(-1923391716)) + LiteralStore.ahk(-1923395354) + connection.SourceId + LiteralStore.ahk(-1923395344) + type + LiteralStore.ahk(-1923395387) + status);
                });
                DeviceSessionManager item2 = item;
                item2.SetDeviceProfile(new DeviceProfile
                {
                    Aliases = (settings.GetVerbose() ? settings.GetAliases() : null)
                });
                DeviceSessionManager item3 = item2;
                item3.StartSession();
                list.Add(item3);
            }
            num++;
        }
        handlers = list.ToArray();
    }

    public void StopHandlers()
    {
        DeviceSessionManager[] array = handlers;
        if (array != null)
        {
            DeviceSessionManager[] array2 = array;
            foreach (DeviceSessionManager session in array2)
            {
                session.StopSession();
                session.Dispose();
            }
        }
        handlers = null;
    }

    public void ApplyOptions(DeviceProfile bosMonCmdClient)
    {
        if (bosMonCmdClient == null)
        {
            bosMonCmdClient = new DeviceProfile
            {
                Aliases = (settings.GetVerbose() ? settings.GetAliases() : null)
            };
        }
        DeviceSessionManager[] array = handlers;
        if (array != null)
        {
            DeviceSessionManager[] array2 = array;
            foreach (DeviceSessionManager session in array2)
            {
                session.SetDeviceProfile(bosMonCmdClient);
            }
        }
    }

    public void SetChallenge(string host, string requested)
    {
        DeviceSessionManager[] array = handlers;
        if (array != null)
        {
            DeviceSessionManager[] array2 = array;
            foreach (DeviceSessionManager session in array2)
            {
                session.SetAcmeChallenge(host, requested);
            }
        }
    }

    public void ShowStatusWindow()
    {
        if (statusWindow == null)
        {
            statusWindow = new StatusWindow(this);
            statusWindow.Show(host.GetMainFrm());
        }
        else
        {
            statusWindow.Show(host.GetMainFrm());
        }
    }

    public void CloseStatusWindow()
    {
        StatusWindow obj = statusWindow;
        if (obj != null)
        {
            statusWindow = null;
            obj.Close();
        }
    }

    private void RegisterConfigPage()
    {
        configPage = new ConnectionSettingsControl(this);
        host.RegisterConfigPage(LiteralStore.ahk(-1923395363), LiteralStore.ahk(-1923393070), configPage);
    }

    private void UnregisterConfigPage()
    {
        if (configPage != null)
        {
            host.UnRegisterConfigPage(configPage);
        }
        configPage = null;
    }

#if BMCONNECT_DEBUG_FORM // MainForm, the debug window it opens, is not built (see the README); nothing calls this
    private void RegisterMenuItem()
    {
        menuItem = new ToolStripMenuItem(LiteralStore.ahk(-1923395415));
        menuItem.Click += delegate
        {
            new MainForm(this).Show();
        };
        host.RegisterMenuItem(MenuItemLocation.File, menuItem);
    }
#endif
}
