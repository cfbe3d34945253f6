/*
 * Holds a fixed table of two transmission directions, keys 0 and 1, filled with defaults in the
 * constructor. No entry is ever inserted or removed. Add, Replace, Remove and Clear change the
 * content of the existing entries in place, and a key of 2 or more throws BosMonArgumentException.
 */
using System;

using BosMon.Exceptions;
using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Prefs
{
    internal class FmsDirectionRecords : DescriptionRecords<FmsDirectionDescription>
    {
        /// <summary>
        /// Upper bound for keys, checked by Get, Add and Remove.
        /// </summary>
        private static int MAX_ITEMS = 2;

        private FmsDescriptionRecords m_fmsDescriptionRecords;

        public FmsDirectionRecords(FmsDescriptionRecords fmsDescriptionRecords)
        {
            if (fmsDescriptionRecords == null)
            {
                throw new BosMonArgumentNullException();
            }

            m_fmsDescriptionRecords = fmsDescriptionRecords;

            /* DEFAULT ENTRIES */
            Items.Add(0, new FmsDirectionDescription("0", "FZG -> LST", "Fahrzeug -> Leitstelle"));
            Items.Add(1, new FmsDirectionDescription("1", "LST -> FZG", "Leitstelle -> Fahrzeug"));

            // The defaults are subscribed so that edits to them raise the collection's
            // modification event.
            Items[0].OnModified += OnItemModified;
            Items[1].OnModified += OnItemModified;
        }

        public override UInt32 GetKey(string address)
        {
            try
            {
                // Only the first character is parsed, as one hex digit. Digits 2-F parse here but
                // are rejected by Add. An empty string throws IndexOutOfRangeException, which is
                // not wrapped.
                return Convert.ToUInt32(address[0].ToString(), 16);
            }
            catch (Exception e)
            {
                if ((e is ArgumentException) || (e is OverflowException) || (e is FormatException))
                {
                    throw new BosMonFormatException("Konnte Key nicht konvertieren", e);
                }
                else
                {
                    throw;
                }
            }
        }

        public override FmsDirectionDescription Get(UInt32 key)
        {
            if (key >= MAX_ITEMS)
            {
                throw new BosMonArgumentException();
            }

            return Items[key];
        }

        public void Add(UInt32 key, FmsDirectionDescription r)
        {
            if (key >= MAX_ITEMS)
            {
                throw new BosMonArgumentException();
            }

            // ReplaceBy updates the stored entry rather than swapping the dictionary value, so the
            // subscription made in the constructor stays attached.
            this.Items[key].ReplaceBy(r);
        }

        public override void Add(FmsDirectionDescription r)
        {
            if (r == null)
            {
                throw new BosMonArgumentNullException();
            }

            this.Add(GetKey(r), r);
        }

        public override void Replace(FmsDirectionDescription r)
        {
            this.Add(r);
        }

        public override void Remove(UInt32 key)
        {
            if (key >= MAX_ITEMS)
            {
                throw new BosMonArgumentException();
            }

            // The entry stays in the table; only its content is cleared.
            Items[key].Clear();
        }

        public override void Clear()
        {
            Items[0].Clear();
            Items[1].Clear();
        }
    }
}
