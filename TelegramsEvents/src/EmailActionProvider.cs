/*
 * Sends alarm emails asynchronously. ExecuteAction turns each triggered alarm into a
 * TelegramContext in a concurrent queue and hooks OnStart onto the event processor's Tick event.
 * OnStart then drains the queue and mails each configured account through the controller's worker
 * session. The queued counter tracks how many items are waiting, so the Tick handler unhooks
 * itself only when nothing is left. Adding and removing the handler are serialized on syncRoot,
 * while enqueueing and counting use lock-free types.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BosMon;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Utils;
using BosMon.Data.Variables;
using BosMon.Prefs;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;
using TelegramsEvents;
using BosMon.UserManagement;

internal sealed class EmailActionProvider : ActionProvider, IActionProvider
{
    public EmailActionProvider()
    {
        Instance = this;
    }

    private ConcurrentQueue<TelegramContext> queue = new ConcurrentQueue<TelegramContext>();
	/// <summary>
	/// Number of contexts enqueued but not yet taken out. It rises after each Enqueue and falls as
	/// each item is dequeued, so UnregisterHandler can tell whether work arrived after the last
	/// drain.
	/// </summary>
	private int queued;
    private readonly object syncRoot = new object();
    private bool handlerRegistered;
	/// <summary>
	/// Read once when the provider is constructed, so ExecuteAction never sees a later change to
	/// the registration data.
	/// </summary>
	private readonly bool isLicensed = BosMon.Instance.Host.GetRegistrationData().HasUserLicense;

    /// <summary>
    /// Set by the constructor, so GetInstance returns the most recently constructed provider, or
    /// null before any exists.
    /// </summary>
    private static EmailActionProvider Instance;

    public static EmailActionProvider GetInstance()
    {
        return Instance;
    }

    /// <summary>
    /// The flag makes repeated calls from ExecuteAction attach OnStart only once, so one Tick
    /// drains the queue once rather than once per alarm.
    /// </summary>
    private void RegisterHandler()
    {
        lock (syncRoot)
        {
            if (!handlerRegistered)
            {
                TelegramsPluginController.GetCurrent().GetEventProcessor().Tick += OnStart;
                handlerRegistered = true;
            }
        }
    }

    private void UnregisterHandler()
    {
        lock (syncRoot)
        {
            if (handlerRegistered)
            {
                // If ExecuteAction counted a new item after the last drain, the handler stays
                // attached and the next Tick processes it.
                if (queued == 0)
                {
                    TelegramsPluginController.GetCurrent().GetEventProcessor().Tick -= OnStart;
                    handlerRegistered = false;
                }
            }
        }
	}

    private void OnStart(Object sender, EventArgs e)
    {
        try
        {
            TelegramsPluginController controller = TelegramsPluginController.GetCurrent();
			TelegramContext context;

            // Without a worker session nothing can be sent. Every waiting context is dropped, the
            // counter is kept in step, and one error message is shown.
            if (controller.GetWorkerSession() == null)
            {
                EventsPlugin.PluginHost.AddMessage(MessageType.Error, StringResolver.GetString(-1844663133));
				while (queue.TryDequeue(out context))
				{
					Interlocked.Decrement(ref queued);
				}
			}
			else
			{
				while (queue.TryDequeue(out context))
				{
					// The counter drops as soon as the item is taken, whether or not the sends
					// below succeed.
					Interlocked.Decrement(ref queued);
					AlarmSource source = context.GetAlarmSource();
					PluginConfiguration[] configurations = source.GetSections();
					if (configurations != null)
					{
						for (int i = 0; i < configurations.Length; i++)
						{
                            IDeviceAccountSettings ca = configurations[i].GetAccount() as IDeviceAccountSettings;
                            // The alarm's priority is used as an index into each account's address
                            // list. With three addresses and priority 1, the second address is
                            // mailed; with priority 3, that account is skipped. Each matching
                            // configuration section sends its own mail.
                            if (ca != null && ca.Addresses.Count > source.GetPriority())
                            {
                                string address = ca.Addresses[source.GetPriority()];
                                EventsPlugin.PluginHost.AddMessage(MessageType.Status, StringResolver.GetString(-1844663501) + ca.Description);
                                try
                                {
                                    controller.GetWorkerSession().SendMail(
                                        controller.GetAlarmSettingsStore().GetAlarmSettings().GetListenAddress(),
                                        address,
                                        context.GetVariables().ReplaceVariables(context.GetAlarmSource().GetTitle()),
                                        context.GetVariables().ReplaceVariables(context.GetAlarmSource().GetDescription()));
                                    EventsPlugin.PluginHost.AddMessage(MessageType.Status, StringResolver.GetString(-1844663342) + address + StringResolver.GetString(-1844663305));
                                }
                                catch (Exception exc)
                                {
                                    // Only one level of wrapping is removed before the message and
                                    // stack trace are logged and shown, and the loop continues
                                    // with the next account.
                                    if (exc.InnerException != null)
                                    {
                                        exc = exc.InnerException;
                                    }
                                    BosMonLog.WriteLine(LogSeverity.Error, StringResolver.GetString(-1844662431), StringResolver.GetString(-1844663321), StringResolver.GetString(-1844663400) + exc.Message + StringResolver.GetString(-1844663362) + exc.StackTrace);
                                    EventsPlugin.PluginHost.AddMessage(MessageType.Error, StringResolver.GetString(-1844663371) + address + StringResolver.GetString(-1844663731) + exc.Message);
                                }
                            }
                        }
					}
				}
			}
			// Reached only if draining finished without an exception escaping. Otherwise the outer
			// catch logs the error and the handler stays attached for the next Tick.
			UnregisterHandler();
		}
        catch (Exception exc)
        {
            BosMonLog.WriteLine(LogSeverity.Error, StringResolver.GetString(-1844662431), StringResolver.GetString(-1844663321), StringResolver.GetString(-1844663683) + exc.Message + StringResolver.GetString(-1844663362) + exc.StackTrace);
        }
	}


    public int ActionId
    {
        get { return 9; }
    }

    public string Name
    {
        get { return StringResolver.GetString(-1844663700); }
    }

    public string Description
    {
        get { return StringResolver.GetString(-1844663777); }
    }

    public string Category
    {
        get { return StringResolver.GetString(-1844663800); }
    }

    public System.Drawing.Image Image
    {
		get { return ActionIcons.GetMailImage(); }
    }

    public DialogResult ShowActionDialog(AlarmSource a)
    {
        DeviceAccountForm form = new DeviceAccountForm(this, a);
        return form.ShowDialog();
    }

    /// <summary>
    /// Only AlarmSource settings can be edited; any other IActionSettings, or null, raises
    /// BosMonArgumentException.
    /// </summary>
    public DialogResult EditAction(IActionSettings a)
    {
        AlarmSource ea = a as AlarmSource;

        if (ea == null)
			throw new BosMonArgumentException();
		
		return ShowActionDialog(ea);
    }

    public IActionSettings CreateAction(IAlarmSettings a)
    {
        return new AlarmSource(this, a);
    }

    public IActionSettings ReadAction(IAlarmSettings a, IBosMonConfigurationStorage s)
    {
        return new AlarmSource(this, a, s);
    }

    /// <summary>
    /// Only queues work. The telegram and variables are captured from the event arguments now, and
    /// the mail is sent later in OnStart when Tick fires. Nothing is queued if the action is
    /// disabled or the license flag was false at construction.
    /// </summary>
    public void ExecuteAction(IActionSettings a, AlarmEvent e, string key, AlarmEventArgs args)
    {
        if (!isLicensed) return;

        if (!a.Enabled)
            return;

        ITelegram t = args.GetAdditionalData<ITelegram>();
        IVariablesCollection vc = args.GetAdditionalData<IVariablesCollection>();
		AlarmSource ea = (AlarmSource)a;
		TelegramContext context = new TelegramContext(vc, key, ea, t);

        queue.Enqueue(context);
		Interlocked.Increment(ref queued);
        // Called after the increment, so a handler that UnregisterHandler removed in between is
        // attached again for this item.
        RegisterHandler();
    }
}
