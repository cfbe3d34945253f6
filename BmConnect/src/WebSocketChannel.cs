/*
 * Wraps a WebSocketClient as a request/response channel. Outgoing DeviceDescriptor requests are
 * serialized to JSON text, and when a timeout is given they wait in a locked pending list, keyed
 * by id, until a matching reply arrives or the deadline passes. Incoming text frames are parsed as
 * ServerMessage and routed to the waiting request's callback plus the response event, or to the
 * login event. Binary frames become Packet objects for the message event. The owner must call
 * RaiseExpiredRequests and CheckIdle periodically, because nothing here schedules them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using WebSocketSharp;

/// <summary>
/// BosMon connection.
/// </summary>
internal sealed class WebSocketChannel : IDisposable
{
    /// <summary>
    /// Occurs when the receive the response from the remote endpoint.
    /// </summary>
    private EventHandler<ReplyEventArgs> OnResponse = delegate { };
    /// <summary>
    /// Occurs when receive the notification from the remote endpoint.
    /// </summary>
    private EventHandler<ResultEventArgs> OnLogin = delegate { };
    /// <summary>
    /// Occurs when the request messages time out without the response.
    /// </summary>
    private EventHandler<AckEventArgs> OnResponseTimeout = delegate { };
    /// <summary>
    /// Occurs when receive the binary message from the remote endpoint.
    /// </summary>
    private EventHandler<BinaryMessageEventArgs> OnMessage = delegate { };
    /// <summary>
    /// 応答待ち時間.<br/>
    /// ミリ秒単位.<br/>
    /// 既定値は, 120,000.
    /// </summary>
    private int waitingMillisecondsForTermInspResponse;
    /// <summary>
    /// Underlying <see cref="WebSocketClient"/> interface.
    /// </summary>
    private WebSocketClient websocket;
    /// <summary>
    /// 受信待ちメッセージ一覧.<br/>
    /// このリストに, 番号の一致するレスポンスを受信することによって正常に処理が終了する.<br/>
    /// レスポンス受信前に期限切れになった場合は, タイムアウトのイベントをコールして処理終了.
    /// </summary>
    private LockedObservableList<PendingRequest> waitingForResponseMessages;
    /// <summary>
    /// 投げ込んだメッセージの シーケンス番号 一致確認用カウンタ.<br/>
    /// </summary>
    private static int seq_counter = 0;
    /// <summary>
    /// 最後にメッセージを送信した時刻.<br/>
    /// 送信した時刻 + 応答待ち時間 が <see cref="DateTime.Now"/> より小さくなった場合に, Ping を送信する.
    /// </summary>
    private long lastSendTicks = 0;
    /// <summary>
    /// Indicates that this instance is already disposed or not.
    /// </summary>
    private bool disposed = false;
    /// <summary>
    /// Indicates that connection is open or not.
    /// </summary>
    private bool open = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="WebSocketChannel"/>.
    /// </summary>
    /// <param name="websocket"><see cref="WebSocketClient"/> interface from which a new instance to be created.</param>
    public WebSocketChannel(WebSocketClient websocket)
    {
        // 120 * 1000 ms is two minutes. CheckIdle uses it as the idle interval, and callers can
        // read it through GetTimeoutMs.
        this.waitingMillisecondsForTermInspResponse = 120 * 1000;
        this.waitingForResponseMessages = new LockedObservableList<PendingRequest>();
        this.websocket = websocket;
        // Subscribes at construction; Dispose is the only place that unsubscribes this handler.
        this.RegisterMessageHandler();
    }

    /// <summary>
    /// 通知を受け取るイベントを登録する.
    /// </summary>
    /// <param name="action">通知を受け取るイベントハンドラ.</param>
    public void AddResponseReceived(EventHandler<ReplyEventArgs> action)
    {
        EventHandler<ReplyEventArgs> initial, modified;
        do
        {
            // Compare-and-swap loop: the handler is combined with a snapshot, and the loop retries
            // if another thread replaced the field in between, so concurrent Add and Remove calls
            // never lose a handler. The field starts as an empty delegate, so the list is never
            // null and raising it needs no null check.
            initial = this.OnResponse;
            modified = (EventHandler<ReplyEventArgs>)Delegate.Combine(initial, action);
        } while (initial != Interlocked.CompareExchange(ref this.OnResponse, modified, initial));
    }

    /// <summary>
    /// 通知を受け取るイベントの登録を解除する.
    /// </summary>
    /// <param name="action">通知を受け取ることを停止するイベントハンドラ.</param>
    public void RemoveResponseReceived(EventHandler<ReplyEventArgs> action)
    {
        EventHandler<ReplyEventArgs> initial, modified;
        do
        {
            // Same retry loop as the add method. Removing a handler that was never added leaves
            // the list unchanged, and the initial empty delegate cannot be removed, so the field
            // stays non-null.
            initial = this.OnResponse;
            modified = (EventHandler<ReplyEventArgs>)Delegate.Remove(initial, action);
        } while (initial != Interlocked.CompareExchange(ref this.OnResponse, modified, initial));
    }

    /// <summary>
    /// ログイン通知を受け取るイベントを登録する.
    /// </summary>
    /// <param name="action">ログイン通知を受け取るイベントハンドラ.</param>
    public void AddNotificationReceived(EventHandler<ResultEventArgs> action)
    {
        EventHandler<ResultEventArgs> initial, modified;
        do
        {
            // Same compare-and-swap pattern, for the login notifications that onMessageReceived
            // raises.
            initial = this.OnLogin;
            modified = (EventHandler<ResultEventArgs>)Delegate.Combine(initial, action);
        } while (initial != Interlocked.CompareExchange(ref this.OnLogin, modified, initial));
    }

    /// <summary>
    /// ログイン通知を受け取るイベントの登録を解除する.
    /// </summary>
    /// <param name="action">ログイン通知を受け取ることを停止するイベントハンドラ.</param>
    public void RemoveNotificationReceived(EventHandler<ResultEventArgs> action)
    {
        EventHandler<ResultEventArgs> initial, modified;
        do
        {
            initial = this.OnLogin;
            modified = (EventHandler<ResultEventArgs>)Delegate.Remove(initial, action);
        } while (initial != Interlocked.CompareExchange(ref this.OnLogin, modified, initial));
    }

    /// <summary>
    /// 応答待ちの通知のタイムアウトを受け取るイベントを登録する.
    /// </summary>
    /// <param name="action">応答待ちの通知のタイムアウトを受け取るイベントハンドラ.</param>
    public void AddTimedOut(EventHandler<AckEventArgs> action)
    {
        EventHandler<AckEventArgs> initial, modified;
        do
        {
            // Same pattern, for the timeouts that RaiseExpiredRequests raises.
            initial = this.OnResponseTimeout;
            modified = (EventHandler<AckEventArgs>)Delegate.Combine(initial, action);
        } while (initial != Interlocked.CompareExchange(ref this.OnResponseTimeout, modified, initial));
    }

    /// <summary>
    /// 応答待ちの通知のタイムアウトを受け取るイベントの登録を解除する.
    /// </summary>
    /// <param name="action">応答待ちの通知のタイムアウトを受け取ることを停止するイベントハンドラ.</param>
    public void RemoveTimedOut(EventHandler<AckEventArgs> action)
    {
        EventHandler<AckEventArgs> initial, modified;
        do
        {
            initial = this.OnResponseTimeout;
            modified = (EventHandler<AckEventArgs>)Delegate.Remove(initial, action);
        } while (initial != Interlocked.CompareExchange(ref this.OnResponseTimeout, modified, initial));
    }

    /// <summary>
    /// バイナリデータの通知を受け取るイベントを登録する.
    /// </summary>
    /// <param name="action">バイナリデータの通知を受け取るイベントハンドラ.</param>
    public void AddBinaryReceived(EventHandler<BinaryMessageEventArgs> action)
    {
        EventHandler<BinaryMessageEventArgs> initial, modified;
        do
        {
            // Same pattern, for binary frames turned into Packet objects.
            initial = this.OnMessage;
            modified = (EventHandler<BinaryMessageEventArgs>)Delegate.Combine(initial, action);
        } while (initial != Interlocked.CompareExchange(ref this.OnMessage, modified, initial));
    }

    /// <summary>
    /// バイナリデータの通知を受け取るイベントの登録を解除する.
    /// </summary>
    /// <param name="action">バイナリデータの通知を受け取ることを停止するイベントハンドラ.</param>
    public void RemoveBinaryReceived(EventHandler<BinaryMessageEventArgs> action)
    {
        EventHandler<BinaryMessageEventArgs> initial, modified;
        do
        {
            initial = this.OnMessage;
            modified = (EventHandler<BinaryMessageEventArgs>)Delegate.Remove(initial, action);
        } while (initial != Interlocked.CompareExchange(ref this.OnMessage, modified, initial));
    }

    /// <summary>
    /// 接続イベントを受け取るイベントを登録する.
    /// </summary>
    /// <param name="action">通知を受け取るイベントハンドラ.</param>
    public void AddOpenHandler(EventHandler action)
    {
        // Open, close and error subscriptions go straight to the underlying client and are not
        // tracked here.
        this.websocket.AddOnOpen(action);
    }

    /// <summary>
    /// 接続イベントを受け取るイベントの登録を解除する.
    /// </summary>
    /// <param name="action">通知を受け取ることを停止するイベントハンドラ.</param>
    public void AddCloseHandler(EventHandler action)
    {
        this.websocket.RemoveOnOpen(action);
    }

    /// <summary>
    /// 切断イベントを受信するためのイベントハンドラを登録する.
    /// </summary>
    /// <param name="action">切断イベントを受信するためのイベントハンドラ.</param>
    public void AddCloseEventHandler(EventHandler<CloseEventArgs> action)
    {
        this.websocket.AddOnClose(action);
    }

    /// <summary>
    /// 切断イベントを受信するためのイベントハンドラの登録を解除する.
    /// </summary>
    /// <param name="action">切断イベントを受信するためのイベントハンドラ.</param>
    public void RemoveCloseEventHandler(EventHandler<CloseEventArgs> action)
    {
        this.websocket.RemoveOnClose(action);
    }

    /// <summary>
    /// エラーイベントを受信するためのイベントハンドラを登録する.
    /// </summary>
    /// <param name="action">エラーイベントを受信するためのイベントハンドラ.</param>
    public void AddErrorHandler(EventHandler<ErrorEventArgs> action)
    {
        this.websocket.AddOnError(action);
    }

    /// <summary>
    /// エラーイベントを受信するためのイベントハンドラの登録を解除する.
    /// </summary>
    /// <param name="action">エラーイベントを受信するためのイベントハンドラ.</param>
    public void RemoveErrorHandler(EventHandler<ErrorEventArgs> action)
    {
        this.websocket.RemoveOnError(action);
    }

    /// <summary>
    /// 応答待ち時間を取得する.<br/>
    /// ミリ秒単位.
    /// </summary>
    public int GetTimeoutMs()
    {
        return this.waitingMillisecondsForTermInspResponse;
    }

    /// <summary>
    /// 応答待ち時間を設定する.<br/>
    /// ミリ秒単位.
    /// </summary>
    public void SetTimeoutMs(int value)
    {
        // Affects only CheckIdle's interval; Send deadlines come from its own argument.
        // Milliseconds are turned into ticks by multiplying by 10,000.
        this.waitingMillisecondsForTermInspResponse = value;
    }

    /// <summary>
    /// 開いているか.
    /// </summary>
    public bool IsConnected()
    {
        return this.open;
    }

    private void setOpen(bool b)
    {
        this.open = b;
    }

    #region IDisposable メンバ

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// IDisposableインタフェースのDispose()の具体実装メソッド.
    /// </summary>
    /// <param name="disposing">パラメータが指定された場合はtrue、指定されていない場合はfalse</param>
    protected void Dispose(bool disposing)
    {
        // Disposing only unsubscribes the message handler. It neither disconnects the client nor
        // clears pending requests, so Disconnect is a separate call.
        if (!this.disposed)
        {
            if (disposing)
            {
                this.UnregisterMessageHandler();
            }
        }

        // Set on every call, so a second Dispose skips the unsubscribe.
        this.disposed = true;
    }

    #endregion

    /// <summary>
    /// メッセージの送受信を開始する.
    /// </summary>
    public void Connect()
    {
        if (!this.IsConnected())
        {
            // The flag is set before the client call, so repeated Connect calls do nothing until
            // Disconnect clears it.
            this.setOpen(true);
            this.websocket.Connect();
        }
    }

    /// <summary>
    /// メッセージの送受信を終了し, 接続を閉じる.
    /// </summary>
    public void Disconnect()
    {
        if (this.IsConnected())
        {
            this.setOpen(false);
            this.websocket.Disconnect();
        }
    }

    /// <summary>
    /// 送信するメッセージに付加する番号を払い出す.
    /// </summary>
    /// <returns>次の番号.</returns>
    public int NextId()
    {
        // The counter is static, so ids are unique across all channels in the process. The first
        // id is 1, and after int.MaxValue the increment wraps to int.MinValue.
        return Interlocked.Increment(ref seq_counter);
    }

    /// <summary>
    /// タイムアウトしたメッセージを削除する.
    /// </summary>
    public void RaiseExpiredRequests()
    {
        long now = DateTime.Now.Ticks;
        List<PendingRequest> toDel = new List<PendingRequest>();

        // Entries are removed while the list lock is held. Walking from the end keeps RemoveAt
        // from shifting entries not yet visited: with three entries where index 1 has expired,
        // index 2 is checked, then index 1 is removed, then index 0 is checked.
        this.waitingForResponseMessages.Lock();
        try
        {
            for (int i = this.waitingForResponseMessages.Count - 1; i >= 0; i--)
            {
                if (this.waitingForResponseMessages[i].deadlineTicks <= now)
                {
                    toDel.Add(this.waitingForResponseMessages[i]);
                    this.waitingForResponseMessages.RemoveAt(i);
                }
            }
        }
        finally
        {
            this.waitingForResponseMessages.Unlock();
        }

        // Timeout events are raised after Unlock, so handlers run without the list lock held and
        // can send new requests.
        foreach (PendingRequest wr_tmp in toDel)
        {
            this.OnResponseTimeout(this, new AckEventArgs(wr_tmp.request));
        }
    }

    /// <summary>
    /// 最後にメッセージを送信してから 応答待ち時間 以上経過している場合に, Ping を送信する.
    /// </summary>
    public void CheckIdle()
    {
        DateTime now;
        long ticks;

        now = DateTime.Now;
        ticks = now.Ticks;

        // Milliseconds become ticks at 10,000 per millisecond. With the default 120,000 ms, a ping
        // goes out once the last send is more than 1,200,000,000 ticks (two minutes) old. Since
        // lastSendTicks starts at 0, the first call always pings.
        if (this.lastSendTicks < ticks - (this.GetTimeoutMs() * 10000L))
        {
            this.websocket.Ping();
            // A ping counts as a send, so the next ping waits another full interval.
            this.setLastSendTicks();
        }
    }

    /// <summary>
    /// メッセージを送信する.<br/>
    /// タイムアウト時間が 0 より大きい場合は, レスポンスを待つ.
    /// </summary>
    /// <param name="req">送信するメッセージ.</param>
    /// <param name="millisec_timeout">レスポンスに対するタイムアウト時間(ミリ秒).</param>
    /// <param name="callback">送信したメッセージに対するレスポンスを受け取ったときの振る舞い.</param>
    public void Send(DeviceDescriptor req, int millisec_timeout, ResponseCallback callback)
    {
        long now = DateTime.Now.Ticks;
        string buff;
        PendingRequest wr;

        // Serialization happens before anything is registered, so a failure here leaves the
        // pending list untouched.
        buff = SimpleJson.SerializeObject(req);
        if (millisec_timeout > 0)
        {
            // Deadline example: millisec_timeout 5,000 gives now + 50,000,000 ticks. The request's
            // own Id is the key the reply is matched on, so each pending request needs a distinct
            // Id, which NextId supplies.
            wr = new PendingRequest()
            {
                id = req.Id,
                deadlineTicks = now + (millisec_timeout * 10000L),
                request = req,
                callback = callback
            };
            // The entry is registered before sending, so a reply that arrives before Send returns
            // still finds it. If sending throws, the entry is removed again and the exception is
            // rethrown.
            this.waitingForResponseMessages.Add(wr);
            try
            {
                this.websocket.Send(buff);
                this.setLastSendTicks();
            }
            catch (Exception)
            {
                this.waitingForResponseMessages.Remove(wr);
                throw;
            }
        }
        else
        {
            // Without a positive timeout nothing is tracked and no callback will run; this path
            // also leaves lastSendTicks unchanged.
            this.websocket.Send(buff);
        }
    }

    /// <summary>
    /// 送信に対するレスポンスが無いメッセージを送信する.
    /// </summary>
    /// <param name="ebos_msg">送信するメッセージ.</param>
    public void Send(Command ebos_msg)
    {
        string buff;
        buff = SimpleJson.SerializeObject(ebos_msg);
        // Fire-and-forget text frame: nothing is added to the pending list.
        this.websocket.Send(buff);
        this.setLastSendTicks();
    }

    public void Send(Packet _bos_msg)
    {
        byte[] buff;
        buff = _bos_msg.ToBytes();
        // Sent as a binary frame built from the packet's ToBytes output.
        this.websocket.Send(buff);
        this.setLastSendTicks();
    }

    /// <summary>
    /// 最終送信日時を更新する.
    /// </summary>
    private void setLastSendTicks()
    {
        DateTime now;
        now = DateTime.Now;
        this.lastSendTicks = now.Ticks;
    }

    /// <summary>
    /// <see cref="WebSocketClient"/> のメッセージ受信イベントハンドラを登録する.
    /// </summary>
    private void RegisterMessageHandler()
    {
        this.websocket.AddOnMessage(this.onMessageReceived);
    }

    /// <summary>
    /// <see cref="WebSocketClient"/> のメッセージ受信イベントハンドラの登録を解除する.
    /// </summary>
    private void UnregisterMessageHandler()
    {
        this.websocket.RemoveOnMessage(this.onMessageReceived);
    }

    /// <summary>
    /// メッセージを受信した際のイベントハンドラ.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void onMessageReceived(object sender, WebSocketSharp.MessageEventArgs e)
    {
        ServerMessage response;
        try
        {
            // Text frames carry JSON ServerMessage objects and binary frames carry Packet data;
            // any other frame type is ignored.
            if (e.IsText)
            {
                response = SimpleJson.DeserializeObject<ServerMessage>(e.Data);
                // Messages that fail IsValid are dropped without notice. A valid message is
                // handled either as a reply to a pending request or as a login notification.
                if (response.IsValid())
                {
                    if (response.IsResponse())
                    {
                        // Replies are matched by id, so one whose request already expired or was
                        // never registered finds no entry and is discarded. The per-request
                        // callback runs before the general OnResponse event.
                        foreach (PendingRequest wr in this.waitingForResponseMessages)
                        {
                            if (wr.id == response.Id)
                            {
                                ReplyEventArgs r = new ReplyEventArgs(wr.request, response);
                                wr.callback?.Invoke(this, r);
                                this.OnResponse(this, r);
                                // The entry is removed only after both handlers have run, and the
                                // loop breaks at once, so enumeration does not go on over the
                                // changed list.
                                this.waitingForResponseMessages.Remove(wr);
                                break;
                            }
                        }
                    }
                    else if (response.IsLogin())
                    {
                        this.OnLogin(this, new ResultEventArgs(response));
                    }
                }
            }
            else if (e.IsBinary)
            {
                // The whole frame goes to Packet, using the full length of RawData.
                Packet bos_cmsg = new Packet(e.RawData, e.RawData.Length);
                this.OnMessage(this, new BinaryMessageEventArgs(bos_cmsg));
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed, so neither a malformed frame nor a throwing
            // handler propagates into the WebSocket client's event dispatch.
            BosMonLog.WriteException(LogSeverity.Error, ErrMsgs.BCON0005, ErrMsgs.BCON0005, ex);
        }
    }

    /// <summary>
    /// レスポンス待ちのメッセージ.
    /// </summary>
    private sealed class PendingRequest
    {
        /// <summary>
        /// メッセージの番号.
        /// </summary>
        public int id;
        /// <summary>
        /// 期限の時刻.
        /// </summary>
        public long deadlineTicks;
        /// <summary>
        /// 送信したメッセージ.
        /// </summary>
        public DeviceDescriptor request;
        /// <summary>
        /// レスポンスを受け取ったときの振る舞い.
        /// </summary>
        public ResponseCallback callback;
    }
}
