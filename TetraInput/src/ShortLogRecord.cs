/// <summary>
/// Predstavlja kratak zapis koji nosi samo naziv i opis.
/// </summary>
internal sealed class ShortLogRecord : NamedItemBase
{
    /// <inheritdoc/>
    public override string GetResponsePrefix() => StringTable.GetString2(444648669);

    /// <inheritdoc/>
    protected override string GetQueryCommand() => StringTable.GetString2(444647562);
}
