/*
 * Holds one FMS status record: a timestamp, status byte, info byte, flag word and an attached
 * FmsStatusDescription, all supplied through the constructor. Timestamp, Status and Info cannot
 * change after construction, while Flags and Description can be replaced later. The info byte also
 * carries the transmission direction, which GetDirection extracts.
 */
using BosMon.Data.Descriptions;

namespace FmsStatusStorage.Core
{
    /// <summary>
    /// Represents a fms status transaction.
    /// </summary>
    public sealed class FmsStatusItem : IFmsStatusItem
    {
        private long mTimestamp;
        private byte mStatus;
        private byte mInfo;
        private uint mFlags;
        private FmsStatusDescription mDescription;

        /// <summary>
        /// Single-bit masks meant to be OR-ed into the flag word: bits 27, 28 and 29 are
        /// 0x08000000, 0x10000000 and 0x20000000.
        /// </summary>
        public const uint FLAG_IS_INITIAL_STATUS = (uint)1 << 27;
        public const uint FLAG_IS_FROM_LOGFILE = (uint)1 << 28;
        public const uint FLAG_IS_SHOWN = (uint)1 << 29;
        /// <summary>
        /// Bits 1 and 2, i.e. 0x2 and 0x4.
        /// </summary>
        public const uint FLAG_IS_AUTO_GENERATED = (uint)1 << 1;
        public const uint FLAG_IS_MANUAL_GENERATED = (uint)1 << 2;
        /// <summary>
        /// The direction is encoded in bit 1 of the info byte, which GetDirection reads.
        /// </summary>
        public const byte INFO_DIRECTION_FROM_VEHICLE = 0x0;
        public const byte INFO_DIRECTION_TO_VEHICLE = 0x2;

        /// <summary>
        /// Creates the fms status transaction.
        /// </summary>
        public FmsStatusItem(long timestamp, byte status, byte info, uint flags, FmsStatusDescription description)
        {
            mTimestamp = timestamp;
            mStatus = status;
            mInfo = info;
            mFlags = flags;
            mDescription = description;
        }

        /// <summary>
        /// Gets the fms status description.
        /// </summary>
        public FmsStatusDescription Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                mDescription = value;
            }
        }

        public long Timestamp
        {
            get
            {
                return mTimestamp;
            }
        }

        public byte Status
        {
            get
            {
                return mStatus;
            }
        }

        public byte Info
        {
            get
            {
                return mInfo;
            }
        }

        public uint Flags
        {
            get
            {
                return mFlags;
            }
            // Replaces the whole flag word; to set or clear one bit, callers combine the current
            // Flags with the FLAG_ masks themselves.
            set
            {
                mFlags = value;
            }
        }

        /// <summary>
        /// Shifts Info right by one and keeps the low bit, so only bit 1 counts. For example, 0x2
        /// (INFO_DIRECTION_TO_VEHICLE) gives 1, 0x0 gives 0, and 0x3 also gives 1 because bit 0 is
        /// dropped.
        /// </summary>
        public Direction GetDirection()
        {
            return (Direction)((Info >> 1) & 0x1);
        }
    }
}
