/*
 * Stores descriptions keyed by a single hex digit. Get and Add accept keys up to 0xFF but keep
 * only the low four bits, so at most sixteen entries exist and callers can pass a shifted byte
 * directly. A missing entry is created empty on lookup, using the reader/writer lock pattern of
 * the other FMS collections. Events and ReplaceBy run after the writer lock is released.
 */
using BosMon.Exceptions;
using BosMon.Data.Descriptions;
using System;

using AddTelegramDescriptions.Utils;

namespace AddTelegramDescriptions.Prefs
{
    internal class FmsLkzRecords : DescriptionRecords<FmsLkzDescription>
    {
        public FmsLkzRecords(FmsDescriptionRecords fmsDescriptionRecords)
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
                // The whole address is parsed as hex. "1A" gives 0x1A, which Add then reduces to
                // 0xA.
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

        public override FmsLkzDescription Get(UInt32 key)
        {
            // A key above 0xFF throws. The 0x12 passed by FmsDescriptionRecords.Get is accepted
            // and becomes 0x2.
            if (key > 0xFF)
                throw new BosMonArgumentException();

            key = key & 0xF;

            RWLock.AcquireReaderLock();
            try
            {
                FmsLkzDescription ret;
                if (Items.TryGetValue(key, out ret))
                {
                    return ret;
                }
            }
            finally
            {
                RWLock.ReleaseReaderLock();
            }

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

        public void Add(UInt32 key, FmsLkzDescription r)
        {
            if (key > 0xFF)
                throw new BosMonArgumentException();

            // Same reduction as in Get, so Get and Add agree on the stored key.
            UInt32 _key = key & 0xF;

            bool writeLockHeld = false;

            RWLock.AcquireWriterLock();
            writeLockHeld = true;
            try
            {
                if (!Items.ContainsKey(_key))
                {
                    if (r == null)
                    {
                        // The empty entry's address comes from the reduced key via ToHexString(1).
                        r = new FmsLkzDescription(_key.ToHexString(1));
                    }

                    Items.Add(_key, r);
                    r.OnModified += OnItemModified;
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
                        // The entry is fetched while the lock is held, and ReplaceBy runs only
                        // after the lock is released.
                        FmsLkzDescription existing = Items[_key];
                        RWLock.ReleaseWriterLock();
                        writeLockHeld = false;

                        existing.ReplaceBy(r);
                    }
                }
            }
            finally
            {
                // finally releases the lock only when no branch has already done so.
                if (writeLockHeld)
                {
                    RWLock.ReleaseWriterLock();
                }
            }
        }

        public override void Add(FmsLkzDescription r)
        {
            if (r == null)
            {
                throw new BosMonArgumentNullException();
            }

            Add(GetKey(r), r);
        }

        public override void Replace(FmsLkzDescription r)
        {
            Add(r);
        }


        private FmsDescriptionRecords m_fmsDescriptionRecords;
    }
}
