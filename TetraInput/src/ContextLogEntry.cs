using System.Collections.Generic;

/// <summary>
/// Predstavlja zapis dnevnika koji uz vreme i tip nosi i stanje veze.
/// </summary>
internal sealed class ContextLogEntry : NumberPair
{
    /// <summary>
    /// Stanje veze na koje se zapis odnosi.
    /// </summary>
    public readonly IConnectionState Context;

    /// <summary>
    /// The time and type go to the base pair; the connection state is kept as given.
    /// </summary>
    public ContextLogEntry(long time, int type, IConnectionState context) : base(time, type)
    {
        Context = context;
    }

    /// <inheritdoc/>
    public override List<string> ToStringList()
    {
        List<string> list = base.ToStringList();
        // Context must not be null here, since ToString is called on it directly.
        list.Add(Context.ToString());
        return list;
    }
}
