using System;

/// <summary>Request the host's monitored source hands to the database loop.</summary>
internal enum RequestState
{
    None,
    Start,
    Stop
}

/// <summary>Connection state changes of a TelegramStore.</summary>
internal delegate void StateChangedHandler(object sender, FilterChangedEventArgs e);

sealed partial class FilterChangedEventArgs
{
    /// <summary>
    /// The store raises Connecting, Connected and Disconnected; the monitor reads the same three
    /// as STARTED, RESUMED and STOPPED.
    /// </summary>
    public enum FilterChange
    {
        Disconnected,
        Connecting,
        Connected,
        STOPPED = Disconnected,
        STARTED = Connecting,
        RESUMED = Connected
    }
}

/// <summary>
/// Type codes of the TelegramType column, as TelegramStore writes them.
/// </summary>
internal enum TelegramType
{
    FMS = 1,
    ZVEI = 2,
    ZVEI_DTMF = 3,
    POCSAG = 4
}

/// <summary>
/// Flag bit of telegrams that come from the storage (database or cache), not from a live source:
/// the monitor never stores them again, and the alarm and popup parts skip them.
/// </summary>
[Flags]
internal enum TelegramFlags : uint
{
    TELEGRAM_FROMDB = 0x10000000u
}

/// <summary>Column names of the telegram table.</summary>
internal static class SBRTdbContents
{
    public const string COLNAME_ID = "SourceId";
    public const string COLNAME_TYPE = "TelegramType";
    public const string COLNAME_TIMESTAMP = "UnixTimestamp";
    public const string COLNAME_EXTENSIONS = "Extensions";
    public const string COLNAME_ADDRESSES = "Address";
    public const string COLNAME_FLAGS = "Flags";
    public const string COLNAME_TEXT = "Msg";
}

/// <summary>Column ordinals of one reader, resolved once by TelegramDataReader.MapColumns.</summary>
internal sealed class RecordMapper
{
    public readonly int Id, Type, Timestamp, Extensions, Addresses, Flags, Text;

    public RecordMapper(int id, int type, int timestamp, int extensions, int addresses, int flags, int text)
    {
        Id = id;
        Type = type;
        Timestamp = timestamp;
        Extensions = extensions;
        Addresses = addresses;
        Flags = flags;
        Text = text;
    }
}
