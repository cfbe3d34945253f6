/*
 * Enumerations for the weather plug-in: change actions, combinable warning groups and severity
 * levels.
 */
using System;

namespace WeatherInformation
{
    public enum ObservedIdsModifiedAction
    {
        Add = 0,
        Remove = 1,
    }

    /// <summary>
    /// Bit flags combine, e.g. Wind | Rain is 10.
    /// </summary>
    [Flags]
    public enum WeatherWarningGroup
    {
        None = 0,
        Thunderstorm = 1,
        Wind = 2,
        Tornado = 4,
        Rain = 8,
        Hail = 16,
        Snowfall = 32,
        Snowdrift = 64,
        Fog = 128,
        Frost = 256,
        Glaze = 512,
        Thaw = 1024,
        Heat = 2048,
    }

    public enum WeatherWarningSeverity
    {
        None = 0,
        Minor = 1,
        Moderate = 2,
        Severe = 3,
        Extreme = 4,
    }

    public enum WeatherWarningsModifiedAction
    {
        Add = 0,
        Remove = 1,
        New = 2,
        Obsolete = 3,
        /// <summary>
        /// Clear aliases Obsolete, so both equal 3.
        /// </summary>
        Clear = Obsolete,
    }
}
