sealed class TelegramPartAdder : ChunkedFileReader
{
    protected override void ProcessChunk(string chunk)
    {
        // Each chunk becomes exactly one record, added in read order.
        DeviceRecord record = new DeviceRecord(chunk);
        GetItems().Add(record);
    }
}
