using BosMon.Data.Serialization;
using HttpPages.Channels;

/// <summary>
/// An outbound queue's page: a channel page at the request path "/" + its name, in the writer factory's format, sending the
/// telegrams that pass the queue's sources and filters; XML pages wrap them in one root element.
/// </summary>
sealed partial class TelegramChannelPage2
{
    private const string XmlHeaderTxtTags = HttpPages.Handlers.HttpPageBase.XML_HELLO + "<Telegrams>\r\n";
    private const string XmlHeaderNumTags = XmlHeaderTxtTags;
    private const string XmlFooterTxtTags = "</Telegrams>\r\n";
    private const string XmlFooterNumTags = XmlFooterTxtTags;

    public TelegramChannelPage2(NotificationTemplate filter, string name, IBosMonSerializationWriterFactory serializerFactory)
        : base("/" + name, serializerFactory.Name == UrlRoutines.s_suggestedUrlParams["XML"] ? "text/xml" : "application/json", context => new GenericChannelArguments(context))
    {
        m_telegramFilter = filter;
        m_serializerFactory = serializerFactory;
    }
}
