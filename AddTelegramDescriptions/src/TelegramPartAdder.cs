/// <summary>
/// Built with 581 for the base reader; each chunk it delivers becomes a DeviceRecord added to the
/// items.
/// </summary>
sealed class TelegramPartAdder : ChunkedFileReader
{
    public TelegramPartAdder() : base(581) { }

    protected override void ProcessChunk(string chunk)
    {
        DeviceRecord record = new DeviceRecord(chunk);
        GetItems().Add(record);
    }
}
