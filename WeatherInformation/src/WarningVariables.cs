/*
 * Exposes a single weather warning's fields as named text variables, looked up by name through
 * TryGetValue. The section argument is not used. Each known name returns true, and yields an empty
 * string when no warning was given. An unknown name returns false with a null value. Times are
 * converted from UTC to local time before they are formatted.
 */
using BosMon.Data;
using BosMon.Data.Variables;
using WeatherInformation;

internal sealed class WarningVariables : NamedVariablesCollection
{
    private IWeatherWarning warning;
    
    public WarningVariables(IWeatherWarning warning) : base("WeatherWarning")
    {
        this.warning = warning;
    }
    
    public override bool TryGetValue(string section, string name, out string value)
    {
        switch (name)
        {
        case "HEADLINE":
            value = (warning == null ? string.Empty : warning.Headline);
            return true;
        case "AREADESC":
            value = (warning == null ? string.Empty : warning.AreaDescription);
            return true;
        case "DESCRIPTION":
            value = (warning == null ? string.Empty : warning.Description);
            return true;
        // Both names give the same result: month/day/year without leading zeros.
        case "ONSET_DATE":
        case "ONSET_DAY":
            value = (this.warning == null ? string.Empty : this.warning.UtcOnset.ToLocalTime().ToString("M/d/yyyy"));
            return true;
        case "ONSET_TIME":
            // The hour, minutes and AM/PM, e.g. 3:45 PM for 15:45.
            value = (this.warning == null ? string.Empty : this.warning.UtcOnset.ToLocalTime().ToString("h:mm tt"));
            return true;
        case "ONSET_SECONDS":
            // Ticks count 100-nanosecond units, so dividing by 10,000,000 gives whole local
            // seconds since year one; for example, 25,000,000 ticks becomes 2.
            value = (this.warning == null ? string.Empty : (this.warning.UtcOnset.ToLocalTime().Ticks / 10000000L).ToString());
            return true;
        case "EXPIRES_DATE":
        case "EXPIRES_DAY":
            value = (this.warning == null ? string.Empty : this.warning.UtcExpires.ToLocalTime().ToString("M/d/yyyy"));
            return true;
        case "EXPIRES_TIME":
            value = (this.warning == null ? string.Empty : this.warning.UtcExpires.ToLocalTime().ToString("h:mm tt"));
            return true;
        case "EXPIRES_SECONDS":
            value = (this.warning == null ? string.Empty : (this.warning.UtcExpires.ToLocalTime().Ticks / 10000000L).ToString());
            return true;
        case "GROUP":
            value = (warning == null ? string.Empty : warning.GetGroup());
            return true;
        case "SEVERITY":
            value = (warning == null ? string.Empty : warning.GetSeverity());
            return true;
        }
        // Only names with no case reach here, and the null value keeps them apart from the empty
        // strings returned for a missing warning.
        value = null;
        return false;
    }
}
