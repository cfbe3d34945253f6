/*
 * Keeps a running count, sum, minimum and maximum of long samples, so results need no stored
 * sample list. Every result is 0 until the first sample.
 */
using System.Windows.Forms;
using PelneNor;

sealed class RunningStatistics
{
    #region -> fields <-

    private int count;
    private long sum;
    private long min;
    private long max;

    #endregion

    #region -> interface <-

    public RunningStatistics()
    {
        Reset();
    }

    public long Average()
    {
        if (count == 0) return 0;
        // Integer division drops the rest: samples 3 and 4 give 7 / 2 = 3.
        return sum / count;
    }

    public long Minimum()
    {
        if (count == 0) return 0;
        return min;
    }

    public long Maximum()
    {
        if (count == 0) return 0;
        return max;
    }

    public void AddSample(long elapsedTime)
    {
        ++count;
        sum += elapsedTime;
        if (min > elapsedTime)
        {
            min = elapsedTime;
        }
        if (max < elapsedTime)
        {
            max = elapsedTime;
        }
    }

    public void Reset()
    {
        // The minimum starts at long.MaxValue, so the first sample always replaces it.
        count = 0; sum = 0; min = long.MaxValue; max = 0;
    }

    #endregion
}
