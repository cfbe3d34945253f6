using BosMon.Exceptions;

/// <summary>
/// Zusammenfassung für CommandLoader.
/// </summary>
sealed class CommandLoader
  : SectionFileParser
{
    /// <summary>
    /// The section name comes from a resource string. Only lines inside that section reach
    /// ParseLine.
    /// </summary>
    public CommandLoader()
    {
        SetSectionName(ResourceStrings.GetString(401562246));
    }

    /// <summary>
    /// Liest einen Datensatz aus einer Zeile.
    /// </summary>
    /// <param name="line">Eine Zeile der Datei.</param>
    override protected void ParseLine(string line)
    {
        // Each line becomes one ShortAddress. A line that its constructor rejects throws out of
        // this method.
        ShortAddress desc = new ShortAddress(line);
        GetItems().Add(desc);
    }
}
