using BosMon.Data.Location;

namespace TetraInput.Models;

/// <summary>
/// One cell the radio reports: location area, carrier frequency (MHz), RSSI (raw and in dBm where known) and the
/// last field of the report.
/// </summary>
public sealed class CellInformation
{
    public CellInformation(int locationArea, float frequency, int rssi, int? rssiDbm, int value)
    {
        LocationArea = locationArea;
        Frequency = frequency;
        Rssi = rssi;
        RssiDbm = rssiDbm;
        Value = value;
    }

    public int LocationArea { get; }

    public float Frequency { get; }

    public int Rssi { get; }

    public int? RssiDbm { get; }

    public int Value { get; }
}

/// <summary>
/// A cell together with where the radio was when it reported it.
/// </summary>
public sealed class CellAndLocationInformation
{
    public CellAndLocationInformation(CellInformation cellInformation, GeoCoordinates coordinates)
    {
        CellInformation = cellInformation;
        Coordinates = coordinates;
    }

    public CellInformation CellInformation { get; }

    public GeoCoordinates Coordinates { get; }
}
