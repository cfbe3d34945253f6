/*
 * Names the two modes a time filter can use: Absolute and Distance.
 */
namespace TimeFilter.Filter
{
    public enum TIME_FILTER_MODE
    {
        Absolute,
        Distance
    }
}
