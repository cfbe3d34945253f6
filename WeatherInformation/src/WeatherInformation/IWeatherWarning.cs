/*
 * Read-only contract for one weather warning: UTC timing, text fields, severity and group, plus
 * string accessors for group, severity and cell name.
 */
using System;

namespace WeatherInformation
{
    public interface IWeatherWarning
    {
        DateTime UtcTimestamp { get; }

        string CellId { get; }

        DateTime UtcOnset { get; }

        DateTime UtcExpires { get; }

        string Headline { get; }

        string Description { get; }

        string AreaDescription { get; }

        string Urgency { get; }

        WeatherWarningSeverity Severity { get; }

        WeatherWarningGroup Group { get; }

        string GetGroup();

        string GetSeverity();

        string GetCellName();
    }
}
