/// <summary>
/// Names the storage uses towards the host: the telegram processor it listens to (registered by
/// the host under this name) and the group of its config pages and monitored source.
/// </summary>
internal static class Constants
{
    public const string StorageProcessorUid = "TelegramEventProcessor";
    public const string MenuGroupName = "TelegramStorage";
}

/// <summary>
/// Texts of the part by name. The texts are not in the repository: each returns its own name.
/// </summary>
internal static class Texts
{
    public static string Error_NoTelegramEventProcessir => nameof(Error_NoTelegramEventProcessir);
    public static string Error_ErrorUpdateDatabase => nameof(Error_ErrorUpdateDatabase);
    public static string Error_ErrorApiSubscribe => nameof(Error_ErrorApiSubscribe);
    public static string Error_ErrorApiCreateSubscription => nameof(Error_ErrorApiCreateSubscription);
    public static string WaitDialog_UtcOffsetApi => nameof(WaitDialog_UtcOffsetApi);
    public static string OptionPage_Db_Caption => nameof(OptionPage_Db_Caption);
    public static string OptionPage2_Db_Caption => nameof(OptionPage2_Db_Caption);
}

/// <summary>
/// Log source and event names of the storage's log lines.
/// </summary>
internal static class BosMonLogConstants
{
    public const string SOURCE_STORAGE = "TelegramStorage";
    public const string EVENT_LOADING = nameof(EVENT_LOADING);
    public const string EVENT_STORAGE_INIT = nameof(EVENT_STORAGE_INIT);
}

/// <summary>
/// Accessor for the part's hidden strings. Their text is not in the source, so each id stands for
/// itself as "S" + id.
/// </summary>
internal static class StringTable
{
    internal static string Get(int id) => "S" + id;
    internal static string kv(int id) => "S" + id;
}
