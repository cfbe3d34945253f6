/*
 * Contract for resolving a text into a BosMon ILocation.
 */
using BosMon.Data.Location;

namespace TelegramInformation.Location
{
    public interface ILocationManager
    {
        ILocation GetLocation(string text);
    }
}
