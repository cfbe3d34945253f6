using System.Collections.Generic;

namespace HttpServer
{
    using Unosquare.Labs.EmbedIO.Constants;

    /// <summary>
    /// Contains useful mime type constants
    /// </summary>
    public static class ContentTypes
    {
        /// <summary>
        /// The text HTML
        /// </summary>
        public const string TEXT_HTML = "text/html";

        /// <summary>
        /// The image PNG
        /// </summary>
        public const string IMAGE_PNG = "image/png";

        /// <summary>
        /// The image GIF
        /// </summary>
        public const string IMAGE_GIF = "image/gif";

        /// <summary>
        /// The image jpeg
        /// </summary>
        public const string IMAGE_JPEG = "image/jpeg";

        /// <summary>
        /// The image SVG
        /// </summary>
        public const string IMAGE_SVG = "image/svg+xml";

        /// <summary>
        /// The image icon
        /// </summary>
        public const string IMAGE_XICON = "image/x-icon";

        /// <summary>
        /// The text
        /// </summary>
        public const string TEXT = "text";

        /// <summary>
        /// The text CSS
        /// </summary>
        public const string TEXT_CSS = "text/css";

        /// <summary>
        /// The text RSS
        /// </summary>
        public const string TEXT_RSS = "text/rss";

        /// <summary>
        /// The text XML
        /// </summary>
        public const string TEXT_XML = "text/xml";

        /// <summary>
        /// The text CSV
        /// </summary>
        public const string TEXT_CSV = "text/csv";

        /// <summary>
        /// The text js
        /// </summary>
        public const string TEXT_JS = "text/javascript";

        /// <summary>
        /// The application/json
        /// </summary>
        public const string APPLICATION_JSON = "application/json";

        /// <summary>
        /// The application/xml
        /// </summary>
        public const string APPLICATION_XML = "application/xml";

        /// <summary>
        /// The application/x-www-form-urlencoded
        /// </summary>
        public const string APPLICATION_FORM_URLENCODED = "application/x-www-form-urlencoded";

        /// <summary>
        /// The application/octet stream.
        /// </summary>
        public const string APPLICATION_OCTETSTREAM = "application/octet-stream";

        /// <summary>
        /// Gets a dictionary of mime types and their extension.
        /// </summary>
        /// <value>The mime types with their extension.</value>
        public static Dictionary<string, string> MimeTypes { get => Unosquare.Labs.EmbedIO.Constants.MimeTypes.DefaultMimeTypes; }
    }
}
