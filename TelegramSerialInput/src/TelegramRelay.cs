using System;
using BosMon.Data;

/// <summary>
/// The line parser of the status sources (TelegramSource), written from its caller: it hands each received line to a
/// POCSAG decoder over the source's settings and passes the decoded telegrams on.
/// </summary>
internal sealed class TelegramRelay : IOutputSink
{
	private readonly PocsagDecoder decoder;

	public TelegramRelay(BasicSettings settings)
	{
		decoder = new PocsagDecoder(settings);
	}

	public void AddTelegramHandler(EventHandler<TelegramEventArgs> handler) => decoder.TelegramReceived += handler;

	public void RemoveTelegramHandler(EventHandler<TelegramEventArgs> handler) => decoder.TelegramReceived -= handler;

	public void AddData(string line) => decoder.ProcessMessage(line);

	event EventHandler<TelegramEventArgs> IOutputSink.Telegram { add => AddTelegramHandler(value); remove => RemoveTelegramHandler(value); }

	void IOutputSink.SendTestTelegram(string line) => AddData(line);
}
