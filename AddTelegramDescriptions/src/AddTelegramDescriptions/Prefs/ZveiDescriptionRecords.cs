using System;
using BosMon.Data.Descriptions;
using BosMon;
using BosMon.Exceptions;

namespace AddTelegramDescriptions.Prefs
{
    /// <summary>
    /// Base for ZVEI description collections. Records are keyed by their hex address parsed to an
    /// unsigned integer.
    /// </summary>
    internal abstract class ZveiDescriptionRecords : DescriptionRecords<ZveiDescription>
    {
        private AddTelegramDescriptionsHelper m_addTelegramDescriptionsHelper = null;

        /// <summary>
        /// Creates the records with the given helper object.
        /// </summary>
        /// <param name="addTelegramDescriptionsHelper">The helper object.</param>
        public ZveiDescriptionRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper)
        {
            this.m_addTelegramDescriptionsHelper = addTelegramDescriptionsHelper;
        }

        /// <summary>
        /// Gets the helper object.
        /// </summary>
        public virtual AddTelegramDescriptionsHelper AddTelegramDescriptionsHelper
        {
            get { return this.m_addTelegramDescriptionsHelper; }
        }

        /// <summary>
        /// Loads records.
        /// </summary>
        /// <returns>Nonzero if one ore more records couldn't get loaded.</returns>
        public abstract int LoadRecords();

        /// <summary>
        /// Refreshes records.
        /// </summary>
        /// <returns>Nonzero if one ore more records couldn't get loaded.</returns>
        public abstract int RefreshRecords();

        /// <summary>
        /// Saves records.
        /// </summary>
        /// <returns>Nonzero if one ore more records couldn't get saved.</returns>
        public abstract int SaveRecords();

        /// <summary>
        /// Calculates key for specified log records.
        /// </summary>
        /// <param name="address">The description address.</param>
        /// <returns>The key of the record</returns>
        public override uint GetKey(string address)
        {
            // Parses the address as hex. For example, "1a2b3" gives 0x1A2B3 = 107187, and "00123"
            // gives 291.
            try
            {
                return Convert.ToUInt32(address, 16);
            }
            catch (Exception ex)
            {
                // Only parse failures (null, bad format, too large for 32 bits) are wrapped. Any
                // other exception is rethrown unchanged.
                if ((ex is ArgumentException) || (ex is FormatException) || (ex is OverflowException))
                {
                    throw new BosMonInternalException("Konnte Key nicht konvertieren", ex);
                }

                throw;
            }
        }

        /// <summary>
        /// Gets the specified description record.
        /// </summary>
        /// <param name="key">The internal key.</param>
        /// <returns>The specified description.</returns>
        public override ZveiDescription Get(uint key)
        {
            // The reader lock is released before Add takes the writer lock. Another thread may add
            // the same key in between, and Add then merges into the existing record instead of
            // adding a second one.
            RWLock.AcquireReaderLock();
            ZveiDescription record;

            try
            {
                if (Items.TryGetValue(key, out record))
                {
                    return record;
                }
            }
            finally
            {
                RWLock.ReleaseReaderLock();
            }

            // Unknown keys get an empty record whose address is the key as 5 lower-case hex
            // digits. For example, 291 becomes "00123", matching what GetKey parses.
            record = new ZveiDescription(string.Format("{0:x5}", key));
            Add(key, record);
            return record;
        }

        /// <summary>
        /// Adds the given record.
        /// </summary>
        /// <param name="key">The key under which the record is being saved. The key must match the address of the supplied record.</param>
        /// <param name="record">The record that gets added</param>
        private void Add(uint key, ZveiDescription record)
        {
            if (record == null)
            {
                throw new BosMonArgumentNullException();
            }

            RWLock.AcquireWriterLock();
            bool lockHasBeenReleased = true;

            try
            {
                // An existing key keeps its stored instance and event subscription. Only its
                // content is replaced by the supplied record.
                if (Items.ContainsKey(key))
                {
                    RWLock.ReleaseWriterLock();
                    lockHasBeenReleased = false;
                    Items[key].ReplaceBy(record);
                }
                else
                {
                    Items.Add(key, record);
                    record.OnModified += new EventHandler<EventArgs>(OnItemModified);
                    RWLock.ReleaseWriterLock();
                    lockHasBeenReleased = false;

                    // Empty records are stored silently. Only records with content raise the Add
                    // notification.
                    if (!record.IsEmpty())
                    {
                        ItemModified(record, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
                    }
                }
            }
            catch (Exception)
            {
                if (lockHasBeenReleased)
                {
                    RWLock.ReleaseWriterLock();
                }

                throw;
            }
        }

        /// <summary>
        /// Adds the given record.
        /// </summary>
        /// <param name="record">The record that gets added</param>
        public override void Add(ZveiDescription record)
        {
            if (record == null)
            {
                throw new BosMonArgumentNullException();
            }

            this.Add(GetKey(record), record);
        }

        /// <summary>
        /// Replaces the record with the same address by the supplied record.
        /// </summary>
        /// <param name="record">The record that replaces the content of the existing one.</param>
        public override void Replace(ZveiDescription record)
        {
            this.Add(record);
        }
    }
}
