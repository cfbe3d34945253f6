/// <summary>
/// Telegram flag bits the decoders and filters set (<c>Telegram.SetFlag</c>); Repeat is the bit 1 that marks a repetition
/// everywhere in the program.
/// </summary>
internal enum TelegramFlags : uint
{
	Repeat = 1,
	Mixed = 4,
	Forwarded = 0x1000,
	RepeatRequestHint = 0x2000
}
