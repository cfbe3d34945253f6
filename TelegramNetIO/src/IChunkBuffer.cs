/// <summary>
/// Chunked byte reader; CreateChunks takes a count rather than reading chunks itself.
/// </summary>
internal interface IChunkBuffer
{
    byte[][] ReadChunks();
    void CreateChunks(int count);
    string TransformPayload(string password, string additionalPassword, string payload);
}
