/*
 * Keeps one process-wide IMonitoredSourcesManager: SetInstance must run once before any
 * GetInstance call, which throws while nothing is set.
 */
using BosMon.Exceptions;

namespace BosMon.Data
{
    public class MonitoredSourcesManager
    {
        private static IMonitoredSourcesManager s_instance;

        public static IMonitoredSourcesManager GetInstance()
        {
            if (s_instance == null)
            {
                throw new BosMonIllegalStateException("MonitoredSourcesManager is not set.");
            }
            return s_instance;
        }

        public static void SetInstance(IMonitoredSourcesManager value)
        {
            // Any second registration throws, but passing null leaves the slot empty, so a later
            // SetInstance still succeeds.
            if (s_instance != null)
            {
                throw new BosMonInternalException("Instance already set");
            }
            s_instance = value;
        }
    }
}
