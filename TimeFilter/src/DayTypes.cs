/*
 * Names the ways a day can be counted: within a year, week or month.
 */
using System;

namespace TimeFilter.Filter
{
    public enum DayTypes
    {        
        DayOfYear,
        DayOfWeek,
        DayOfMonth,
        WeekDayOfMonth
    }
}
