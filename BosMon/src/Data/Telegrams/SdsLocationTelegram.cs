using BosMon.Data.Location;
using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams
{
    /// <summary>
    /// SDS carrying a position report.
    /// </summary>
    public sealed class SdsLocationTelegram : SdsTelegram
    {
        public const int TYPE_SDS_LOCATION = 8;

        private readonly GeoCoordinates m_coordinates;

        public SdsLocationTelegram(long timestamp, string from, string to, uint flags, int sourceId, GeoCoordinates coordinates, object tag)
            : base(timestamp, from, to, flags, sourceId, tag)
        {
            m_coordinates = coordinates;
        }

        public override int Type
        {
            get { return TYPE_SDS_LOCATION; }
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
