using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using AddTelegramDescriptions;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Gui;
using BosMon.Log;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ImageResources
{
	private static ResourceManager cachedResourceManager;

	private static CultureInfo resourceCulture;

	internal static ResourceManager GetResourceManager()
	{
		if (cachedResourceManager == null)
		{
			ResourceManager resourceManager = new BlankImageResources(StringTable.GetString(-275997194), typeof(ImageResources).Assembly);
			cachedResourceManager = resourceManager;
		}
		return cachedResourceManager;
	}

	internal static CultureInfo GetCulture()
	{
		return resourceCulture;
	}

	internal static void SetCulture(CultureInfo culture)
	{
		resourceCulture = culture;
	}

	internal static Bitmap GetBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringTable.GetString(-275997203), resourceCulture);
	}
}

internal sealed class TelegramPopupManager : IDisposable
{
	internal delegate void NotifyPopupDelegate(Color p0, Color p1, Image p2, string p3, Point p4, string p5);

	internal delegate void MoveDelegate(Point p0);

	internal delegate void ShowTextDelegate(string p0, string p1);

	private TelegramPopupController controller;

	private Thread workerThread;

	private bool running;

	private bool stateFlag;

	private bool active;

	private bool disposed;

	private ITelegramEventProcessor eventProcessor;

	private ConcurrentQueue<ITelegram> telegramQueue = new ConcurrentQueue<ITelegram>();

	private AutoResetEvent queueSignal = new AutoResetEvent(false);

	private List<TelegramPopup.Gui.NotifyFrm2> openPopups = new List<TelegramPopup.Gui.NotifyFrm2>();

	private NotificationPopup[] notificationPopups = new NotificationPopup[2];

	public TelegramPopupManager(TelegramPopupController controller)
	{
		eventProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>(StringTable.GetString(-275997126));
		notificationPopups[0] = new NotificationPopup();
		notificationPopups[1] = new NotificationPopup();
		notificationPopups[0].Hide();
		notificationPopups[1].Hide();
		if (controller.GetPlugin().PluginHost.GetMainFrm().WindowState == FormWindowState.Minimized)
		{
			Start();
		}
		this.controller = controller;
	}

	public bool IsActive()
	{
		return active;
	}

	private void OnTelegramPosted(object sender, TelegramEventArgs e)
	{
		if ((e.Telegram.Flags & 0x10000000u) != 268435456 && (e.Telegram.Flags & 0x20000000u) == 536870912)
		{
			Enqueue(e.Telegram);
		}
	}

	public void Enqueue(ITelegram telegram)
	{
		ConcurrentQueue<ITelegram> obj = telegramQueue;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(obj, ref lockTaken);
			telegramQueue.Enqueue(telegram);
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
		queueSignal.Set();
	}

	public void Start()
	{
		if (!active)
		{
			eventProcessor.TelegramPostEvent += OnTelegramPosted;
			while (telegramQueue.TryDequeue(out var _))
			{
			}
			running = true;
			workerThread = new Thread(Run);
			workerThread.IsBackground = true;
			workerThread.Start();
			active = true;
		}
	}

	public void Stop()
	{
		if (active)
		{
			eventProcessor.TelegramPostEvent -= OnTelegramPosted;
			running = false;
			active = false;
			queueSignal.Set();
		}
	}

	private string GetDescriptionText(ITelegram telegram)
	{
		IDescription description = telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as IDescription;
		return (description == null) ? telegram.GetFormattedValue() : ((!string.IsNullOrEmpty(description.ShortDescription)) ? description.ShortDescription : ((!string.IsNullOrEmpty(description.LongDescription)) ? description.LongDescription : telegram.GetFormattedValue()));
	}

	private void ShowTelegram(TelegramPopup.Gui.NotifyFrm2 popup, Point location, ITelegram telegram)
	{
		string timestampString = new DateTime(telegram.Timestamp).ToString(StringTable.GetString(-275998526));
		FmsTelegram fmsTelegram = telegram as FmsTelegram;
		string text;
		if (fmsTelegram != null)
		{
			text = GetDescriptionText(telegram);
			if (telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] is VehicleWithStatusDescription vehicleWithStatusDescription && vehicleWithStatusDescription.StatusDescription != null)
			{
				StatusDescription statusDescription = vehicleWithStatusDescription.StatusDescription;
				if (!string.IsNullOrEmpty(statusDescription.ShortDescription))
				{
					text = text + StringTable.GetString(-275997533) + statusDescription.ShortDescription;
				}
				else if (!string.IsNullOrEmpty(statusDescription.LongDescription))
				{
					text = text + StringTable.GetString(-275997533) + statusDescription.LongDescription;
				}
				else
				{
					text = text + StringTable.GetString(-275997089) + fmsTelegram.Status.ToString();
				}
			}
			else
			{
				text += StringTable.GetString(-275997089) + fmsTelegram.Status.ToString();
			}
		}
		else if (telegram is PocsagTelegram pocsagTelegram)
		{
			text = GetDescriptionText(telegram);
			text = text + StringTable.GetString(-275997889) + pocsagTelegram.Message;
		}
		else
		{
			text = GetDescriptionText(telegram);
		}
		popup.Location = location;
		controller.GetPlugin().PluginHost.BeginInvoke(new ShowTextDelegate(popup.Show), new object[2]
		{
			timestampString,
			text
		});
	}

	private void Run()
	{
		ITelegram telegram = null;
		try
		{
			while (running)
			{
				if (telegram == null && !telegramQueue.TryDequeue(out telegram))
				{
					queueSignal.WaitOne();
					continue;
				}
				TelegramPopup.Gui.NotifyFrm2 popup = new TelegramPopup.Gui.NotifyFrm2();
				int bottomMostTop = -1;
				int topMostTop = -1;
				Size size = popup.Size;
				lock (openPopups)
				{
					foreach (TelegramPopup.Gui.NotifyFrm2 item in openPopups)
					{
						size = item.Size;
						if (bottomMostTop < item.Location.Y || bottomMostTop < 0)
						{
							bottomMostTop = item.Location.Y;
						}
						if (topMostTop > item.Location.Y || topMostTop < 0)
						{
							topMostTop = item.Location.Y;
						}
					}
					Point point;
					if (bottomMostTop > 0 || topMostTop > 0)
					{
						if (topMostTop - size.Height - 10 > 0)
						{
							point = new Point(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - size.Width, topMostTop - size.Height - 10);
						}
						else
						{
							Thread.Sleep(100);
							continue;
						}
					}
					else
					{
						point = new Point(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - size.Width, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 10 - size.Height);
					}
					popup.NotifyBackColor = controller.GetConfiguration().GetBackColor();
					popup.NotifyForeColor = controller.GetConfiguration().GetForeColor();
					popup.NotifyFont = controller.GetConfiguration().GetMessageFont();
					popup.FormClosing += (sender, e) =>
					{
						lock (openPopups)
						{
							openPopups.Remove((TelegramPopup.Gui.NotifyFrm2)sender);
						}
					};
					popup.Opacity = 0.0;
					openPopups.Add(popup);
					ShowTelegram(popup, point, telegram);
				}
				telegram = null;
			}
		}
		catch (Exception ex)
		{
			BosMonLog.WriteLine(LogSeverity.Error, StringTable.GetString(-275997835), StringTable.GetString(-275997106), StringTable.GetString(-275997117) + ex.Message + StringTable.GetString(-275997889) + ex.StackTrace);
		}
	}

	private void OnPopupClosing(object sender, FormClosingEventArgs e)
	{
		lock (openPopups)
		{
			openPopups.Remove((TelegramPopup.Gui.NotifyFrm2)sender);
		}
	}

	public void Dispose()
	{
		if (!disposed)
		{
			disposed = true;
			Stop();
			GC.SuppressFinalize(this);
		}
	}
}

internal sealed class PopupTelegramHandler : SynchronizedList<TelegramNotification>
{
	private delegate void HandleDelegate(TelegramNotification notification);

	private delegate void ActionDelegate();

	private TelegramPopupActionProvider actionProvider;

	private MessageTickerForm tickerForm;

	public PopupTelegramHandler(TelegramPopupActionProvider actionProvider)
	{
		this.actionProvider = actionProvider;
	}

	public override void Add(TelegramNotification notification)
	{
		if (actionProvider.GetTelegramsPlugin().PluginHost.InvokeRequired)
		{
			actionProvider.GetTelegramsPlugin().PluginHost.BeginInvoke(new HandleDelegate(Add), new object[1] { notification });
			return;
		}
		try
		{
			if (tickerForm == null || !tickerForm.Visible || tickerForm.IsDisposed)
			{
				MessageTickerForm form = new MessageTickerForm(actionProvider);
				tickerForm = form;
				tickerForm.Show();
			}
			tickerForm.EnqueueMessage(notification.BuildDisplayText(), actionProvider.GetActionSettings().GetDisplaySeconds() * 1000);
		}
		catch (Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}
	}
}
