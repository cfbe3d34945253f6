/// <summary>
/// Telegram type numbers (<c>ITelegram.Type</c>) as the core's telegram classes declare them.
/// </summary>
internal enum TelegramType_t
{
	Zvei = BosMon.Data.Telegrams.ZveiTelegram.TYPE_ZVEI,
	Dtmf = BosMon.Data.Telegrams.DtmfTelegram.TYPE_DTMF
}
