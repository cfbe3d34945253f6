/*
 * Holds a numeric stamp and the license-data key that ParseLimits reads.
 */
using BosMon.Utils;

namespace TetraInput
{
    internal sealed class BuildConstants
    {
        public static long BuildStamp = 1794734966L;
        public static string ConfigKey = StringTable.GetString2(444650482);
    }
}
