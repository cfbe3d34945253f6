/// <summary>
/// The names under which a row writes itself and its telegram (the web pages read them).
/// </summary>
internal abstract partial class TelegramRecordBase<T0, T1>
{
    protected const string KW_TYPE = "type";
    protected const string KW_ADDR = "addr";
    protected const string KW_TIMESTAMP = "timestamp";
    protected const string KW_FG_COLOUR = "fgColour";
    protected const string KW_BG_COLOUR = "bgColour";
    protected const string KW_IS_TELEGRAM_OBJECT = "isTelegramObject";
    protected const string KW_SOURCE_DESC = "sourceDesc";
}
