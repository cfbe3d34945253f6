/// <summary>
/// Plain mutable struct holding four edge values and a spacing value, all integers.
/// </summary>
internal struct MetricsBlock
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public int Spacing;
}
