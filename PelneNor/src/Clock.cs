/*
 * Supplies a monotonic count of TimeSpan ticks (100 ns each), measured from when this class first
 * initializes.
 */
using System.Diagnostics;

static class Clock
{
    #region Statics
    private static readonly Stopwatch stopWatch = Stopwatch.StartNew();

    // Return the current tick value
    public static long ElapsedTicks()
    {
        return (Clock.stopWatch.Elapsed.Ticks);
    }
    #endregion
}
