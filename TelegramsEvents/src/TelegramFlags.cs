/// <summary>
/// Telegram flag bits the alarm descriptions read: an FMS telegram with flag 2 carries a text message instead of a status.
/// </summary>
internal static class TelegramFlags
{
    public const uint STATUS_TELEGRAM = 2;
}
