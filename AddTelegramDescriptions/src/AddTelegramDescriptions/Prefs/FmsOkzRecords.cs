/*
 * Stores descriptions keyed by a 16-bit value parsed from a hex address, and rejects keys above
 * 0xFFFF. Adding a new entry also makes sure the LKZ entry for its upper byte exists, via the
 * shared FmsDescriptionRecords. So when FmsFzgRecords.Add inserts a new key, entries for OKZ and
 * LKZ are filled in along the way. Lookups create empty entries on demand, and the locking, event
 * and update rules match the FZG collection.
 */
using System;

using BosMon.Exceptions;
using BosMon.Data.Descriptions;

using AddTelegramDescriptions.Utils;

namespace AddTelegramDescriptions.Prefs
{
    internal class FmsOkzRecords : DescriptionRecords<FmsOkzDescription>
    {
        public FmsOkzRecords(FmsDescriptionRecords fmsDescriptionRecords)
        {
            if (fmsDescriptionRecords == null)
            {
                throw new BosMonArgumentNullException();
            }

            m_fmsDescriptionRecords = fmsDescriptionRecords;
        }

        public override UInt32 GetKey(string address)
        {
            try
            {
                // Larger hex values parse here but are rejected later by Add.
                return Convert.ToUInt32(address, 16);
            }
            catch (Exception e)
            {
                if ((e is ArgumentException) || (e is FormatException) || (e is OverflowException))
                {
                    throw new BosMonInternalException("Konnte Key nicht konvertieren", e);
                }
                else
                {
                    throw;
                }
            }
        }

        public override FmsOkzDescription Get(UInt32 key)
        {
            // FmsDescriptionRecords passes key >> 16, which always fits this limit.
            if (key > 0xFFFF)
                throw new BosMonArgumentException();

            RWLock.AcquireReaderLock();
            try
            {
                FmsOkzDescription ret;
                if (Items.TryGetValue(key, out ret))
                {
                    return ret;
                }
            }
            finally
            {
                RWLock.ReleaseReaderLock();
            }

            // On a miss this inserts an empty entry, or leaves alone an entry another thread
            // inserted in the meantime.
            Add(key, null);

            RWLock.AcquireReaderLock();
            try
            {
                return (Items[key]);
            }
            finally
            {
                RWLock.ReleaseReaderLock();
            }
        }

        public void Add(UInt32 key, FmsOkzDescription r)
        {
            if (key > 0xFFFF)
                throw new BosMonArgumentException();

            bool writeLockHeld = false;

            RWLock.AcquireWriterLock();
            writeLockHeld = true;
            try
            {
                if (!Items.ContainsKey(key))
                {
                    if (r == null)
                    {
                        r = new FmsOkzDescription((key).ToHexString(4));
                    }
                    FmsLkzRecords frLkz = m_fmsDescriptionRecords.LkzRecords;
                    // key >> 8 gives the LKZ byte: 0x1234 gives 0x12, which FmsLkzRecords reduces
                    // to 0x2 and creates if missing. The LKZ lock is taken while the OKZ writer
                    // lock is held, so the locks are taken in the order FZG, OKZ, LKZ.
                    FmsLkzDescription dLkz = frLkz.Get(key >> 8);

                    Items.Add(key, r);
                    r.OnModified += new EventHandler<EventArgs>(OnItemModified);
                    RWLock.ReleaseWriterLock();
                    writeLockHeld = false;

                    if (!r.IsEmpty())
                    {
                        ItemModified(r, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
                    }
                }
                else
                {
                    if (r != null)
                    {
                        // The entry is fetched under the lock and updated after the lock is
                        // released.
                        FmsOkzDescription existing = Items[key];
                        RWLock.ReleaseWriterLock();
                        writeLockHeld = false;

                        existing.ReplaceBy(r);
                    }
                    else
                    {
                        RWLock.ReleaseWriterLock();
                        writeLockHeld = false;
                    }
                }
            }
            catch (Exception)
            {
                if (writeLockHeld)
                {
                    RWLock.ReleaseWriterLock();
                }

                throw;
            }

        }

        public override void Add(FmsOkzDescription r)
        {
            if (r == null)
            {
                throw new BosMonArgumentNullException();
            }

            Add(GetKey(r), r);
        }

        /// <summary>
        /// Keyed form of Replace; like Add, it inserts when the key is absent.
        /// </summary>
        public void Replace(UInt32 key, FmsOkzDescription r)
        {
            Add(key, r);
        }

        public override void Replace(FmsOkzDescription r)
        {
            Add(r);
        }


        private FmsDescriptionRecords m_fmsDescriptionRecords;
    }
}
