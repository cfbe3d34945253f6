/*
 * Provides the Tetra SDS action: it creates or loads SendSDSActionConfiguration objects, opens
 * their edit dialog, and sends messages when an alarm fires. ExecuteAction hands the work to the
 * thread pool without waiting. ExecuteActionAsync resolves the configured Tetra port, fills
 * variables into the message text and sends it to each recipient. Send and parse errors appear as
 * host messages, while other faults in the task are logged.
 */
using System;
using System.Threading.Tasks;

using BosMon;
using BosMon.Log;
using BosMon.Utils;

using TelegramsEvents.Prefs;
using TelegramsEvents.Actions;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using BosMon.Data;
using BosMon.Prefs;
using BosMon.Data.Variables;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using TelegramsEvents;
using TetraInput;
using TetraInput.Models;
using TetraEvents.Prefs;
using TetraEvents.Gui;

namespace TetraEvents.Provider
{
    class TetraSdsActionProvider : IActionProvider, IDisposable
    {
        public string Name => "Tetra-SDS";

        public string Description => "Tetra-SDS senden";

        public string Category => "Tetra";

        public Image Image => Properties.Resources.speaker_notes_24x24;

        /// <summary>
        /// Hash of a fixed string, saved with every SDS action, so it must stay the same across
        /// runs.
        /// </summary>
        public static int ActionId => "Tetra-SDS".GetHashCode();

        int IActionProvider.ActionId
        {
            get => ActionId;
        }

        public IActionSettings CreateAction(IAlarmSettings alarmSettings)
        {
			return new SendSDSActionConfiguration(this);
        }

        public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage)
        {
            return new SendSDSActionConfiguration(this, storage);
        }

        public void Dispose()
        {
        }

        public DialogResult EditAction(IActionSettings item)
        {
            var actionSettings = new TetraSdsActionDlg((SendSDSActionConfiguration)item);

            // item must be a SendSDSActionConfiguration, or the cast throws.
            return actionSettings.ShowDialog();
        }

        public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin)
        {
        }

        public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
        {
            Task.Run(async () => await ExecuteActionAsync(
                alarmEvent,
                (SendSDSActionConfiguration)actionSettings,
                description,
                args,
                CancellationToken.None
            ).ConfigureAwait(false)).ContinueWith(t =>
            {
                // Runs only for faults raised outside the try block below, such as a failing cast
                // or lookup.
                BosMonLog.WriteException(LogSeverity.Error, "TetraEvents", nameof(ExecuteAction), t.Exception);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public async Task ExecuteActionAsync(AlarmEvent alarmEvent, SendSDSActionConfiguration configuration, string description, AlarmEventArgs args, CancellationToken cancellationToken)
        {
            if (!configuration.Enabled) return;

            var telegram = args.GetAdditionalData<ITelegram>();

            // The variables collection comes from the alarm's extra data and is used below to fill
            // placeholders such as %meldung% in the message.
            var variables = args.GetAdditionalData<IVariablesCollection>();

            var processor = Instance.Host.GetEventProcessor<ITetraEventProcessor>("TetraEventProcessor");

            // Without a matching ITetraPort source the action ends silently.
            if (!processor.Sources.TryGetValue(configuration.SourceId, out var source) || !(source is ITetraPort tetraPort))
            {
                return;
            }

            // Variables are replaced once, before the loop, so each recipient gets the same text.
            string message = variables.ReplaceVariables(configuration.Message);

            Instance.Host.AddMessage(MessageType.Info, $"Sende SDS über Gerät {tetraPort.SourceDescription} an ???.");

            try
            {
                // Sends to each configured recipient in turn, with the configured message type.
                foreach (var recipient in configuration.Recipients ?? new string[0])
                {
                    // A recipient that does not parse throws, which leaves the loop through the
                    // catch below: recipients before it have already been sent, those after it are
                    // skipped.
                    if (!TetraInput.Utils.TsiUtils.TryParseCalledParty(recipient, out var tsi, out var calledPartyType))
                        throw new BosMon.Exceptions.BosMonFormatException(recipient);
                    await tetraPort.Sds.SendMessageAsync(tsi, calledPartyType, configuration.MessageType, message, cancellationToken);
                }
            }
            catch (Exception ex)
            {
                // Reported at Info level and swallowed, so the faulted-task log does not see these
                // errors.
                Instance.Host.AddMessage(MessageType.Info, $"Fehler beim Senden der SDS mit Gerät { tetraPort.SourceDescription}: {ex.Message}");
            }
        }
    }
}
