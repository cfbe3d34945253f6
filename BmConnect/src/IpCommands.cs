/*
 * Registers two console commands on the controller and answers them. One asks the controller's URI
 * filter for the public IPv4 and IPv6 addresses and lists those it finds. The other asks the
 * address resolver for the router's external IP. It does so only when the resolver reports it is
 * available and the call has the expected single argument.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Console;
using BosMon.Exceptions;

#endregion

internal sealed class IpCommands : ConsoleBase
{
    private BmConnectController intface;

    public IpCommands(BmConnectController intface)
    {
        this.intface = intface;
    }

    public override void
    RegisterMethods()
    {
        AddMethod(Constants.CMD_CONSOLE_PATH,
                  Constants.CMD_CONSOLE_DISP_IP_COMMAND,
                  Constants.CMD_CONSOLE_DISP_IP_COMMAND_DESC,
                  CmdConsoleDispIpAsync);
        AddMethod(Constants.CMD_CONSOLE_PATH,
                  Constants.CMD_CONSOLE_DISP_EXT_IP_COMMAND,
                  Constants.CMD_CONSOLE_DISP_EXT_IP_COMMAND_DESC,
                  CmdConsoleDispExtIpAsync);

        base.RegisterMethods();
    }

    /// <summary>
    /// No await is used, so all the work finishes before the task is returned.
    /// </summary>
    private async Task<ConsoleResult>
    CmdConsoleDispIpAsync(string[] p, CancellationToken c)
    {
        List<String> res = new List<String>();
        System.Net.IPAddress ip4addr = null;
        System.Net.IPAddress ip6addr = null;

        // Either address can come back null, and each is listed only when set, so finding none
        // still yields a successful, empty list.
        intface.UriFilter().DetectPublicAddresses(out ip4addr, out ip6addr);

        if (ip4addr != null)
        {
            res.Add("IP Address: " + ip4addr);
        }

        if (ip6addr != null)
        {
            res.Add("IPV6 Address: " + ip6addr);
        }

        ConsoleResultAsList consoleResult =
            new ConsoleResultAsList(true, res);

        return consoleResult;
    }

    private async Task<ConsoleResult>
    CmdConsoleDispExtIpAsync(string[] p, CancellationToken c)
    {
        AddressResolver upnp = intface.Resolver();

        if (upnp.IsAvailable())
        {
            // Accepts exactly one argument equal to the display-IP command name; any other
            // argument list gets the invalid-usage text, still marked successful.
            if (p.Length == 1 && p[0] == Constants.CMD_CONSOLE_DISP_IP_COMMAND)
            {
                IPAddress addr = upnp.GetExternalIP();

                return
                    new ConsoleResultAsString(true, "IP Address: " + addr.ToString());
            }
            else
            {
                return
                    new ConsoleResultAsString(true, StringConstant.InvalidUsage);
            }
        }
        else
        {
            return
                new ConsoleResultAsString(false, StringConstant.UPnPNotAvailable);
        }
    }
}
