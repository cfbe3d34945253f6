/*
 * Sends e-mail as an alarm action without making the caller wait for the send. ExecuteAction only
 * puts the alarm's variables and settings into a queue item, counts it and makes sure a handler is
 * attached to the alarm event processor's Tick event. On each tick the handler drains the whole
 * queue and sends one message per receiver address through the shared mail client. It detaches
 * itself once the counter shows the queue is empty, so ticks do no mail work while nothing is
 * pending. If no mail client is configured, queued items are dropped with one error message per
 * tick.
 */
using BosMon;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Utils;
using BosMon.UserManagement;
using BosMon.Trace;
using TelegramsEvents.Gui;
using TelegramsEvents.Prefs;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Smtp;
using MailKit.Security;
using MailKit.Search;
using System;
using System.Threading;
using System.Windows.Forms;
using TelegramsEvents.Properties;

namespace TelegramsEvents
{
    namespace Actions
    {
        internal class EMailActionProvider : ActionProvider, IActionProvider
        {
            /// <summary>
            /// Set by the constructor, so GetInstance returns the most recently constructed
            /// provider, or null before any exists.
            /// </summary>
            private static EMailActionProvider m_thisActionProvider = null;
            public static EMailActionProvider GetInstance()
            {
                return m_thisActionProvider;
            }

            private LockFreeQueue<EMailActionQueueItem> m_queue = new LockFreeQueue<EMailActionQueueItem>();
            /// <summary>
            /// Counts items enqueued but not yet dequeued; it is updated with Interlocked because
            /// ExecuteAction and the tick handler change it independently.
            /// </summary>
            private int m_queueCount = 0;
            /// <summary>
            /// Guards the registered flag, so subscribing and unsubscribing don't interleave and
            /// the handler is attached at most once.
            /// </summary>
            private readonly object m_tickListenerLock = new object();
            private bool m_tickListenerRegistered = false;
            /// <summary>
            /// Read once when the provider is constructed; a later license change is not seen by
            /// ExecuteAction.
            /// </summary>
            private readonly bool m_hasUserLicense = Instance.Host.GetRegistrationData().HasUserLicense;

            public EMailActionProvider()
            {
                m_thisActionProvider = this;
            }

            private void AddTickListenerIfNotRegistered()
            {
                lock (m_tickListenerLock)
                {
                    if (!m_tickListenerRegistered)
                    {
                        TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick += OnTick250ms;
                        m_tickListenerRegistered = true;
                    }
                }
            }
            private void RemoveTickListenerIfEmpty()
            {
                lock (m_tickListenerLock)
                {
                    // Unsubscribes only when nothing is pending; an item counted after the drain
                    // keeps the handler attached.
                    if (m_tickListenerRegistered && (m_queueCount == 0))
                    {
                        TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick -= OnTick250ms;
                        m_tickListenerRegistered = false;
                    }
                }
            }

            private void OnTick250ms(object sender, EventArgs e)
            {
                try
                {
                    var tgh = TelegramsEventsHelper.GetInstance();
                    if (tgh.EMailClient == null)
                    {
                        EventsPlugin.PluginHost.AddMessage(MessageType.ERROR, "Konnte E-Mail Nachricht(en) nicht senden: Mailserverkonfiguration nicht oder nicht vollständig vorhanden.");

                        // Clean up repository
                        EMailActionQueueItem tmp;
                        // No message can be sent without a client, so pending items are dequeued
                        // and dropped. The counter is kept in step so the listener can still
                        // detach.
                        while (m_queue.Dequeue(out tmp))
                            Interlocked.Decrement(ref m_queueCount);
                    }
                    else
                    {
                        EMailActionQueueItem tmp;
                        while (m_queue.Dequeue(out tmp))
                        {
                            // Decremented for each dequeued item before sending, so the count
                            // falls even when the send fails.
                            Interlocked.Decrement(ref m_queueCount);

                            var settings = tmp.EMailSettings;

                            var rcptList = settings.Receivers;
                            if (rcptList != null)
                            {
                                foreach (var rcpt in rcptList)
                                {
                                    string dest = null;
                                    var account = rcpt.GetAccount() as IDeviceAccountSettings;

                                    // Receivers without a device account, or with an address list
                                    // shorter than AddressListId + 1, are skipped without a
                                    // message; AddressListId 2, for example, needs at least three
                                    // addresses.
                                    if ((account != null) && (account.Addresses.Count > settings.AddressListId))
                                    {
                                        dest = account.Addresses[settings.AddressListId];

                                        EventsPlugin.PluginHost.AddMessage(MessageType.INFO, "Sende E-Mail Nachricht an " + account.Description);
                                        try
                                        {
                                            // Subject and body get this alarm's variables
                                            // substituted; the sender is the configured from
                                            // address.
                                            tgh.EMailClient.Send(tgh.Configuration.EMailConfiguration.MailServerFrom, dest, tmp.EventVariables.ReplaceVariables(tmp.EMailSettings.Subject), tmp.EventVariables.ReplaceVariables(tmp.EMailSettings.Message));
                                            EventsPlugin.PluginHost.AddMessage(MessageType.INFO, "E-Mail Nachricht an " + dest + " versandt");
                                        }
                                        catch (Exception ex)
                                        {
                                            // Unwraps one level so the log and the message show
                                            // the underlying cause; a failure for one address does
                                            // not stop the others.
                                            if (ex.InnerException != null)
                                                ex = ex.InnerException;
                                            BosMonLog.WriteLine(LogSeverity.Error, "TelegramsEvents", "SendMail", "Error sending mail " + ex.Message + ": " + ex.StackTrace);

                                            EventsPlugin.PluginHost.AddMessage(MessageType.ERROR, "Konnte E-Mail Nachricht nicht an " + dest + " senden: " + ex.Message);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Runs after the drain in both branches, so the handler detaches as soon as
                    // the queue is empty.
                    RemoveTickListenerIfEmpty();
                }
                catch (Exception ex)
                {
                    // Keeps an exception from escaping the tick handler. The listener then stays
                    // attached, so items still queued are tried on a later tick.
                    BosMonLog.WriteLine(LogSeverity.Error, "TelegramsEvents", "SendMail", "Exception " + ex.Message + ": " + ex.StackTrace);
                }
            }


            /// <summary>
            /// Constant numeric id of this action type.
            /// </summary>
            public int ActionId
            {
                get
                {
                    return 9;
                }
            }
            public string Name
            {
                get
                {
                    return "E-Mail";
                }
            }
            public string Description
            {
                get
                {
                    return "E-Mail versenden";
                }
            }
            public string Category
            {
                get
                {
                    return "Netzwerk";
                }
            }
            public System.Drawing.Image Image
            {
                get
                {
                    return Resources.Mail_24x24;
                }
            }

            public DialogResult EditAction(EMailSettings settings)
            {
                var dlg = new EditEmailActionDlg(this, settings);
                return dlg.ShowDialog();
            }
            /// <summary>
            /// Only EMailSettings are accepted; anything else throws.
            /// </summary>
            public DialogResult EditAction(IActionSettings item)
            {
                var emailItem = item as EMailSettings;
                if (emailItem == null)
                    throw new BosMonArgumentException();

                return EditAction(emailItem);
            }

            public IActionSettings CreateAction(IAlarmSettings alarmSettings)
            {
                return new EMailSettings(this, alarmSettings);
            }
            public IActionSettings ReadAction(IAlarmSettings alarmSettings, BosMon.Prefs.IBosMonConfigurationStorage storage)
            {
                return new EMailSettings(this, alarmSettings, storage);
            }

            public void ExecuteAction(IActionSettings actionSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args)
            {
                // Action not added when no license available.
                if (!m_hasUserLicense)
                    return;

                // Disabled actions queue nothing.
                if (!actionSettings.Enabled)
                    return;

                var tel = args.GetAdditionalData<BosMon.Data.Telegrams.ITelegram>();
                // The variables are captured now, so the substitution at send time uses this
                // alarm's values even when the mail goes out on a later tick.
                var variables = args.GetAdditionalData<BosMon.Data.Variables.IVariablesCollection>();

                var es = (EMailSettings)actionSettings;

                EMailActionQueueItem queueItem = new EMailActionQueueItem(variables, description, es, tel);
                // Enqueued before the counter rises and before the listener is attached, so the
                // item is already in the queue when the tick handler runs.
                m_queue.Enqueue(queueItem);
                Interlocked.Increment(ref m_queueCount);

                AddTickListenerIfNotRegistered();
            }
        }
    }
}
