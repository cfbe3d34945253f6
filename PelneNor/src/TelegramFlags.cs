/// <summary>
/// Telegram flag bits the decoders and filters set (<c>Telegram.SetFlag</c>): Forwarded is the bit 1 that marks a repetition
/// everywhere in the program; the POCSAG decoder sets RepeatRequestHint (check bits good) or Repeat (check bits bad).
/// </summary>
internal enum TelegramFlags : uint
{
	Repeat = 0x200000,
	Mixed = 4,
	Forwarded = 1,
	RepeatRequestHint = 0x100000
}
