namespace TelegramFilter
{
    /// <summary>
    /// Texts the filter items put together in their ToString display.
    /// </summary>
    public static class TelegramFilter
    {
        public const string FILTER_SHOW_PREFIX = ": ";
        public const string FILTER_HIDE_TEXT = "!";
        public const string FILTER_ANY_TEXT = "*";
        // two characters long: ToString cuts the last one off
        public const string FILTER_SEPERATOR_SHORT_TEXT = ", ";
    }
}
