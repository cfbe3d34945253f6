/*
 * Provides an alarm action that sends a Tetra SDS text message through a configured port when an
 * alarm event fires. The host gets settings objects from CreateAction or ReadAction, edits them
 * with EditAction, and calls ExecuteAction, which hands the work to SendAlarmAsync on a pool
 * thread. SendAlarmAsync finds the port among the Tetra event processor's sources by the settings'
 * port id and fills the event's variables into the settings' text. It then reports the send in the
 * host messages and sends the text. A send failure becomes a host message, while any other
 * exception that escapes is written to the log.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.Utils;

using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

using TetraInput;
using TetraInput.Models;

using DialogResult = System.Windows.Forms.DialogResult;

internal sealed class SdsActionProvider : IActionProvider, IDisposable
{
    public string Name => StringLookup.dp(-1218286140);

    public string Description => StringLookup.dp(-1218286092);

    public string Category => StringLookup.dp(-1218286012);

    public Image Image => ImageResources.GetBitmapTwo();

    /// <summary>
    /// The id is a hash of the same lookup string that Name returns, so changing that string
    /// changes the id stored with existing actions.
    /// </summary>
    public static int ComputeActionId()
    {
        return Hashcode.GetStableHashCode32(StringLookup.dp(-1218286140));
    }

    int IActionProvider.ActionId => ComputeActionId();

    /// <summary>
    /// The alarm settings are not used, and the new settings object is not bound to any storage.
    /// </summary>
    public IActionSettings CreateAction(IAlarmSettings alarmSettings)
    {
        return new SdsActionSettings2(this);
    }

    /// <summary>
    /// The settings are built from the given storage, so they load the values saved for this
    /// action.
    /// </summary>
    public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
    {
        return new SdsActionSettings2(this, storage);
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Any action that is not an SdsActionSettings2 throws InvalidCastException here; the dialog's
    /// result is passed back so the caller can tell OK from Cancel.
    /// </summary>
    public DialogResult EditAction(IActionSettings action)
    {
        SdsActionSettings2 editableAction = (SdsActionSettings2)action;
        ConfigDialog dialog = new ConfigDialog(editableAction);
        return dialog.ShowDialog();
    }

    public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
    {
    }

    public void ExecuteAction(IActionSettings action, AlarmEvent alarmEvent, string message, AlarmEventArgs eventData)
    {
        // ExecuteAction returns at once without waiting for the send; because nothing awaits this
        // task, the catch is the only place its exceptions are seen.
        Task.Run(async () =>
        {
            try
            {
                await SendAlarmAsync(alarmEvent, (SdsActionSettings2)action, message, eventData, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, StringLookup.dp(-1218285909), StringLookup.dp(-1218285863), ex);
            }
        });
    }

    public async Task SendAlarmAsync(
        AlarmEvent alarmEvent,
        SdsActionSettings2 settings,
        string message,
        AlarmEventArgs eventArgs,
        CancellationToken cancelToken)
    {
        // A disabled action ends here quietly, with no host message.
        if (!settings.Enabled)
        {
            return;
        }

        eventArgs.GetAdditionalData<ITelegram>();
        IVariablesCollection additionalData = eventArgs.GetAdditionalData<IVariablesCollection>();
        // If no source has the settings' port id, or the source is not an ITetraPort, nothing is
        // sent and nothing is reported.
        if (!BosMon.Instance.Host.GetEventProcessor<ITetraEventProcessor>(StringLookup.dp(-1218286778)).Sources.TryGetValue(settings.GetPortId(), out var source))
        {
            return;
        }

        ITetraPort port = source as ITetraPort;
        if (port == null)
        {
            return;
        }

        string text = additionalData.ReplaceVariables(settings.GetRecipientsText());
        BosMon.Instance.Host.AddMessage(MessageType.Message, StringLookup.dp(-1218286181) + port.SourceDescription + StringLookup.dp(-1218286201));

        try
        {
            // The text goes out as an SSI-addressed text message; cancelToken is whatever the
            // caller passed, which from ExecuteAction is CancellationToken.None.
            await port.Sds.SendMessageAsync(StringLookup.dp(-1218286160), CALLED_PARTY_IDENTITY_TYPE.SSI, SDS_MESSAGE_TYPE.TEXT_MESSAGE, text, cancelToken);
        }
        catch (Exception ex)
        {
            // Send errors are turned into a host message and not rethrown, so the log in
            // ExecuteAction only sees failures from before this point.
            BosMon.Instance.Host.AddMessage(MessageType.Message, StringLookup.dp(-1218286168) + port.SourceDescription + StringLookup.dp(-1218286043) + ex.Message);
        }
    }
}
