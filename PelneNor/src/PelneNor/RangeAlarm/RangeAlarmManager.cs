/*
 * Static entry points that build RangeAlarmMonitor handlers, either from a configuration object or
 * from explicit values, and validate range alarm settings.
 */
using System;

namespace PelneNor.RangeAlarm
{
    public class RangeAlarmManager
    {
        public static IRangeAlarmHandler CreateHandler(int sourceId, int monitoredSourceId,
            RangeAlarmConfiguration configuration)
        {
            return new RangeAlarmMonitor(sourceId, monitoredSourceId, configuration);
        }

        public static IRangeAlarmHandler CreateHandler(int sourceId, int monitoredSourceId,
            int timeout, int numTelegrams, string[] addresses)
        {
            return new RangeAlarmMonitor(sourceId, monitoredSourceId, timeout, numTelegrams, addresses);
        }

        /// <summary>
        /// Only timeout and numTelegrams are examined, and each must be at least 1. sourceId and
        /// addresses are ignored, so null or empty address lists pass. On success the message is
        /// empty.
        /// </summary>
        public static bool CheckConfiguration(int sourceId, int timeout, int numTelegrams, string[] addresses,
            out string message)
        {
            if (timeout <= 0)
            {
                message = "Timeout must be greater than 0";
                return false;
            }

            if (numTelegrams <= 0)
            {
                message = "NumTelegrams must be greater than 0";
                return false;
            }

            message = String.Empty;
            return true;
        }

        /// <summary>
        /// Passes 0 as sourceId, which the check does not use. A null configuration fails when its
        /// properties are read.
        /// </summary>
        public static bool CheckConfiguration(RangeAlarmConfiguration configuration, out string message)
        {
            return CheckConfiguration(0, configuration.Timeout, configuration.NumTelegrams, configuration.Addresses,
                out message);
        }
    }
}
