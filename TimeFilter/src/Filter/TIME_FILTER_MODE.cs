namespace TimeFilter.Filter
{
    /// <summary>
    /// What a time filter list is for: times in which telegrams are let through (include),
    /// or times at which something is triggered (exclude, checked with IsExactMatching).
    /// </summary>
    public enum TIME_FILTER_MODE
    {
        TIME_FILTER_MODE_INCLUDE,
        TIME_FILTER_MODE_EXCLUDE
    }
}
