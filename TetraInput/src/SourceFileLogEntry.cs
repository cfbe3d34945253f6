using System;
using BosMon.Exceptions;

/// <summary>
/// Predstavlja zapis koji se odnosi na izvornu datoteku.
/// </summary>
internal sealed class SourceFileLogEntry : OperationBase
{
    /// <summary>
    /// Naziv izvorne datoteke.
    /// </summary>
    public readonly string sourceFileName;

    public SourceFileLogEntry(string fileName) : base(false)
    {
        // A null name is rejected with the library's own argument exception before any trimming.
        sourceFileName = fileName ?? throw new BosMonArgumentNullException(StringTable.GetString2(444650076));
        if(sourceFileName.EndsWith(StringTable.GetString2(444649902)))
        {
            // The end is cut by two characters regardless of the suffix's length, so the removed
            // part must be two characters long.
            sourceFileName = sourceFileName.Substring(0, sourceFileName.Length - 2);
        }
    }

    /// <inheritdoc/>
    public override string GetName() => StringTable.GetString2(444649911) + sourceFileName;

    /// <inheritdoc/>
    public override string GetVersion()
    {
        return sourceFileName;
    }
}
