/*
 * Stores status descriptions under a 12-bit key: 'Relation-ID' in bits 8-11, 'Relation' in bits
 * 4-7 and 'Richtung' in bits 0-3. An address starting with '*' leaves bits 8-11 at zero. Get falls
 * back from the full key to the key with those bits cleared, so such a wildcard entry serves every
 * Relation-ID without its own entry. Missing entries are created on demand with the locking
 * pattern of the other FMS collections.
 */
using System;

using BosMon.Exceptions;
using BosMon.Data.Descriptions;

using AddTelegramDescriptions.Utils;

namespace AddTelegramDescriptions.Prefs
{
    internal class FmsStatusRecords : DescriptionRecords<FmsStatusDescription>
    {
        public FmsStatusRecords(FmsDescriptionRecords fmsDescriptionRecords)
        {
            if (fmsDescriptionRecords == null)
            {
                throw new BosMonArgumentNullException();
            }

            m_fmsDescriptionRecords = fmsDescriptionRecords;
        }

        /// <summary>
        /// Only an FmsStatusDescription is accepted; its Direction value is cast directly into the
        /// low nibble.
        /// </summary>
        public override UInt32 GetKey(IDescription s)
        {
            if (s is FmsStatusDescription fmsStatusDescription)
            {
                return this.GetKey(fmsStatusDescription.Address, (uint)fmsStatusDescription.Direction);
            }
            else
            {
                throw new BosMonArgumentException("Wrong type");
            }
        }

        public override UInt32 GetKey(string address)
        {
            // Always throws; callers must use the overload that takes a direction.
            throw new BosMonInternalException("Not implemented");
        }

        public UInt32 GetKey(string address, UInt32 direction)
        {
            /* Nummer ergibt sich aus 'Relation-ID' (1 Stelle), 'Relation' (1 Stelle) und 'Richtung' */
            UInt32 ret = 0;

            /* 'Relation-ID' nur wenn keine Wildcard */
            if (address[0] != '*')
            {
                // Address "31" with direction 1 gives (3<<8)+(1<<4)+1 = 0x311, and "*1" gives
                // 0x011. The address needs at least two characters, and a non-hex digit throws
                // unwrapped.
                ret += (Convert.ToUInt32(address[0].ToString(), 16) << 8);
            }

            /* 'Relation' */
            ret += (Convert.ToUInt32(address[1].ToString(), 16) << 4);

            /* 'Richtung' */
            ret += direction & 0xF;

            return ret;
        }

        public override UInt32 GetKey(FmsStatusDescription item)
        {
            // Unlike the IDescription overload, any non-default direction maps to 1 here.
            return GetKey(item.Address, (uint)((item.Direction == default(FmsStatusDescription.DIRECTION)) ? 0 : 1));
        }

        public override FmsStatusDescription Get(UInt32 key)
        {
            // Bits above 11 are dropped, so callers may pass unmasked values.
            key &= 0xFFF;

            RWLock.AcquireReaderLock();
            try
            {
                FmsStatusDescription ret;
                if (Items.TryGetValue(key, out ret))
                {
                    return ret;
                }
                // Fallback to the wildcard key: 0x131 falls back to 0x031. When key is already
                // below 0x100, both lookups use the same key.
                if (Items.TryGetValue(key & 0xFF, out ret))
                {
                    return ret;
                }
            }
            finally
            {
                RWLock.ReleaseReaderLock();
            }

            // When neither key exists, the empty entry is created under the full key, not the
            // wildcard key.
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

        public void Add(UInt32 key, FmsStatusDescription r)
        {
            UInt32 i = (key & 0xF);

            FmsStatusDescription ret;
            bool writeLockHeld = false;

            RWLock.AcquireWriterLock();
            writeLockHeld = true;
            try
            {
                if (!Items.TryGetValue(key, out ret))
                {
                    if (r == null)
                    {
                        // The empty entry's address is key >> 4 formatted by ToHexString(2) (0x13
                        // for 0x131), its direction comes from i, and both texts are empty.
                        r =
                            new FmsStatusDescription(
                                (key >> 4).ToHexString(2),
                                (FmsStatusDescription.DIRECTION)i,
                                "",
                                ""
                            );
                    }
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
                        RWLock.ReleaseWriterLock();
                        writeLockHeld = false;

                        // ret was read under the lock and is updated in place after the lock is
                        // released.
                        ret.ReplaceBy(r);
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

        public override void Add(FmsStatusDescription r)
        {
            if (r == null)
            {
                throw new BosMonArgumentNullException();
            }

            Add(GetKey(r), r);
        }

        public override void Replace(FmsStatusDescription r)
        {
            Add(r);
        }


        private FmsDescriptionRecords m_fmsDescriptionRecords;
    }
}
