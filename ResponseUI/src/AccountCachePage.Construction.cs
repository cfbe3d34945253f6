using System.Collections.Generic;
using BosMon.Data.Serialization;
using HttpPages.Channels;
using HttpServer;
using ResponseManager;

/// <summary>
/// The status channel's construction: a channel page at the given path in the writer factory's format
/// on the window's configuration and response group, following the group's changes and the statuses'.
/// </summary>
internal sealed partial class AccountCachePage
{
    /// <summary>The channel's arguments: a status channel carries no telegram extensions.</summary>
    public sealed class CacheSession : GenericChannelArguments
    {
        public CacheSession(IBosMonHttpListenerContext context) : base(context) { }

        protected override void InitArguments(IBosMonHttpListenerContext context) { Extensions = new List<int>(); }
    }

    public AccountCachePage(AccessTagConfiguration controller, IResponseGroup group, IBosMonSerializationWriterFactory writerFactory, string url, string contentType)
        : base(url, contentType, context => new CacheSession(context))
    {
        this.controller = controller;
        this.group = group;
        this.writerFactory = writerFactory;
        this.statusWrapper = new GroupSnapshot(group, this);
        group.OnModified += AccountsModified;
        group.ObservableItemModifiedEvent += AccountStatusChanged;
        ((BosMon.Collections.IObservableItem<IResponseStatus>)ResponseManagementPlugin.GetInstance().Statuses).ObservableItemModifiedEvent += CurrentStatusChanged;
    }
}
