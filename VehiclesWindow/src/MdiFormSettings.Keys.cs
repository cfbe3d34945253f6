sealed partial class MdiFormSettings
{
    /// <summary>
    /// The window's entries (groups and free panels) live in sections "Entry0", "Entry1", ...;
    /// their count is stored under "EntryCount".
    /// </summary>
    const string BOOKMARK_SECTION_PREFIX = "Entry";
    const string BOOKMARK_COUNT_KEY = "EntryCount";

    const string CONFIGURATION_LOG_NAME = "VehiclesWindow";
    const string LOG_SOURCE = nameof(MdiFormSettings);
    const string FAIL_LOAD_BOOKMARKS = nameof(FAIL_LOAD_BOOKMARKS) + ": ";
}
