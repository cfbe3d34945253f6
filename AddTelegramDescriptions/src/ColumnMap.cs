using System.Collections.Generic;

/// <summary>
/// Column name to ordinal of a query result.
/// </summary>
internal sealed class ColumnMap : Dictionary<string, int>
{
}
