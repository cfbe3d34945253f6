/*
 * Stores POCSAG address descriptions under a packed key. The decimal address number is shifted
 * left by four, and the low nibble holds the function letter ('a' as 1, 'b' as 2 and so on) or 0
 * for the '*' wildcard. The two GetKey methods convert between this key and the text form. Get
 * tries the exact key, then the wildcard key, and otherwise creates an empty entry. The helper's
 * PocsagAddEmptyWildcardRecords setting decides whether that entry is created under the wildcard
 * or the exact key. Existing entries are updated in place.
 */
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using System;
using System.Windows.Forms;

namespace AddTelegramDescriptions.Prefs
{
    internal class PocsagAddressRecords : DescriptionRecords<PocsagAddressDescription>
    {
        private AddTelegramDescriptionsHelper m_addTelegramDescriptionsHelper;

        public PocsagAddressRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper)
        {
            this.m_addTelegramDescriptionsHelper = addTelegramDescriptionsHelper;
        }

        /// <summary>
        /// Inverse of the string overload. Key 19746 (1234&lt;&lt;4 | 2) gives "0001234b", and
        /// 19744 gives "0001234*".
        /// </summary>
        public string GetKey(UInt32 key)
        {
            UInt32 _suf = (key & 0xF);

            if (_suf == 0)
            {
                // PadLeft pads to seven digits but does not shorten longer numbers.
                return (key >> 4).ToString().PadLeft(7, '0') + "*";
            }
            else
            {
                // A nibble of 1 to 15 maps to the letters 'a' to 'o'.
                return (key >> 4).ToString().PadLeft(7, '0') + new string((char)(_suf + (byte)'a' - 1), 1);
            }
        }

        public override UInt32 GetKey(string address)
        {
            try
            {
                UInt32 _suf;

                if (address[address.Length - 1] == '*')
                {
                    _suf = 0;
                }
                else
                {
                    // The last character becomes the nibble with 'a' as 1; only its low four bits
                    // are kept.
                    _suf = address[address.Length - 1] - (UInt32)'a' + 1;
                }

                // The characters before the last are parsed as decimal, not hex: "0001234b" gives
                // 1234<<4 | 2 = 19746. An address number above 0x0FFFFFFF loses its top bits in
                // the shift.
                return (Convert.ToUInt32(address.Substring(0, address.Length - 1))) << 4 | (_suf & 0xF);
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

        /**
         * the key must contains the byte of the address
         */
        public override PocsagAddressDescription Get(UInt32 key)
        {
            // key1 is the wildcard key for the same address: 19746 gives 19744.
            UInt32 key1 = (Convert.ToUInt32(key) & 0xFFFFFFF0);

            RWLock.AcquireReaderLock();
            try
            {
                PocsagAddressDescription ret;
                if (Items.TryGetValue(key, out ret))
                {
                    return ret;
                }
                else if ((key1 != key) && (Items.TryGetValue(key1, out ret)))
                {
                    return ret;
                }
            }
            finally
            {
                RWLock.ReleaseReaderLock();
            }

            /* Entry must be created */
            if (this.m_addTelegramDescriptionsHelper.Configuration.PocsagAddEmptyWildcardRecords)
            {
                string addr = this.GetKey(key1);

                Add(key1, new PocsagAddressDescription(addr));

                RWLock.AcquireReaderLock();
                try
                {
                    return (Items[key1]);
                }
                finally
                {
                    RWLock.ReleaseReaderLock();
                }
            }
            else
            {
                string addr = this.GetKey(key);

                Add(key, new PocsagAddressDescription(addr));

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
        }

        public void Add(UInt32 key, PocsagAddressDescription val)
        {
            // Unlike the FMS collections, null is rejected, so Get builds the empty entry itself
            // before calling.
            if (val == null)
            {
                throw new BosMonArgumentNullException();
            }

            RWLock.AcquireWriterLock();
            bool writeLockHeld = true;
            try
            {
                if (!Items.ContainsKey(key))
                {
                    Items.Add(key, val);
                    val.OnModified += new EventHandler<EventArgs>(OnItemModified);
                    RWLock.ReleaseWriterLock();
                    writeLockHeld = false;

                    if (!val.IsEmpty())
                    {
                        ItemModified(val, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
                    }
                }
                else
                {
                    // The existing entry is fetched under the lock and updated via ReplaceBy after
                    // the lock is released.
                    PocsagAddressDescription existing = Items[key];
                    RWLock.ReleaseWriterLock();
                    writeLockHeld = false;

                    existing.ReplaceBy(val);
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

        public override void Add(PocsagAddressDescription r)
        {
            if (r == null)
            {
                throw new BosMonArgumentNullException();
            }

            // The key is derived from the text address through the string GetKey.
            Add(GetKey(r.Address), r);
        }

        public override void Replace(PocsagAddressDescription r)
        {
           Add(r);
        }
    }
}
