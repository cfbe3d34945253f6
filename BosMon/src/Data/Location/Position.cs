using System;

namespace BosMon.Data.Location
{
    /// <summary>
    /// Last known coordinates of an address; UpdateCoordinates replaces time, flags and
    /// coordinates together and raises PositionModifiedEvent.
    /// </summary>
    public class Position
    {
        private readonly string m_address;
        private long m_timestamp;
        private uint m_flags;
        private GeoCoordinates m_coordinates;

        public event EventHandler PositionModifiedEvent;

        public Position(string address, long utcTimestamp, uint flags, GeoCoordinates coordinates)
        {
            m_address = address;
            m_timestamp = utcTimestamp;
            m_flags = flags;
            m_coordinates = coordinates;
        }

        /// <summary>
        /// Type code: 0 for a plain position.
        /// </summary>
        public virtual int Type
        {
            get { return 0; }
        }

        public string Address
        {
            get { return m_address; }
        }

        public long Timestamp
        {
            get { return m_timestamp; }
        }

        public uint Flags
        {
            get { return m_flags; }
        }

        public GeoCoordinates Coordinates
        {
            get { return m_coordinates; }
        }

        public bool IsFlagSet(uint flag)
        {
            return (m_flags & flag) == flag;
        }

        public void UpdateCoordinates(long utcTimestamp, uint flags, GeoCoordinates coordinates)
        {
            m_timestamp = utcTimestamp;
            m_flags = flags;
            m_coordinates = coordinates;
            PositionModifiedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
