using BosMon.Data.Location;
using TetraInput.Models;

/// <summary>
/// Asks the terminal for its GPS position; the reply line holds latitude and longitude (decimal degrees), then
/// the time of the fix.
/// </summary>
internal sealed class GpsCoordinatesResponse : CommandProcessorBase, IGPSCoordinates, IATBase
{
    public GpsCoordinatesResponse(bool retained) : base(retained)
    {
    }

    public string Time { get; private set; }

    public GeoCoordinates Coordinates { get; private set; } = GeoCoordinates.Empty;

    public override string GetName() => "READ_GPSINFO";

    protected override string GetRequiredPrefix() => "READ_GPSINFO";

    public override string GetVersion() => "READ_GPSINFO";

    protected override OperationStatus ExecuteCommand(string response)
    {
        string[] fields = AtResponseBase.SplitTrimmed(response);
        Coordinates = GeoCoordinates.FromString(fields[0], fields[1]);
        Time = fields.Length > 2 ? fields[2] : null;
        return MarkProcessed();
    }
}
