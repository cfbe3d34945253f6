using BosMon.Data.Serialization;
using HttpPages.Handlers;
using HttpServer;

/// <summary>
/// The settings page's construction: answers with the given content type, the data written by the
/// writer factory.
/// </summary>
internal sealed partial class SerializingApiPage
{
    /// <summary>The page takes no arguments.</summary>
    public sealed class ApiRequest : ArgumentsParser
    {
        public ApiRequest(IBosMonHttpListenerContext context) { }
    }

    public SerializingApiPage(string format, IBosMonSerializationWriterFactory writerProvider, TaggedSerializable data)
        : base(context => new ApiRequest(context))
    {
        this.format = format;
        this.writerProvider = writerProvider;
        this.pageData = data;
    }
}
