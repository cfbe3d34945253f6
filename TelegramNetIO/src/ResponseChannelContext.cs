/*
 * Ties a WebSocket channel context to the response state of its account. The constructor picks the
 * first response profile whose tag matches one of the account's tags. Only when one is found does
 * it load the account's response record and current response from the "Response" event processor.
 * SubscribeModifiedEvents hooks change notifications from that record, the account and the
 * profile, and re-raises them to handlers registered through the Add/Remove methods, with this
 * context as sender. UnsubscribeModifiedEvents detaches the same three, so each subscribe must be
 * matched by an unsubscribe, or the account and profile keep referencing this context.
 */
using System;

using HttpPages.Channels;
using HttpServer;

using BosMon;
using static BosMon.BosMonClasses;
using BosMon.Collections;
using BosMon.UserManagement;

using ResponseManager;

using TelegramNetIO.OutChannel;

internal sealed class ResponseChannelContext : WsChannelContext<GenericChannelArguments>
{
    private IResponseAccount responseAccount;

    public IResponseAccount GetAccountResponse() => responseAccount;

    private void SetAccountResponse(IResponseAccount account) =>
        this.responseAccount = account;

    private IResponse response;

    public IResponse GetResponse() => response;

    private void SetResponse(IResponse response) =>
        this.response = response;

    private IResponseProfile responseProfile;

    public IResponseProfile GetResponseProfile() => responseProfile;

    private void SetResponseProfile(IResponseProfile profile) =>
        this.responseProfile = profile;

    /// <summary>
    /// Tags are checked in the account's order and, for each tag, every profile; the first match
    /// wins. With tags [A, B] and profiles tagged B then A, the profile tagged A is returned.
    /// Returns null when either list is null or nothing matches.
    /// </summary>
    protected static IResponseProfile FindProfileForAccount(IAccountSettings account)
    {
        IAccountTag[] titles = account.Tags;
        IResponseProfiles profiles = ResponseManagementPlugin.GetInstance().ResponseProfiles;
        if (titles != null && profiles != null)
        {
            foreach (var title in titles)
            {
                foreach (var profile in profiles)
                {
                    if (profile.Tag == title)
                    {
                        return profile;
                    }
                }
            }
        }
        return null;
    }

    private ResponseModifiedEventHandler responseModified;

    /// <summary>
    /// Lock-free add: the combined delegate is stored only if the field still holds the value that
    /// was read. If another thread changed it meanwhile, CompareExchange returns that newer value
    /// and the loop retries with it, so no concurrent add or remove is lost. The other five
    /// Add/Remove methods follow the same pattern.
    /// </summary>
    public void AddResponseModifiedHandler(ResponseModifiedEventHandler handler)
    {
        ResponseModifiedEventHandler foo;
        var prev = this.responseModified;
        do
        {
            foo = prev;
            var val = (ResponseModifiedEventHandler)Delegate.Combine(foo, handler);
            prev = System.Threading.Interlocked.CompareExchange(ref this.responseModified, val, foo);
        }
        while (prev != foo);
    }

    public void RemoveResponseModifiedHandler(ResponseModifiedEventHandler handler)
    {
        ResponseModifiedEventHandler foo;
        var prev = this.responseModified;
        do
        {
            foo = prev;
            // Delegate.Remove returns null once the last handler is removed, which leaves the
            // field null again.
            var val = (ResponseModifiedEventHandler)Delegate.Remove(foo, handler);
            prev = System.Threading.Interlocked.CompareExchange(ref this.responseModified, val, foo);
        }
        while (prev != foo);
    }

    private AccountModifiedEventHandler accountModified;

    public void AddAccountModifiedHandler(AccountModifiedEventHandler handler)
    {
        AccountModifiedEventHandler foo;
        var prev = this.accountModified;
        do
        {
            foo = prev;
            var val = (AccountModifiedEventHandler)Delegate.Combine(foo, handler);
            prev = System.Threading.Interlocked.CompareExchange(ref this.accountModified, val, foo);
        }
        while (prev != foo);
    }

    public void RemoveAccountModifiedHandler(AccountModifiedEventHandler handler)
    {
        AccountModifiedEventHandler foo;
        var prev = this.accountModified;
        do
        {
            foo = prev;
            var val = (AccountModifiedEventHandler)Delegate.Remove(foo, handler);
            prev = System.Threading.Interlocked.CompareExchange(ref this.accountModified, val, foo);
        }
        while (prev != foo);
    }


    private ResponseProfileModifiedEventHandler responseProfileModified;

    public void AddResponseProfileModifiedHandler(ResponseProfileModifiedEventHandler handler)
    {
        ResponseProfileModifiedEventHandler foo;
        var prev = this.responseProfileModified;
        do
        {
            foo = prev;
            var val = (ResponseProfileModifiedEventHandler)Delegate.Combine(foo, handler);
            prev = System.Threading.Interlocked.CompareExchange(ref this.responseProfileModified, val, foo);
        }
        while (prev != foo);
    }

    public void RemoveResponseProfileModifiedHandler(ResponseProfileModifiedEventHandler handler)
    {
        ResponseProfileModifiedEventHandler foo;
        var prev = this.responseProfileModified;
        do
        {
            foo = prev;
            var val = (ResponseProfileModifiedEventHandler)Delegate.Remove(foo, handler);
            prev = System.Threading.Interlocked.CompareExchange(ref this.responseProfileModified, val, foo);
        }
        while (prev != foo);
    }

    public ResponseChannelContext(IBosMonWebSocketListenerContext context, Func<IBosMonHttpListenerContext, GenericChannelArguments> argumentsFactory)
        : base(context, argumentsFactory)
    {
        // Fetched for every context but only queried when a matching profile exists.
        var tmp = (IResponseEventProcessor) Host.GetEventProcessor("Response");

        var profile = FindProfileForAccount(base.Account);
        SetResponseProfile(profile);
        // Without a profile, responseAccount and response stay null, which turns UpdateResponse
        // into a no-op and skips those two subscriptions.
        if (profile != null)
        {
            SetAccountResponse(tmp.GetResponseAccount(base.Account));
            SetResponse(GetAccountResponse().Response);
        }
    }

    /// <summary>
    /// Update our current response object
    /// </summary>
    public void UpdateResponse(IResponse newResponse)
    {
        IResponseAccount account = GetAccountResponse();
        if (account == null)
        {
            return;
        }

        IResponse response = newResponse;
        // The cached response field is not set here; only OnResponseAccountModified replaces it.
        account.Update(response);
    }

    /// <summary>
    /// Register modification handlers
    /// </summary>
    public void SubscribeModifiedEvents()
    {
        // Subscriptions use the objects captured in the constructor, so a profile that starts
        // matching the account later is not observed by this context.
        if (GetAccountResponse() != null)
        {
            GetAccountResponse().ObservableItemModifiedEvent += OnResponseAccountModified;
        }

        if (base.Account != null)
        {
            base.Account.ObservableItemModifiedEvent += OnAccountModified;
        }

        if (GetResponseProfile() != null)
        {
            GetResponseProfile().ObservableItemModifiedEvent += OnResponseProfileModified;
        }
    }

    /// <summary>
    /// Deregister modification handlers
    /// </summary>
    public void UnsubscribeModifiedEvents()
    {
        // Removes exactly the three handlers added by SubscribeModifiedEvents; removing a handler
        // that was never added has no effect.
        if (GetAccountResponse() != null)
        {
            GetAccountResponse().ObservableItemModifiedEvent -= OnResponseAccountModified;
        }

        if (base.Account != null)
        {
            base.Account.ObservableItemModifiedEvent -= OnAccountModified;
        }

        if (GetResponseProfile() != null)
        {
            GetResponseProfile().ObservableItemModifiedEvent -= OnResponseProfileModified;
        }
    }

    private void OnResponseProfileModified(object sender, ItemModifiedEventArgs<IResponseProfile> e)
    {
        // Forwards the changed profile; the cached profile reference is left as it is.
        if (responseProfileModified != null)
        {
            responseProfileModified(this, e.Item);
        }
    }

    private void OnResponseAccountModified(object sender, ItemModifiedEventArgs<IResponseAccount> e)
    {
        // Interface-typed != compares references, so the event fires only when the record now
        // holds a different response object. The cache is updated first, so handlers reading
        // GetResponse see the new value.
        if (e.Item.Response != GetResponse())
        {
            SetResponse(e.Item.Response);
            responseModified?.Invoke(this, e.Item.Response);
        }
    }

    /// <summary>
    /// Forwards the changed account to registered handlers; nothing is cached here, unlike the
    /// response path.
    /// </summary>
    private void OnAccountModified(object sender, ItemModifiedEventArgs<IAccountSettings> e)
    {
        if (accountModified == null)
        {
            return;
        }

        accountModified(this, e.Item);
    }
}
