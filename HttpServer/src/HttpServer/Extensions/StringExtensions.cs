namespace HttpServer.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text, or an empty text for null (a missing header).
        /// </summary>
        public static string NotNull(this string value) => value ?? string.Empty;
    }
}
