/*
 * Keeps descriptions keyed by the full 32-bit value of an eight-digit hex address. Get returns an
 * existing entry or creates an empty one through Add. Add also makes sure the matching OKZ entry
 * exists, using the shared FmsDescriptionRecords. Reads take the reader lock and insertions take
 * the writer lock. The lock is released before the modification event is raised or an existing
 * entry is updated.
 */
using System;

using BosMon.Exceptions;
using AddTelegramDescriptions.Utils;
using BosMon.Data.Descriptions;


namespace AddTelegramDescriptions.Prefs
{
    internal class FmsFzgRecords : DescriptionRecords<FmsFzgDescription>
    {
        public FmsFzgRecords(FmsDescriptionRecords fmsDescriptionRecords)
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
                /* Key aus 8 hex Stellen */
                return Convert.ToUInt32(address.Substring(0, 8), 16);
            }
            catch (Exception e)
            {
                if ((e is ArgumentException) || (e is ArgumentOutOfRangeException) || (e is FormatException) || (e is OverflowException))
                {
                    throw new BosMonInternalException("Konnte Key nicht konvertieren", e);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Works in two phases. First a read-locked lookup; on a miss, Add(key, null) creates an
        /// entry, then a second read-locked indexer fetches it. If another thread adds the key
        /// between the two phases, Add leaves that entry alone because r is null, and the indexer
        /// still finds it.
        /// </summary>
        public override FmsFzgDescription Get(UInt32 key)
        {
            RWLock.AcquireReaderLock();
            try
            {
                FmsFzgDescription ret;
                if (Items.TryGetValue(key, out ret))
                {
                    return ret;
                }
            }
            finally
            {
                RWLock.ReleaseReaderLock();
            }

            /* Entry must be created */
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

        public virtual void Add(UInt32 key, FmsFzgDescription r)
        {
            RWLock.AcquireWriterLock();
            bool writeLockHeld = true;
            try
            {
                if (!Items.ContainsKey(key))
                {
                    if (r == null)
                    {
                        r = new FmsFzgDescription((key).ToHexString(8));
                    }
                    FmsOkzRecords frOkz = m_fmsDescriptionRecords.OkzRecords;
                    // Looking up the OKZ entry for the upper 16 bits (0x1234 for 0x12345678)
                    // creates it if needed while this writer lock is still held. The returned
                    // value is not used.
                    FmsOkzDescription dOkz = frOkz.Get(key >> 16);

                    Items.Add(key, r);
                    // The entry is subscribed before the lock is released, so later edits to it
                    // raise the collection event.
                    r.OnModified += new EventHandler<EventArgs>(OnItemModified);
                    RWLock.ReleaseWriterLock();
                    writeLockHeld = false;

                    // An empty entry is stored without an event; only a description with content
                    // reports an Add.
                    if (!r.IsEmpty())
                    {
                        ItemModified(r, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
                    }
                }
                else
                {
                    // For an existing key, a null r does nothing. A non-null r updates the stored
                    // object in place, so callers' references to it stay current.
                    if (r != null)
                    {
                        RWLock.ReleaseWriterLock();
                        writeLockHeld = false;

                        Items[key].ReplaceBy(r);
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
                // writeLockHeld keeps the lock from being released twice when the exception comes
                // after one of the early releases.
                if (writeLockHeld)
                {
                    RWLock.ReleaseWriterLock();
                }

                throw;
            }
        }

        public override void Add(FmsFzgDescription r)
        {
            if (r == null)
            {
                throw new BosMonArgumentNullException();
            }

            Add(GetKey(r), r);
        }

        public override void Replace(FmsFzgDescription r)
        {
            Add(r);
        }


        private FmsDescriptionRecords m_fmsDescriptionRecords;
    }
}
