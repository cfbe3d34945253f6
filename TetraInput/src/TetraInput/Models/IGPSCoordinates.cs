/*
 * Location reading that pairs a time string with geographic coordinates.
 */
using BosMon.Data.Location;

namespace TetraInput.Models;

public interface IGPSCoordinates
{
	string Time { get; }

	GeoCoordinates Coordinates { get; }
}
