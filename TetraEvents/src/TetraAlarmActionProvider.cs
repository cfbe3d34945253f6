/*
 * Action provider for the telegram-events plugin that switches a Tetra device's operation group
 * when an alarm fires. CreateAction and ReadAction build SdsActionSettings, either fresh or from
 * storage. EditAction lets the user fill them in through TetraChannelForm, and ExecuteAction runs
 * the switch in the background. The settings carry a level that names the TetraInput source, plus
 * a label and an operation mode for the target group.
 */
using AddTelegramDescriptions;

using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;

using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;

using BosMon.Prefs;
using BosMon.Utils;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

internal sealed class TetraAlarmActionProvider : IActionProvider, IDisposable
{
    #region Właściwości

    public string Name
    {
        get
        {
            return "Uwierzytelnianie (Tetra)";
        }
    }

    public string Description
    {
        get
        {
            return "Uwierzytelnianie (Tetra)";
        }
    }

    public string Category
    {
        get
        {
            return "Security";
        }
    }

    public Image Image
    {
        get
        {
            return ImageResources.GetBitmapThree();
        }
    }

    /// <summary>
    /// The id is a hash of a fixed string through Hashcode.GetStableHashCode32, so it changes only
    /// if that string changes.
    /// </summary>
    public static int GetActionId()
    {
        return Hashcode.GetStableHashCode32("TetraEvents.ActionProvider");
    }

    int IActionProvider.ActionId
    {
        get
        {
            return GetActionId();
        }
    }
    #endregion

    #region Interfejs IActionProvider  
    public IActionSettings CreateAction(IAlarmSettings alarmSettings)
    {
        var settings = new SdsActionSettings(this);

        return settings;
    }

    public IActionSettings ReadAction( IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
    {
        var settings = new SdsActionSettings(this, storage);

        return settings;
    }

    public void ExecuteAction( IActionSettings actionSettings, AlarmEvent eventInfo, string message, AlarmEventArgs alarmEvent )
    {
        // Returns at once because the work runs on the thread pool with no cancellation. Any
        // exception escaping ExecuteActionAsync, such as a failed cast of the settings, is written
        // to the log instead of reaching the caller.
        Task.Run(async () =>
        {
            try 
            {
                await ExecuteActionAsync(eventInfo, ( SdsActionSettings )actionSettings, message, alarmEvent, CancellationToken.None).ConfigureAwait(false);
            }
            catch ( Exception ex )
            {
                BosMonLog.WriteException( LogSeverity.Error, "TetraEvents", "Błąd wykonania akcji", ex );
            }
        } );
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Opens the form modally. The form writes into the given settings object only on the path that
    /// ends in OK, so the returned result tells the caller whether anything was changed.
    /// </summary>
    public DialogResult EditAction( IActionSettings actionSettings )
    {
        TetraChannelForm form = new TetraChannelForm((SdsActionSettings)actionSettings);
        var result = form.ShowDialog();

        return result;
    }

    public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin telegramsPlugin)
    {            
    }

    #endregion

    #region Metody publiczne

    public async Task ExecuteActionAsync(AlarmEvent alarmEvent, SdsActionSettings actionSettings, string message, AlarmEventArgs alarmEventArgs, CancellationToken token)
    {
        // Disabled actions stop before any lookup, so no message is posted for them.
        if ( actionSettings.Enabled == false )
        {
            return;
        }

        // Szukam odpowiedniej bramki          
        if ( !BosMon.Instance.Host.GetEventProcessor<ITetraEventProcessor>("TetraInput").Sources.TryGetValue(actionSettings.GetLevel(), out var bosMonSource) )
        {
            // No source is registered under the stored level, so the action ends without any
            // message.
            return;
        }

        // Only an ITetraPort exposes a Device that can switch groups; a source of any other type
        // makes the cast yield null and the action ends quietly.
        var tetraPort = bosMonSource as ITetraPort;

        if ( tetraPort == null )
        {
            return;
        }

        BosMon.Instance.Host.AddMessage(MessageType.Information, "(TetraEvents) Zmiana grupy operacyjnej: " + tetraPort.SourceDescription + "");


        try
        {
            // Switch failures are reported to the host as an information message and are not
            // rethrown, so the log call in ExecuteAction never sees them.
            await tetraPort.Device.SwitchGroupAsync(actionSettings.GetOperationMode(), actionSettings.GetLabel(), token);
        }
        catch ( Exception ex )
        {
            BosMon.Instance.Host.AddMessage(MessageType.Information, "(TetraEvents) Błąd zmiany grupy operacyjnej: " + tetraPort.SourceDescription + ". Błąd: " + ex.Message);
        }
    }
    #endregion
}
