using BosMon.Exceptions;

/// <summary>
/// Zusammenfassung für StatusLoader.
/// </summary>
sealed class StatusLoader
  : ChunkedFileReader
{
    public StatusLoader() : base(515) { }

    /// <summary>
    /// Liest den Inhalt einer Beschreibung.
    /// </summary>
    /// <param name="line">Eine Beschreibung.</param>
    override protected void ProcessChunk(string line)
    {
        // Each chunk becomes one RecordEntry and is appended in reading order.
        RecordEntry desc = new RecordEntry(line);
        GetItems().Add(desc);
    }
}
