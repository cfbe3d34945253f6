/*
 * Immutable event data carrying a timestamp, a priority, symbol samples and two flag masks, one to
 * set and one to clear.
 */
using System;

internal sealed class TelegramBatchArgs : EventArgs
{
	public readonly SymbolSample[] Items;

	public readonly int Priority;

	public readonly long Timestamp;

	public readonly uint clearMask;

	public readonly uint setMask;

	public TelegramBatchArgs(long timestamp, uint setMask, uint clearMask, SymbolSample[] items, int priority)
	{
		Timestamp = timestamp;
		this.clearMask = clearMask;
		Items = items;
		Priority = priority;
		this.setMask = setMask;
	}
}
