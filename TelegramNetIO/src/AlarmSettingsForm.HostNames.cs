using System;
using System.Net;

/// <summary>
/// The host names the WebSocket input's settings offer in their drop-down: this machine's.
/// </summary>
sealed partial class AlarmSettingsForm
{
    private void LoadHostNames()
    {
        FillHostNameList(new[] { "localhost", Dns.GetHostName() });
    }
}
