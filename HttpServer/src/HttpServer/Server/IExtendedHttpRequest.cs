using System.IO;
using HttpServer.Server.FormDecoders;

namespace HttpServer.Server
{
    /// <summary>
    /// Request members for building up and decoding the body.
    /// </summary>
    public interface IExtendedHttpRequest
    {
        Stream Body { get; set; }
        /// <summary>Content length can be set by client use ContentLength property instead</summary>
        int ContentLength { get; set; }
        /// <summary>
        /// Used for ParsingHandlers, they can modify content type to be whatever they'd like.
        /// </summary>
        string ExtendedContentType { get; set; }
        /// <summary>
        /// True if whole body has been received.
        /// </summary>
        bool BodyIsComplete { get; }
        HttpParam Param { get; }
        void Clear();
        int AddToBody(byte[] bytes, int offset, int length);
        /// <summary>
        /// A decoder such as FastXmlDecoder returns null for an empty body or a content type it
        /// cannot parse.
        /// </summary>
        void DecodeBody(FormDecoderProvider providers);
        byte[] GetBody();
    }
}
