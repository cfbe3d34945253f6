namespace Webbrowser
{
    public static class UriExtensions
    {
        /// <summary>
        /// An address without a protocol ("localhost:8080/page") gets "http://" in front.
        /// </summary>
        public static string WithProtocolBoundInto(this string uri) => uri.Contains("://") ? uri : "http://" + uri;
    }
}
