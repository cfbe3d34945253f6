/*
 * Streams a response group's account status to HTTP channel clients, showing only accounts allowed
 * by the general account tags in the tag configuration. A cache request gets the whole filtered
 * group snapshot unless the client's Since value already covers the group timestamp. After that, a
 * single account change is pushed to every open channel, and a list change resends the whole
 * snapshot. A response-status change closes every channel instead of sending data. Each payload is
 * serialized separately per channel, using that channel's numeric-tag and extension arguments.
 */
using BosMon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Collections;
using BosMon.UserManagement;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using HttpPages.Channels;
using HttpServer;
using ResponseManager;

/// <summary>
/// HTTP page for streaming current response(s) status data
/// </summary>
internal sealed partial class AccountCachePage : HttpWsChannelPage<AccountCachePage.CacheSession>
{
    private readonly IBosMonSerializationWriterFactory writerFactory;
    private readonly IResponseGroup group;
    private readonly AccessTagConfiguration controller;
    /// <summary>
    /// Built over the group and this page; its account list is filtered lazily, so each
    /// serialization reflects the current tag configuration.
    /// </summary>
    private readonly GroupSnapshot statusWrapper;

    /// <summary>
    /// Nothing is sent here: every open channel context is closed when a response status changes.
    /// </summary>
    private void CurrentStatusChanged(object s, ItemModifiedEventArgs<IResponseStatus> e)
    {
        foreach(IHttpChannelContext context in ChannelContexts)
        {
            context.Close();
        }
    }

    /// <summary>
    /// A null or empty filter allows every account. Otherwise the account needs at least one tag in
    /// common: filter {A,B} with tags {B,C} passes, tags {C} fails, and no tags fails. A null
    /// account yields null tags and is rejected.
    /// </summary>
    public bool IsAccountAllowed(IResponseAccount a)
    {
        IAccountTag[] filter = this.controller.GetGeneralAccountTags();
        if (filter == null || filter.Length == 0) return true;

        // If we have filters but the accounts have no tags filtering it's to strict, show nothing.
        IAccountTag[] userTags = a?.UserAccount.Tags;
        if (userTags == null || userTags.Length == 0) return false;

        return userTags.Intersect(filter).Any();
    }

    private void AccountStatusChanged(object s, ItemModifiedEventArgs<IResponseAccount> e)
    {
        // Test if account matches filter criteria
        if (!IsAccountAllowed(e.Item)) return;

        // Wrapped once but serialized per channel, because each channel may ask for different
        // numeric tags or extensions.
        var results = new BosMonSerializationCacheableItem(e.Item);

        foreach (IHttpChannelContext context in this.ChannelContexts)
        {
            string data = Serialize(context, results);
            context.TxQueue.Enqueue(data);
            // Only single-account pushes record LastSent; full resends do not.
            context.LastSent = e.Item;
            // Wakes the channel so the queued payload is sent.
            context.Wakeup();
        }
    }

    private void AccountsModified(object s, NotifyListChangedEventArgs<IResponseAccount> e)
    {
        // Complete re-filter is necessary since tag configuration may have changed.
        // We don't care what the changed items are, resend entire status.
        var results = new BosMonSerializationCacheableItem(statusWrapper);

        // Unlike single changes, this sends the full filtered snapshot and leaves LastSent
        // unchanged.
        foreach (IHttpChannelContext context in this.ChannelContexts)
        {
            string data = Serialize(context, results);
            context.TxQueue.Enqueue(data);
            context.Wakeup();
        }
    }

    protected override async Task GetFromCacheAsync(IBosMonHttpListenerContext bmARequestContext, IHttpChannelContext bmIChannelCtx, GetFromCacheCallback sendCacheCallback, CancellationToken cancelToken)
    {
        // Ticks are converted to milliseconds by integer division: 1,000,000 ticks / 10,000 = 100
        // ms, so a client with Since >= 100 gets nothing.
        if (group.UtcTimestamp / TimeSpan.TicksPerMillisecond <= bmIChannelCtx.Arugments.Since) return;

        string data = Serialize(bmIChannelCtx, statusWrapper);
        await sendCacheCallback(data, cancelToken).ConfigureAwait(false);
    }

    protected override void CheckRequest(IBosMonHttpListenerContext bmARequestContext, CancellationToken cancelToken)
    {
    }

    /// <summary>
    /// A new serializer is created per call, and the same additional info picks both the object
    /// name and the written fields.
    /// </summary>
    protected override string Serialize(IHttpChannelContext ctx, IBosMonSerializable obj)
    {
        var si = new TelegramSerializationAdditionalInfo(ctx.Arugments.NumericTags, (IList<int>)ctx.Arugments.Extensions);
        IBosMonSerializer serializer = this.writerFactory.CreateInstance();
        return serializer.Serialize(obj, obj.GetSerializedObjectName(si), si);
    }

    // Status item wrapper for serialisation
    private sealed class GroupSnapshot : IBosMonSerializable
    {
        private readonly IResponseGroup group;
        private readonly AccountCachePage channel;

        /// <summary>
        /// Both the group and the owning page are required; a null one throws.
        /// </summary>
        public GroupSnapshot(IResponseGroup g, AccountCachePage c)
        {
            if (g == null) throw new BosMonArgumentNullException();
            if (c == null) throw new BosMonArgumentNullException();

            this.group = g;
            this.channel = c;
        }

        /// <summary>
        /// Filtered on each enumeration via the page's tag check, so accounts excluded now may
        /// appear after a configuration change.
        /// </summary>
        public IEnumerable<IResponseAccount> Accounts()
        {
            foreach (IResponseAccount account in this.group)
            {
                // Test if account matches filter criteria
                if (!this.channel.IsAccountAllowed(account)) continue;

                yield return account;
            }
        }

        /// <summary>
        /// Writes the group timestamp in milliseconds, the group name and the filtered accounts;
        /// the accounts get no additional info.
        /// </summary>
        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Begin();
            writer.Write(ResourceStringLoader.DecodeString(-151793230), this.group.UtcTimestamp / TimeSpan.TicksPerMillisecond);
            writer.Write(ResourceStringLoader.DecodeString(-151790014), this.group.Name);
            writer.Write(ResourceStringLoader.DecodeString(-151789991), (IEnumerable<IBosMonSerializable>)this.Accounts(), (IBosMonSerializationAdditionalInfo)null);
            writer.End();
        }

        /// <summary>
        /// The snapshot takes the group's own object name.
        /// </summary>
        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return this.group.GetSerializedObjectName(additionalInfo);
        }
    }
}
