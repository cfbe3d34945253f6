using BosMon.Data.Location;
using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// Position of a vehicle, addressed by the vehicle's address.
    /// </summary>
    public sealed class LocationTelegram : Telegram
    {
        public const int TYPE_LOCATION = 10;

        private readonly GeoCoordinates m_coordinates;

        public LocationTelegram(long timestamp, string address, uint flags, int sourceId, GeoCoordinates coordinates, object tag = null)
            : base(timestamp, address, flags, sourceId, tag)
        {
            m_coordinates = coordinates;
        }

        public override int Type
        {
            get { return TYPE_LOCATION; }
        }

        public GeoCoordinates Coordinates
        {
            get { return m_coordinates; }
        }

        protected override void InternalSerializeData(IBosMonSerializationWriter writer, ITelegramSerializationAdditionalInfo additionalInfo)
        {
            writer.Write("latitude", m_coordinates.Latitude);
            writer.Write("longitude", m_coordinates.Longitude);
            base.InternalSerializeData(writer, additionalInfo);
        }
    }
}
