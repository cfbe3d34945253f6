/// <summary>
/// Telegram flag bits the popups read: an FMS telegram with flag 2 carries a text message besides its status.
/// </summary>
internal static class TelegramFlags
{
    public const uint FmsTelegramStatusText = 2;
}
