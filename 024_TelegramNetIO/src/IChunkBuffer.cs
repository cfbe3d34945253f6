/// <summary>
/// Chunked byte reader; Advance takes a count rather than reading chunks itself.
/// </summary>
internal interface IChunkBuffer
{
    byte[][] ReadChunks();
    void Advance(int count);
}
