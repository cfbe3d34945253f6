/*
 * Chooses whether a week is counted within its year or its month.
 */
namespace TimeFilter.Filter
{
    public enum WeekTypes
    {        
        WeekOfYear,
        WeekOfMonth        
    }
}
