/*
 * Connects a line-based TETRA terminal link to the host's telegram pipeline and its
 * monitored-source list. The constructor gives one CommandDispatcher to a MessageDispatcher, a
 * TetraDevice, an SdsService, a TalkingTracker and a CellsInformationMonitor, and it hooks their
 * events. SDS output then goes to the telegram event processor, and talk events go to the
 * session's event handler. SourceStart applies the settings, creates the monitored source and the
 * status label, and then opens the connection. The ConnectionBase callbacks (OnConnecting,
 * OnConnected, OnReconnecting, OnStopped, OnFaulted) attach or detach the dispatcher handlers,
 * start or stop the services, and update the status label and source state. Recovery actions
 * raised by command and message events go through RunOnce, which starts at most one action per
 * five-second window on the thread pool.
 */
using System;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AddTelegramDescriptions;
using BosMon;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;
using BosMon.Plugins;
using BosMon.Utils;
using PelneNor.RangeAlarm;
using TetraInput;
using TetraInput.Communication;
using TetraInput.Models;

/// <summary>
/// TETRA端口。
/// </summary>
internal sealed class TetraSource : ConnectionBase, ITetraPort, ITelegramSource, ISourceObservableItem, IObservableItem, IDisposable, ITetraSource
{
    /// <summary>
    /// TETRA端口设定。
    /// </summary>
    private readonly BosMonSettings settings;

    /// <summary>
    /// TETRA输入模块。
    /// </summary>
    private readonly TetraInputSession session;

    /// <summary>
    /// 监视源。
    /// </summary>
    private MonitoredSource monitoredSource;

    /// <summary>
    /// 范围警报处理器。
    /// </summary>
    private IRangeAlarmHandler rangeAlarmHandler;

    /// <summary>
    /// 电话消息事件处理器。
    /// </summary>
    private readonly ITelegramEventProcessor eventProcessor;

    /// <summary>
    /// 是否运行。
    /// </summary>
    private bool isRunning;

    /// <summary>
    /// 设备。
    /// </summary>
    private readonly TetraDevice device;

    /// <summary>
    /// 通话跟踪器。
    /// </summary>
    private readonly TalkingTracker talkingTracker;

    /// <summary>
    /// SDS设备。
    /// </summary>
    private readonly SdsService sdsService;

    /// <summary>
    /// 传输。
    /// </summary>
    private readonly MessageDispatcher messageDispatcher;

    /// <summary>
    /// 端口连接。
    /// </summary>
    private readonly CommandDispatcher commandDispatcher;

    /// <summary>
    /// 小区信息模块。
    /// </summary>
    private CellsInformationMonitor cellsInformation;

    /// <summary>
    /// 通话事件订阅。
    /// </summary>
    private TalkingSubscriptions talkingSubscriptions;

    /// <summary>
    /// 状态图标。
    /// </summary>
    private ToolStripStatusLabel statusLabel;

    /// <summary>
    /// 上一次动作的UTC时间刻度。
    /// </summary>
    private long lastActionTicks;

    /// <summary>
    /// 是否处于活动状态。
    /// </summary>
    private bool isBusy;

    /// <summary>
    /// 状态文本。
    /// </summary>
    private string statusText;

    /// <summary>
    /// 修改事件。
    /// </summary>
    private ItemModifiedEventHandler<IObservableItem> observableItemModified;

    /// <summary>
    /// 动作最小时间间隔。
    /// </summary>
    private static readonly long minActionIntervalTicks = TimeSpan.FromSeconds(5).Ticks;

    /// <summary>
    /// 初始化 <see cref="TetraSource"/> 的新实例。
    /// TETRA端口。
    /// </summary>
    /// <param name="tetraInput">TETRA输入模块。</param>
    /// <param name="portSettings">TETRA端口设定。</param>
    /// <exception cref="BosMonArgumentNullException">参数为 null。</exception>
    public TetraSource(TetraInputSession tetraInput, BosMonSettings portSettings)
    {
        // Both arguments are checked before any field is set or any component is built, so a
        // rejected call never reaches RegisterSource at the end of the constructor.
        if (tetraInput == null)
        {
            throw new BosMonArgumentNullException(nameof(tetraInput));
        }
        else if (portSettings == null)
        {
            throw new BosMonArgumentNullException(nameof(portSettings));
        }

        session = tetraInput;
        settings = portSettings;

        // 电话消息事件处理器。
        eventProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>(StringTable.GetString2(444654859));

        // 建立端口连接。
        commandDispatcher = new CommandDispatcher();
        // Every component gets the same trace object right after it is created, so the
        // dispatchers, device, SDS service and talk tracker all log to one place.
        commandDispatcher.SetSink(GetTrace());

        // 传输。
        messageDispatcher = new MessageDispatcher(commandDispatcher);
        // The message dispatcher is built on the command dispatcher, and the device, SDS service,
        // talk tracker and cell monitor below all receive this same pair of dispatchers.
        messageDispatcher.SetListener(GetTrace());

        // 设备。
        device = new TetraDevice(this, messageDispatcher, commandDispatcher);
        device.SetWatchdog(this.GetTrace());

        // SDS设备。
        sdsService = new SdsService(this, messageDispatcher, commandDispatcher);
        sdsService.SetListener(this.GetTrace());
        // SDS messages reported here are forwarded with TelegramFlags.None, while telegrams from
        // OnSdsTelegramProduced carry TelegramFlags.Sds. Exceptions from the processor are logged
        // and swallowed, so they do not propagate back into the SDS service.
        sdsService.AddMessageReceived((deviceId, e) =>
        {
            try
            {
                // 收到SDS数据。
                this.GetEventProcessor().NewEvent(this, new TelegramEventArgs(e, TelegramEventArgs.TelegramFlags.None));
            }
            catch (Exception exp)
            {
                BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444656455), exp);
            }
        });
        sdsService.AddTelegramProduced(this.OnSdsTelegramProduced);

        // 通话跟踪器。
        talkingTracker = new TalkingTracker(this, commandDispatcher);
        // The device's Started handler registered below is the only place that calls UpdateStatus
        // with connected set to true and sets the source to Listening. OnConnected alone still
        // leaves the label showing the disconnected image.
        talkingTracker.SetMonitor(this.GetTrace());

        // 小区信息。
        cellsInformation = new CellsInformationMonitor(this, messageDispatcher, commandDispatcher);

        // 通话中。
        talkingTracker.AddTalkUpdated((sender, e) => this.OnTalkUpdated(sender, e));

        // 开始通话。
        talkingTracker.AddTalkStarted((sender, e) => this.OnTalkStarted(sender, e));

        // 停止通话。
        talkingTracker.AddTalkEnded((sender, e) => this.OnTalkEnded(sender, e));

        // 连接。
        device.AddStarted((sender, e) =>
        {
            // 更新SDS状态。
            this.UpdateStatus(true, StringTable.GetString2(444656469) + this.GetSettings().GetServerAddress() + StringTable.GetString2(444656289));

            // 即显示状态消息，也写日志。
            BosMon.Instance.Host.ProtocolMessage(StringTable.GetString2(444656409) + this.GetSettings().GetServerAddress() + StringTable.GetString2(444656314));

            // 更新监视源。
            this.SetSourceState(SourceState.Listening);
        });

        // 注册数据源。
        this.RegisterSource();
    }

    /// <summary>
    /// 获取TETRA端口设定。
    /// </summary>
    public BosMonSettings GetSettings() => settings;

    /// <summary>
    /// 获取TETRA输入模块。
    /// </summary>
    public TetraInputSession GetSession() => session;

    /// <summary>
    /// 获取监控源。
    /// </summary>
    public MonitoredSource GetMonitoredSource() => monitoredSource;

    /// <summary>
    /// 设置监控源。
    /// </summary>
    private void SetMonitoredSource(MonitoredSource source) => monitoredSource = source;

    /// <summary>
    /// SDS数据接收方法。
    /// </summary>
    /// <param name="sender">发送方。</param>
    /// <param name="e">SDS数据。</param>
    private void OnSdsTelegramProduced(object sender, SdsTelegram e)
    {
        // This is the same pattern as the SDS message handler in the constructor, but flagged as
        // Sds. A failure is logged with its own message text and does not propagate to the SDS
        // service.
        try
        {
            // SDS数据。
            GetEventProcessor().NewEvent(this, new TelegramEventArgs(e, TelegramEventArgs.TelegramFlags.Sds));
        }
        catch (Exception exp)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444647191), exp);
        }
    }

    /// <summary>
    /// 设备。
    /// </summary>
    public ITetraDevice Device => device;

    /// <summary>
    /// SDS处理器。
    /// </summary>
    public ITetraSdsHandler Sds => sdsService;

    /// <summary>
    /// 获取通话跟踪器。
    /// </summary>
    public TalkingTracker GetTalkingMonitor() => talkingTracker;

    /// <summary>
    /// 获取设备。
    /// </summary>
    /// <returns>设备。</returns>
    public TetraDevice GetDevice() => device;

    /// <summary>
    /// 小区信息。
    /// </summary>
    public ICellsInformationHandler CellsInformation => cellsInformation;

    /// <summary>
    /// 获取是否处于活动状态。
    /// </summary>
    internal bool IsBusy() => isBusy;

    /// <summary>
    /// 设置是否处于活动状态。
    /// </summary>
    private void SetBusy(bool input) => isBusy = input;

    /// <summary>
    /// 获取状态文本。
    /// </summary>
    internal string GetStatusText() => statusText;

    /// <summary>
    /// 设置状态文本。
    /// </summary>
    private void SetStatusText(string input) => statusText = input;

    /// <summary>
    /// 更新SDS状态图标。
    /// </summary>
    /// <param name="connected">是否已连接。</param>
    /// <param name="message">状态消息。</param>
    private void UpdateStatus(bool connected, string message)
    {
        // isBusy simply mirrors the connected flag. IsBusy is therefore true only after the
        // device's Started handler ran, and false after any later status update.
        SetBusy(connected);
        SetStatusText(message);

        // The image is chosen here on the calling thread. Only the assignment to the label is
        // deferred.
        Bitmap image = connected ? ImageResources.GetBitmapD() : ImageResources.GetBitmapF();

        // 由于更新状态图标不影响业务，就用BeginInvoke执行。
        BosMon.Instance.Host.BeginInvoke((System.Action)(() =>
        {
            // statusLabel is read when the queued delegate runs, not when it is queued. If no
            // label has been created yet, the visual update is dropped, while isBusy and
            // statusText have already been set above.
            ToolStripStatusLabel label = statusLabel;
            if (label == null)
            {
                return;
            }

            label.Image = image;
            label.ToolTipText = message;
        }));
    }

    /// <summary>
    /// 处理语音输入结束。
    /// </summary>
    private void OnTalkEnded(object sender, TalkingEventArgs e) => GetSession().GetEventHandler().RaiseTalkingEnd(this, e);

    /// <summary>
    /// 处理语音输入开始。
    /// </summary>
    private void OnTalkStarted(object sender, TalkingEventArgs e) => GetSession().GetEventHandler().RaiseTalkingBegin(this, e);

    /// <summary>
    /// 处理收到语音数据。
    /// </summary>
    private void OnTalkUpdated(object sender, TalkingEventArgs e)
    {
        // The contact check runs only for the New and All filters. With New, only an ISSI without
        // a description gets its OPTA recorded and announced. With All, a known ISSI whose stored
        // OPTA differs from the caller's is also announced and overwritten. For example, with
        // stored OPTA "A" and calling OPTA "B" under All, the message shows both values and Opta
        // then becomes "B".
        if (GetSettings().GetContactFilter() == BosMonSettings.ContactFilter.New ||
            GetSettings().GetContactFilter() == BosMonSettings.ContactFilter.All)
        {
            TetraIssiDescription tiDescription =
                AddTelegramDescriptionsPlugin.GetTetraIssiDescription(e.Data.CallingParty);

            if (tiDescription.IsEmpty())
            {
                // 不存在该呼号的描述。

                tiDescription.Opta = e.Data.CallingOpta;

                BosMon.Instance.Host.AddMessage(
                    MessageType.Standard,
                    StringTable.GetString2(444656268) + e.Data.CallingOpta + StringTable.GetString2(444650318));
            }
            else if (GetSettings().GetContactFilter() == BosMonSettings.ContactFilter.All && tiDescription.Opta != e.Data.CallingOpta)
            {
                // 呼号已存在，但OPTA不符。

                BosMon.Instance.Host.AddMessage(
                    MessageType.Standard,
                    StringTable.GetString2(444656355) + tiDescription.Opta + StringTable.GetString2(444656382) + e.Data.CallingOpta + StringTable.GetString2(444650318));

                // Opta is overwritten after the message is built, so the message still shows the
                // previous value.
                tiDescription.Opta = e.Data.CallingOpta;
            }
        }

        // The update is forwarded for every filter value, whether or not a description check ran
        // above.
        GetSession().GetEventHandler().RaiseTalkingUpdate(this, e);
    }

    /// <summary>
    /// Sends an SDS's text (its send command and user data) ended by Ctrl-Z instead of a line delimiter.
    /// </summary>
    private void SendSdsText(string text) => Send(text + "\u001a");

    /// <summary>
    /// 处理被丢弃的命令。
    /// </summary>
    private void OnCommandDropped(object sender, IDeviceSession e)
    {
        // A dropped command is logged, and then the text returned by GetVersion is written to the
        // connection again. Exceptions are only logged, so the dispatcher raising this event is
        // not interrupted.
        try
        {
            LogPublisher trace = this.GetTrace();
            if (trace != null)
            {
                trace.LogDropped(e);
            }

            string tpDescription = e.GetVersion();

            // SDS messages are terminated with Ctrl-Z through SendSdsText. Every other session is
            // sent as a normal line.
            if (e is SdsMessage)
            {
                SendSdsText(tpDescription);
            }
            else
            {
                SendLine(tpDescription);
            }
        }
        catch (Exception exp)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444656331), StringTable.GetString2(444656347), exp);
        }
    }

    /// <summary>
    /// 运行一次动作。
    /// </summary>
    /// <param name="reason">原因。</param>
    /// <param name="action">动作。</param>
    /// <returns>是否运行。</returns>
    private bool RunOnce(string reason, System.Action action)
    {
        // Throttle check: a zero lastActionTicks means no action has run yet, so the first call
        // always passes. For example, a call 3 s after the last action is refused (3 s < 5 s),
        // while one 6 s after it proceeds.
        long utcTicks = DateTime.UtcNow.Ticks;
        long old = Interlocked.Read(ref this.lastActionTicks);
        if (old != 0 && (utcTicks - old) < minActionIntervalTicks)
        {
            // 时间间隔不够。
            return false;
        }

        // The new time is stored only if no other thread changed the field since it was read. A
        // caller that loses this race returns false, so two concurrent callers cannot both start
        // an action in the same window.
        if (Interlocked.CompareExchange(ref this.lastActionTicks, utcTicks, old) != old)
        {
            return false;
        }

        // The reason is logged before the action is queued, so it appears even if the action later
        // fails.
        BosMonLog.WriteLine(LogSeverity.Information, StringTable.GetString2(444650262), StringTable.GetString2(444656398), reason);

        // The action runs on the thread pool. A true result means only that it was started, not
        // that it finished. Exceptions from the action are logged and never reach the caller.
        Task.Run(() =>
        {
            try
            {
                //执行动作
                action();
            }
            catch (Exception exp)
            {
                BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444656398), exp);
            }
        });

        return true;
    }

    /// <summary>
    /// 请求停止设备。
    /// </summary>
    internal bool RequestStop(string reason)
    {
        // The device is stopped, talk tracking is finished, and then the device is started again
        // with 5000, where Reset and AttachHandlers pass 0. After that the source is marked
        // NotListening and the reason is shown. Because this goes through RunOnce, it returns
        // false and does nothing when another action started less than five seconds ago.
        return this.RunOnce(reason, () =>
        {
            TetraDevice device = this.device;
            device?.Stop();
            this.talkingTracker?.FinishTracking();
            device?.Start(5000);

            this.SetSourceState(SourceState.NotListening);
            this.UpdateStatus(false, StringTable.GetString2(444656409) + this.GetSettings().GetServerAddress() + StringTable.GetString2(444649922) + reason);
        });
    }

    /// <summary>
    /// 处理过期的命令。
    /// </summary>
    private void OnCommandExpired(object sender, IDeviceSession e)
    {
        // A restart is requested only for a session that is connected but not active. Whatever the
        // outcome, a DefaultTelegram is passed to the range alarm handler if one is set.
        if (e.IsConnected() && !e.IsActive())
        {
            this.RequestStop(string.Format(StringTable.GetString2(444656166), e));
        }

        // 取消范围警报。
        this.rangeAlarmHandler?.AddTelegram(new DefaultTelegram());
    }

    /// <summary>
    /// 处理已执行的命令。
    /// </summary>
    private void OnCommandExecuted(object sender, IDeviceSession e)
    {
        // 取消范围警报。
        this.rangeAlarmHandler?.AddTelegram(new DefaultTelegram());
    }

    /// <summary>
    /// 处理消息超时。
    /// </summary>
    private void OnMessageTimedOut(object sender, IConnectionState e)
    {
        // Timeouts are acted on only when the state is also an IDeviceSession and reports being
        // connected. All other timeouts are ignored here.
        if (e is IDeviceSession tiArgs)
        {
            if (tiArgs.IsConnected())
            {
                this.RequestStop(string.Format(StringTable.GetString2(444656229), tiArgs));
            }
        }
    }

    /// <summary>
    /// 处理消息完成。
    /// </summary>
    private void OnMessageCompleted(object sender, IDeviceSession e)
    {
        // With auto-connect, Reconnect runs through RunOnce; otherwise RequestStop is used. Both
        // share the same five-second window, so a reconnect started here suppresses any
        // RequestStop within the next five seconds, and the reverse is also true.
        if (this.GetSettings().GetAutoConnect())
        {
            // 重新连接。
            this.RunOnce(string.Format(StringTable.GetString2(444656041), e), this.Reconnect);

            return;
        }

        this.RequestStop(string.Format(StringTable.GetString2(444656110), e));
    }

    /// <summary>
    /// 获取SDS端口的事件处理器。
    /// </summary>
    public ITelegramEventProcessor GetEventProcessor() => eventProcessor;

    /// <summary>
    /// 获取端口标识。
    /// </summary>
    public int Id => GetSettings().GetUid();

    /// <summary>
    /// 获取端口名称。
    /// </summary>
    public string SourceDescription => GetSettings().GetServerAddress() + StringTable.GetString2(444655923);

    /// <summary>
    /// 获取SDS输入提供方式。
    /// </summary>
    public ITelegramInputProvider Provider => GetSession().GetInputProvider();

    /// <summary>
    /// 获取是否启用该端口。
    /// </summary>
    public bool IsSourceEnabled => GetSettings().GetShowUi();

    /// <summary>
    /// 获取SDS端口状态。
    /// </summary>
    public SourceState SourceState
    {
        // The state comes from the monitored source. It reads as Error whenever none exists, for
        // example before the first SourceStart or after RestorePort released it.
        get
        {
            MonitoredSource source = this.GetMonitoredSource();
            if (source != null)
            {
                return source.SourceState;
            }

            return SourceState.Error;
        }
    }

    #region AbstractTelegramSource 成员
    #region 数据源注册

    /// <summary>
    /// 注册数据源。
    /// </summary>
    private void RegisterSource()
    {
        // The source is added to both the telegram event processor and the session's event
        // handler. UnregisterSource, called from OnDisposing, removes it from the same two
        // collections.
        this.eventProcessor.Sources.Add(this);
        this.GetSession().GetEventHandler().Sources.Add(this);
    }

    #endregion
    #region 异步通知

    /// <summary>
    /// 当项更改时发生。
    /// </summary>
    public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent
    {
        // Lock-free subscribe: read the current delegate, combine it with the new one, and store
        // the result with CompareExchange. If another thread replaced the field in between, the
        // loop retries with the value it found.
        add
        {
            ItemModifiedEventHandler<IObservableItem> handler = this.observableItemModified;
            ItemModifiedEventHandler<IObservableItem> original;
            do
            {
                original = handler;
                ItemModifiedEventHandler<IObservableItem> newHandler
                    = (ItemModifiedEventHandler<IObservableItem>)Delegate.Combine(original, value);

                handler = Interlocked.CompareExchange(ref this.observableItemModified,
                    newHandler, original);
            }
            while (handler != original);
        }
        // This is the same retry loop as add, using Delegate.Remove. Removing a handler that is
        // not subscribed leaves the delegate unchanged.
        remove
        {
            ItemModifiedEventHandler<IObservableItem> handler = this.observableItemModified;
            ItemModifiedEventHandler<IObservableItem> original;
            do
            {
                original = handler;
                ItemModifiedEventHandler<IObservableItem> newHandler
                    = (ItemModifiedEventHandler<IObservableItem>)Delegate.Remove(original, value);

                handler = Interlocked.CompareExchange(ref this.observableItemModified,
                    newHandler, original);
            }
            while (handler != original);
        }
    }

    #endregion
    #region 端口状态

    /// <summary>
    /// 注销数据源。
    /// </summary>
    private void UnregisterSource()
    {
        this.eventProcessor.Sources.Remove(this);
        this.GetSession().GetEventHandler().Sources.Remove(this);
    }

    /// <summary>
    /// 通知异步修改方法。
    /// </summary>
    protected void RaiseItemModified()
    {
        // The delegate is copied to a local, so a concurrent remove between the null check and the
        // call cannot leave a null to invoke. Handlers run synchronously on the caller's thread.
        ItemModifiedEventHandler<IObservableItem> handler = this.observableItemModified;
        if (handler == null)
        {
            return;
        }

        handler(this, new ItemModifiedEventArgs<IObservableItem>(this));
    }

    #endregion
    #region 端口启停
    #region 启动

    /// <summary>
    /// 启动端口。
    /// </summary>
    public void SourceStart()
    {
        // A repeated SourceStart while running does nothing. The flag is set before StartPort, so
        // a nested start during startup is also ignored.
        if (this.isRunning)
        {
            return;
        }

        this.isRunning = true;

        try
        {
            // 启动端口。
            this.StartPort();
        }
        catch (Exception exp)
        {
            // On failure, the label and protocol output show the server address and the exception
            // message. The running flag is cleared so a later SourceStart can retry. RestorePort
            // then undoes whatever StartPort had already created.
            string reason = StringTable.GetString2(444655874) + this.GetSettings().GetServerAddress() + StringTable.GetString2(444655889) + exp.Message;

            this.UpdateStatus(false, reason);

            // 输出消息。
            BosMon.Instance.Host.ProtocolMessage(reason);

            this.isRunning = false;

            // 恢复环境。
            this.RestorePort();
        }
    }

    #endregion
    #region 停止

    /// <summary>
    /// 停止端口。
    /// </summary>
    public void SourceStop()
    {
        // SourceStop on a source that is not running does nothing, so it pairs with at most one
        // successful SourceStart.
        if (this.isRunning == false)
        {
            return;
        }

        this.isRunning = false;

        // 恢复环境。
        this.RestorePort();
    }

    #endregion
    #region 辅助方法

    /// <summary>
    /// 启动端口。
    /// </summary>
    private void StartPort()
    {
        // 链接属性。
        this.ApplyConnectionSettings();

        // 监视源。
        this.CreateMonitoredSource();

        // 状态图标。
        this.CreateStatusLabel();

        // 打开连接。
        this.OpenConnection();
    }

    /// <summary>
    /// 还原端口。
    /// </summary>
    private void RestorePort()
    {
        // The label and monitored source are removed before the connection is closed. Any
        // exception from CloseConnection is discarded, so cleanup finishes and, on a failed start,
        // the original error stays the one reported.
        this.RemoveStatusLabel();
        this.ReleaseMonitoredSource();

        try
        {
            // 关闭连接。
            this.CloseConnection();
        }
        catch
        { }
    }

    /// <summary>
    /// 链接属性。
    /// </summary>
    private void ApplyConnectionSettings()
    {
        // These calls copy the settings into the base connection's properties before
        // OpenConnection uses them. The text encoding is looked up by a name from the string
        // table.
        this.SetParity(this.GetSettings().GetParity());
        this.SetConnectionSpec(this.GetSettings().GetProfileName());
        this.SetStopBits(this.GetSettings().GetStopBits());
        this.SetBaudRate(this.GetSettings().GetBaudRate());
        this.SetDtrRtsEnabled(this.GetSettings().GetEnableCache());
        this.SetConnectionName(this.GetSettings().BuildProfilePath());
        this.SetAutoReconnect(this.GetSettings().GetKeepAlive());
        this.SetTextEncoding(Encoding.GetEncoding(StringTable.GetString2(444655979)));

        // The connect timeout from the settings becomes the dispatcher's command timeout, and the
        // read timeout becomes its retry delay.
        this.commandDispatcher.SetCommandTimeoutMs(this.GetSettings().GetConnectTimeout());
        this.commandDispatcher.SetRetryDelayMs(this.GetSettings().GetReadTimeout());

        // Observers are notified after every property is applied, so they see the complete new
        // configuration.
        this.RaiseItemModified();
    }

    /// <summary>
    /// 创建状态图标。
    /// </summary>
    private void CreateStatusLabel()
    {
        // 状态图标。
        this.statusLabel = new ToolStripStatusLabel(ImageResources.GetBitmapF());
        // The label starts with the same bitmap UpdateStatus uses when not connected, and it is
        // registered with the host under index 2. Clicks are forwarded to the plugin together with
        // this source.
        this.statusLabel.Click += this.OnStatusLabelClick;
        this.statusLabel.ImageAlign = ContentAlignment.MiddleLeft;
        this.statusLabel.BorderSides = ToolStripStatusLabelBorderSides.Right;
        this.statusLabel.BorderStyle = Border3DStyle.Etched;
        BosMon.Instance.Host.RegisterStatusItem(2, this.statusLabel);
    }

    /// <summary>
    /// 移除状态图标。
    /// </summary>
    private void RemoveStatusLabel()
    {
        // Only the host registration is removed. CreateStatusLabel assigns a new label on the next
        // start.
        if (this.statusLabel != null)
        {
            BosMon.Instance.Host.UnRegisterStatusItem(this.statusLabel);
        }
    }

    /// <summary>
    /// 状态图标被点击。
    /// </summary>
    private void OnStatusLabelClick(object sender, EventArgs e)
    {
        TetraInputPlugin.OnStatusIconClick(sender, new StatusIconClickEventArgs(this));
    }

    /// <summary>
    /// 重置设备。
    /// </summary>
    public void Reset()
    {
        // Reset restarts the device with 0, the same value AttachHandlers uses. Unlike
        // RequestStop, it bypasses the RunOnce throttle.
        this.device.Start(0);
    }

    /// <summary>
    /// 启动通话事件订阅。
    /// </summary>
    private void StartTalkingSubscriptions()
    {
        // Any existing subscription is unsubscribed before it is replaced, so repeated OnConnected
        // calls never leave two subscriptions active.
        this.talkingSubscriptions?.UnsubscribeTalkingEvents();
        this.talkingSubscriptions = new TalkingSubscriptions(this.GetSession().GetRegistry(), this.GetSettings(), this);
    }

    /// <summary>
    /// 停止通话事件订阅。
    /// </summary>
    private void StopTalkingSubscriptions()
    {
        // Clearing the field makes later stop calls harmless when no subscription exists.
        this.talkingSubscriptions?.UnsubscribeTalkingEvents();
        this.talkingSubscriptions = null;
    }

    /// <summary>
    /// 更新监视源。
    /// </summary>
    private void SetSourceState(SourceState state)
    {
        // Without a monitored source, for example after RestorePort, state changes are silently
        // dropped.
        MonitoredSource source = this.GetMonitoredSource();
        if (source != null)
        {
            source.SourceState = state;
        }
    }

    /// <summary>
    /// 创建监视源。
    /// </summary>
    private void CreateMonitoredSource()
    {
        // 监视源。

        MonitoredSource source = this.GetMonitoredSource();

        if (source != null)
        {
            // An existing source is reused only when its name still equals the server address.
            // Otherwise it is removed from the host's list and rebuilt below.
            if (source.MonitoredSourceName != this.GetSettings().GetServerAddress())
            {
                // 端口名称变化。

                BosMon.Instance.Host.GetMonitoredSources().Sources.Remove(source);
                source = null;
            }
        }

        if (source == null)
        {
            // A new source starts in the Error state, and its enabled flag follows the ShowUi
            // setting.
            source = new MonitoredSource(this.Id,
                this.GetSettings().GetServerAddress(),
                StringTable.GetString2(444647870),
                SourceState.Error,
                true,
                true);

            try
            {
                source.IsSourceEnabled = this.GetSettings().GetShowUi();

                BosMon.Instance.Host.GetMonitoredSources().Sources.Add(source);
                source.OnStartRequested += this.OnStartRequested;
                source.OnStopRequested += this.OnStopRequested;
                source.OnSourceEnabledRequest += this.OnSourceEnabledRequest;
            }
            finally
            {
                // Assigning in finally keeps the field set even if adding to the host list or
                // subscribing throws, so ReleaseMonitoredSource can still remove it later.
                this.SetMonitoredSource(source);
            }
        }
    }

    /// <summary>
    /// 释放监视源。
    /// </summary>
    private void ReleaseMonitoredSource()
    {
        MonitoredSource source = this.GetMonitoredSource();

        if (source != null)
        {
            // The field is cleared first, so SetSourceState and the SourceState property stop
            // using this source before its handlers are unhooked.
            this.SetMonitoredSource(null);

            source.OnStartRequested -= this.OnStartRequested;
            source.OnStopRequested -= this.OnStopRequested;
            source.OnSourceEnabledRequest -= this.OnSourceEnabledRequest;
            BosMon.Instance.Host.GetMonitoredSources().Sources.Remove(source);
        }
    }

    /// <summary>
    /// 处理设置订阅端是否启用的监控端请求。
    /// </summary>
    private void OnSourceEnabledRequest(object sender, MonitoredSource.SourceEnabledEventArgs e)
    {
        // The enabled answer always comes from the current ShowUi setting, not from a stored
        // value.
        e.IsSourceEnabled = this.GetSettings().GetShowUi();
    }

    /// <summary>
    /// 处理停止监听监控端请求。
    /// </summary>
    private void OnStopRequested(object sender, EventArgs e)
    {
        // Exceptions go to an error dialog instead of returning to the monitored source that
        // raised the request.
        try
        {
            this.SourceStop();
        }
        catch (Exception exp)
        {
            BosMonErrorBox.Show(exp);
        }
    }

    /// <summary>
    /// 处理监听监控端请求。
    /// </summary>
    private void OnStartRequested(object sender, EventArgs e)
    {
        try
        {
            // Start requests are ignored while ShowUi is off, which is the same condition
            // IsSourceEnabled reports.
            if (this.IsSourceEnabled)
            {
                // 允许该源。
                this.SourceStart();
            }
        }
        catch (Exception exp)
        {
            BosMonErrorBox.Show(exp);
        }
    }

    #endregion
    #endregion
    #region 释放

    /// <summary>
    /// 释放前注销数据源与监视源。
    /// </summary>
    protected override void OnDisposing()
    {
        // The source is removed from the event collections first and then from the monitored
        // sources, before the base class releases the connection.
        this.UnregisterSource();
        this.ReleaseMonitoredSource();
    }

    /// <summary>
    /// 释放非托管资源，并且（可选）释放 托管资源。
    /// </summary>
    /// <param name="disposing">如果为 true，则释放托管资源和非托管资源；如果为 false，则仅释放非托管资源。</param>
    protected override void DisposeCore(bool disposing)
    {
        // The base class is disposed first. The command dispatcher is disposed only on an explicit
        // dispose, not from a finalizer.
        base.DisposeCore(disposing);

        if (disposing)
        {
            this.commandDispatcher.Dispose();
        }
    }

    #endregion
    #endregion
    #region ConnectionBase 成员
    #region 端口属性

    /// <summary>
    /// 收到一行数据。
    /// </summary>
    protected override void OnLineReceived(string identifier)
    {
        // Every line received from the connection is passed to the command dispatcher, and no
        // parsing happens in this class.
        this.commandDispatcher.Post(identifier);
    }

    #endregion
    #region 端口启停
    #region 停止

    /// <summary>
    /// 停止链接器。
    /// </summary>
    private void DetachHandlers()
    {
        // The handlers are removed before the services stop, so events raised while stopping do
        // not trigger RequestStop or Reconnect here.
        this.commandDispatcher.RemoveDropped(this.OnCommandDropped);
        this.commandDispatcher.RemoveExpired(this.OnCommandExpired);
        this.commandDispatcher.RemoveExecuted(this.OnCommandExecuted);

        this.messageDispatcher.RemoveTimedOutHandler(this.OnMessageTimedOut);
        this.messageDispatcher.RemoveCompletedHandler(this.OnMessageCompleted);

        // 停止。
        this.talkingTracker.Stop();
        this.sdsService.Stop();
        this.device.Stop();
        this.messageDispatcher.Stop();
    }

    #endregion
    #region 启动

    /// <summary>
    /// 启动链接器。
    /// </summary>
    private void AttachHandlers()
    {
        // The handlers are attached before anything starts, so events raised during startup
        // already reach them. The command dispatcher is set idle before the message dispatcher,
        // device, talk tracker and SDS service start, in that order.
        this.commandDispatcher.AddDropped(this.OnCommandDropped);
        this.commandDispatcher.AddExpired(this.OnCommandExpired);
        this.commandDispatcher.AddExecuted(this.OnCommandExecuted);

        this.messageDispatcher.AddTimedOutHandler(this.OnMessageTimedOut);
        this.messageDispatcher.AddCompletedHandler(this.OnMessageCompleted);

        // 启动。
        this.commandDispatcher.OnIdle();
        this.messageDispatcher.Start();
        this.device.Start(0);
        this.talkingTracker.Start();
        this.sdsService.Start();
    }

    /// <summary>
    /// 链接器正在连接。
    /// </summary>
    protected override void OnConnecting()
    {
        // While connecting, the label shows the disconnected image with this reason, and the
        // source is NotListening.
        this.GetTrace()?.LogSync();

        string reason = StringTable.GetString2(444655992) + this.GetSettings().GetServerAddress() + StringTable.GetString2(444655959);

        // 更新SDS状态。
        this.UpdateStatus(false, reason);

        // 即显示状态消息，也写日志。
        BosMon.Instance.Host.ProtocolMessage(reason);

        // 更新监视源。
        this.SetSourceState(SourceState.NotListening);
    }

    /// <summary>
    /// 链接器已连接。
    /// </summary>
    protected override void OnConnected()
    {
        // The connected message is still shown with connected set to false. Only the device's
        // Started handler later switches the label and marks the source Listening.
        this.GetTrace()?.LogIdle();

        string reason = StringTable.GetString2(444656469) + this.GetSettings().GetServerAddress() + StringTable.GetString2(444655781);

        // 更新SDS状态。
        this.UpdateStatus(false, reason);

        // 即显示状态消息，也写日志。
        BosMon.Instance.Host.ProtocolMessage(reason);

        // 连接。
        this.AttachHandlers();

        // Talk-event subscriptions are created only when the Verbose setting is on.
        // StopTalkingSubscriptions clears them on every disconnect path.
        if (this.GetSettings().GetVerbose())
        {
            this.StartTalkingSubscriptions();
        }
    }

    /// <summary>
    /// 链接器已断开。
    /// </summary>
    protected override void OnStopped(string reason)
    {
        // On a stop, subscriptions and handlers are torn down, the source becomes NotListening,
        // and the formatted reason is shown and logged.
        this.GetTrace()?.LogTimeout();
        this.StopTalkingSubscriptions();

        this.DetachHandlers();

        // 更新监视源。
        this.SetSourceState(SourceState.NotListening);

        // 原因。
        string pr = StringTable.GetString2(444656409) + this.GetSettings().GetServerAddress() + StringTable.GetString2(444655763) + TetraSource.FormatReason(reason) + StringTable.GetString2(444655846);

        //更新SDS端口状态。
        this.UpdateStatus(false, pr);

        // 即显示状态消息，也写日志。
        BosMon.Instance.Host.ProtocolMessage(pr);
    }

    /// <summary>
    /// 链接器正在重新连接。
    /// </summary>
    protected override void OnReconnecting()
    {
        // Reconnecting only tears down subscriptions and handlers without changing status or
        // state. OnConnected attaches them again once the link is back.
        this.GetTrace()?.LogBusy();
        this.StopTalkingSubscriptions();

        this.DetachHandlers();
    }

    /// <summary>
    /// 错误的链接器状态。
    /// </summary>
    /// <param name="reason">原因。</param>
    protected override void OnFaulted(string reason)
    {
        // A fault follows the same teardown as OnStopped, but it sets the source to Error and uses
        // a different message text.
        this.GetTrace()?.LogReady();
        this.StopTalkingSubscriptions();

        this.DetachHandlers();

        // 更新监视源。
        this.SetSourceState(SourceState.Error);

        // 原因。
        string pr = StringTable.GetString2(444656409) + this.GetSettings().GetServerAddress() + StringTable.GetString2(444655821) + TetraSource.FormatReason(reason) + StringTable.GetString2(444645379);

        this.UpdateStatus(false, pr);

        // 即显示状态消息，也写日志。
        BosMon.Instance.Host.ProtocolMessage(pr);
    }
    #endregion
    #endregion
    #endregion

    /// <summary>
    /// 格式化原因。
    /// </summary>
    internal static string FormatReason(string protocol)
    {
        // A null or whitespace reason yields an empty string. Otherwise the reason is trimmed and
        // all trailing dots are removed before it is wrapped in string-table text, so " Timeout..
        // " becomes "Timeout".
        return string.IsNullOrWhiteSpace(protocol) ? string.Empty :
            StringTable.GetString2(444655652) + protocol.Trim().TrimEnd('.') + StringTable.GetString2(444658941);
    }
}
