/*
 * Hosts a BosMon plugin UI that is appended to an existing window tab and started after the
 * RestApi plugin, and offers static helpers that send TETRA SDS status codes or text messages to
 * one or more recipients behind a cancellable wait dialog. Every public send helper funnels into
 * SendToAllWithDialogAsync. That method parses each recipient, lets SdsSendSequence drive the
 * sends and counts the ones that completed. On cancellation or failure it reports which recipients
 * were and were not reached. Failures are logged before an error box is shown.
 */
using BosMon.Gui;
using BosMon.Log;
using BosMon.Plugins;
using HttpServer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;
using TetraUI.Properties;

namespace TetraUI
{
    public class TetraUIPlugin : BosMonPlugin
    {
        public override string PluginName { get; } = Resources.PluginName;
        public override string PluginDescription { get; } = Resources.PluginDescription;
        public override int PluginVersion => 1;
        public override PluginType PluginType => PluginType.AppendToExistingWindowTab;
        public override string[] StartPluginAfter => new string[] { "RestApi" };

        /// <summary>
        /// Created in InitializePlugin, so StartPlugin and StopPlugin rely on initialization having
        /// run first.
        /// </summary>
        PluginHost ui;

        public override void InitializePlugin()
        {
            base.InitializePlugin();
            ui = new PluginHost(this);
        }

        public override void StartPlugin()
        {
            base.StartPlugin();
            // Invoke runs ui.Start through the main form, so the UI work executes on that form's
            // thread rather than the plugin's calling thread.
            base.PluginHost.GetMainFrm().Invoke(new Action(ui.Start));
        }

        public override void StopPlugin()
        {
            base.StopPlugin();
            base.PluginHost.GetMainFrm().Invoke(new Action(ui.Stop));
        }

        public static Task<bool> SendStatusWithDialogAsync(
            ITetraSdsHandler sdsHandler, string recipient, ushort status)
        {
            return SendStatusWithDialogAsync(sdsHandler, new string[] { recipient }, status);
        }

        public static Task<bool> SendStatusWithDialogAsync(
            ITetraSdsHandler sdsHandler, IEnumerable<string> recipients, ushort status)
        {
            // The lambda receives the already parsed TSI and identity type, not the raw recipient
            // text.
            return SendToAllWithDialogAsync(
                Resources.SendingStatus, Resources.SentStatusTo, recipients,
                (recipient, calledPartyIdentityType, token) =>
                    sdsHandler.SendStatusAsync(recipient, calledPartyIdentityType, status, token));
        }

        /// <summary>
        /// Accepts only integers in the ushort range 0 to 65535, parsed with the invariant culture;
        /// "70000", "-1" or text throws BosMonFormatException instead of returning a default.
        /// </summary>
        internal static ushort ParseStatusCode(string s)
        {
            if (!ushort.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out ushort result))
            {
                throw new BosMon.Exceptions.BosMonFormatException(Resources.ShortDataParseFailed);
            }
            return result;
        }

        public static Task<bool> SendMessageWithWaitDialogAsync(
            ITetraSdsHandler sdsHandler, string recipient, SDS_MESSAGE_TYPE messageType, string message)
        {
            return SendMessageWithWaitDialogAsync(
                sdsHandler, new string[] { recipient }, messageType, message);
        }

        public static Task<bool> SendMessageWithWaitDialogAsync(
            ITetraSdsHandler sdsHandler, IEnumerable<string> recipients,
            SDS_MESSAGE_TYPE messageType, string message)
        {
            return SendToAllWithDialogAsync(
                Resources.SendingMessage, Resources.SentMessageTo, recipients,
                (recipient, calledPartyIdentityType, token) =>
                    sdsHandler.SendMessageAsync(
                        recipient, calledPartyIdentityType, messageType, message, token));
        }

        private static async Task<bool> SendToAllWithDialogAsync(
            string dialogTitle, string dialogDescriptionPrefix,
            IEnumerable<string> recipients,
            Func<string, CALLED_PARTY_IDENTITY_TYPE, CancellationToken, Task> sendTask)
        {
            // Materialized once so the enumerable is not re-enumerated and the Skip/Take slices
            // below index the same order that was sent.
            string[] recipientsArray = recipients.ToArray();

            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            // Distinguishes a Cancel button press from other OperationCanceledExceptions; only a
            // button press reaches the silent cancellation branch.
            bool isCancellationRequested = false;
            string currentRecipient = null;
            // Summaries treat the first recipientsSent array entries as sent and all remaining
            // entries as not sent.
            int recipientsSent = 0;
            WaitDialogTask waitDialogTask = new WaitDialogTask(true, dialogTitle);
            waitDialogTask.CancelButtonClicked += (sender, e) =>
            {
                isCancellationRequested = true;
                cancellationTokenSource.Cancel();
            };

            async Task sendWithWaitDialogAsync(string recipient, CancellationToken token)
            {
                // Set before parsing, so a failure message names the raw recipient even when its
                // format is rejected.
                currentRecipient = recipient;

                if (!TsiUtils.TryParseCalledParty(recipient, out string tsi, out var calledPartyIdentityType))
                {
                    throw new BosMon.Exceptions.BosMonFormatException(
                        Resources.InvalidRecipientPrefix + recipient + Resources.InvalidRecipientSuffix);
                }

                await sendTask(tsi, calledPartyIdentityType, token);

                // Reached only when the send completed without throwing, so a failed recipient is
                // not counted.
                recipientsSent++;
            }

            try
            {
                // The dialog is disposed when sending ends, before any message box below is shown.
                using (WaitDialog.Using(waitDialogTask, true))
                {
                    await SdsSendSequence.SendToAllAsync(
                        recipientsArray, sendWithWaitDialogAsync, cancellationTokenSource.Token);
                }
                return true;
            }
            catch (OperationCanceledException) when (isCancellationRequested)
            {
                // A cancellation before anything was sent shows no box; either way the caller gets
                // false.
                if (recipientsSent > 0)
                {
                    BosMonMessageBox.Show(BuildRecipientSummary(
                        recipientsArray.Skip(0).Take(recipientsSent).ToArray(),
                        recipientsArray.Skip(recipientsSent).ToArray()),
                        Resources.OperationFailed);
                }
                return false;
            }
            catch (Exception e)
            {
                // Any other exception, including an OperationCanceledException not caused by the
                // button, is mapped to a short text, and the full exception is logged.
                ShowErrorMessageBox(
                    BuildFailureMessage(
                        dialogDescriptionPrefix, currentRecipient,
                        GenerateExceptionMessage(e), recipientsArray.Take(recipientsSent).ToArray(),
                        recipientsArray.Skip(recipientsSent).ToArray()),
                    e);
                return false;
            }
        }

        /// <summary>
        /// Builds "prefix recipient reason"; for prefix P, recipient R, reason M and one recipient
        /// the result is just "P R M", while with sent ["1"] and not sent ["2","3"] a colon, a
        /// newline and the recipient lines are appended.
        /// </summary>
        internal static string BuildFailureMessage(
            string descriptionPrefix, string recipient, string exceptionMessage,
            string[] itemsSent, string[] itemsNotSent)
        {
            string text =
                descriptionPrefix + ' ' + recipient + ' ' + exceptionMessage;

            if (itemsSent.Length + itemsNotSent.Length > 1)
            {
                text += ':' + Environment.NewLine + FormatRecipientLines(itemsSent, itemsNotSent);
            }

            return text;
        }

        internal static string BuildRecipientSummary(string[] recipients, string[] notRecipients)
        {
            string text = Resources.BoxText;
            text += FormatRecipientLines(recipients, notRecipients);

            return text;
        }

        /// <summary>
        /// Omits an empty group, so two empty arrays yield an empty string and one non-empty array
        /// yields a single line.
        /// </summary>
        private static string FormatRecipientLines(string[] recipients, string[] notRecipients)
        {
            List<string> lines = new List<string>();
            if (recipients.Length > 0)
            {
                lines.Add(Resources.MessageRecipientsToAcknowledge + string.Join(", ", recipients));
            }
            if (notRecipients.Length > 0)
            {
                lines.Add(Resources.MessageRecipientsNot + string.Join(", ", notRecipients));
            }
            return string.Join(Environment.NewLine, lines);
        }

        private static string GenerateExceptionMessage(Exception ex)
        {
            // Checked in order: cancellation (including TaskCanceledException, which derives from
            // it) and timeouts map to the acknowledge-timeout text, then IO and illegal-state
            // errors get fixed texts, and anything else shows its own message.
            return
                ex is OperationCanceledException || ex is TimeoutException ?
                    Resources.RecipientAcknowledgeTimeout :
                    ex is BosMon.Exceptions.BosMonIOException ?
                        Resources.ErrorSendingMessage :
                        ex is BosMon.Exceptions.BosMonIllegalStateException ?
                            Resources.UnexpectedResponse :
                            ex.Message;
        }

        private static void ShowErrorMessageBox(string message, Exception exception)
        {
            // The full exception goes to the log, while the box shows only the shorter composed
            // message.
            BosMonLog.WriteException(
                LogSeverity.Error, Resources.PluginName, Resources.SdsHandlerException, exception);
            BosMonErrorBox.Show(message, Resources.OperationFailed);
        }
    }
}
