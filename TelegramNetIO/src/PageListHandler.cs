/*
 * Answers GET requests with the notification sections the requesting account may fully access,
 * written as XML or JSON depending on how the URL ends. The handler itself is the serializable
 * root. HandleGet gathers PageItem objects into a PageItemCollectionInfo and hands it to the
 * writer. The writer then calls back GetSerializedData, which writes the collection, and each item
 * writes its single name field.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using BosMon.Data.Serialization;
using HttpPages.Handlers;
using HttpServer;

internal sealed class PageListHandler : ApiPage, IBosMonSerializable
{
    private TelegramBridge _plugin;

    public PageListHandler(TelegramBridge plugin)
    {
        _plugin = plugin ?? throw new BosMon.Exceptions.BosMonArgumentNullException();
    }

    public override async System.Threading.Tasks.Task<HttpStatusCode?> HandleGet(IBosMonHttpListenerContext context, CancellationToken cancellation)
    {
        StringBuilder sb = new StringBuilder();
        string contenttype;
        IBosMonSerializationWriter writer;
        // Matching uses the full request URL, so a query string after the suffix makes neither
        // branch match and the request returns InternalServerError.
        if (context.Request.Url.ToString().EndsWith(StringTable.wa(757336530)))
        {
            contenttype = StringTable.wa(757342955);
            writer = new BosMonXmlSerializationWriter(BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.PREFIX_AND_SUFFIX);
            // Only the XML branch puts a leading line in the buffer before serialization; JSON
            // output starts directly with the serialized object.
            sb.AppendLine(StringTable.wa(757349052));
        }
        else if (context.Request.Url.ToString().EndsWith(StringTable.wa(757336514)))
        {
            contenttype = StringTable.wa(757340825);
            writer = new BosMonJsonSerializationWriter(false, 0);
        }
        else
        {
            return HttpStatusCode.InternalServerError;
        }

        // The capacity is the total section count, an upper bound because inaccessible sections
        // are left out. The foreach casts every section to NotificationTemplate, so any other
        // section type would throw an InvalidCastException here.
        List<IBosMonSerializable> items = new List<IBosMonSerializable>(_plugin.GetConfigStore().GetSections().Length);
        foreach (NotificationTemplate template in _plugin.GetConfigStore().GetSections())
            if (context.Account != null && context.Account.CheckPath(StringTable.wa(757342338) + template.GetLabel() + StringTable.wa(757336497)) == BosMon.UserManagement.AccessResult.NoLimits)
                items.Add(new PageItem(template.GetLabel()));
        // The root object name is empty; the items are written under a fixed key inside
        // GetSerializedData.
        writer.Serialize(this, GetSerializedObjectName(null), sb, new PageItemCollectionInfo(items));

        await context.RespondAsync(sb.ToString(), contenttype, cancellation).ConfigureAwait(false);

        return HttpStatusCode.OK;
    }

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo serializationinfo)
    {
        // serializationinfo is expected to be the PageItemCollectionInfo passed from HandleGet.
        // The items are written as an enumerable, so each PageItem serializes itself through its
        // own GetSerializedData.
        PageItemCollectionInfo info = serializationinfo as PageItemCollectionInfo;
        writer.Begin();
        writer.Write(StringTable.wa(757345243), (IEnumerable<IBosMonSerializable>)info.GetItems(), serializationinfo);
        writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo serializationinfo)
    {
        return string.Empty;
    }

    private sealed class PageItem : IBosMonSerializable
    {
        public readonly string Name;

        public PageItem(string name)
        {
            Name = name;
        }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo serializationinfo)
        {
            writer.Begin();
            writer.Write(StringTable.wa(757349186), Name);
            writer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo serializationinfo)
        {
            return StringTable.wa(757347450);
        }
    }

    /// <summary>
    /// Only carries the filtered list from HandleGet to GetSerializedData, and reports itself as
    /// non-numeric.
    /// </summary>
    private sealed class PageItemCollectionInfo : IBosMonSerializationAdditionalInfo
    {
        private ICollection<IBosMonSerializable> _items;

        public PageItemCollectionInfo(ICollection<IBosMonSerializable> items)
        {
            _items = items;
        }

        public ICollection<IBosMonSerializable> GetItems()
        {
            return _items;
        }

        public bool Numeric => false;
    }
}
