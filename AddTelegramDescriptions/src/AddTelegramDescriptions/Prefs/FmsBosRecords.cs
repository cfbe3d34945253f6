/*
 * Keeps a fixed table of 15 FMS BOS description slots keyed 1 to 15, one per hexadecimal digit 1
 * to F, all created in the constructor. A key is the first character of an address read as a hex
 * digit. Add overwrites the content of an existing slot rather than inserting, Remove empties it,
 * and Get returns null for empty slots. Every slot is subscribed to, so its changes reach the base
 * class's notification and tracking.
 */
using AddTelegramDescriptions.Extensions;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using System;

namespace AddTelegramDescriptions.Prefs {
    class FmsBosRecords : DescriptionRecords<FmsBosDescription> {
        #region Static variables
        private static int MAX_TIMES = 16;
        #endregion
        #region Members
        private FmsDescriptionRecords m_fmsDescriptionRecords;
        #endregion

        #region Constructor
        /// <summary>
        /// A null fmsDescriptionRecords throws before any slot is created.
        /// </summary>
        public FmsBosRecords(FmsDescriptionRecords fmsDescriptionRecords) : base() {
            if(fmsDescriptionRecords == null)
                throw new BosMonArgumentNullException();

            m_fmsDescriptionRecords = fmsDescriptionRecords;

            // Builds the digits 1 to 15: values 1 to 9 become '1' to '9' through the 0x30 offset,
            // and 10 to 15 become 'A' to 'F'. For example, 12 gives 'C'.
            for(uint i = 1; i < MAX_TIMES; i++) {
                if(i <= 9)
                    Items.Add(i, new FmsBosDescription(((char)((byte)(i + (byte)0x30))).ToString()));
                else
                    Items.Add(i, new FmsBosDescription(((char)((byte)(i - 10 + (byte)'A'))).ToString()));

                // Without this subscription, edits to a slot would not raise OnModified or mark
                // the collection as modified.
                Items[i].OnModified += OnItemModified;
            }
        }
        #endregion
        #region Getter
        /// <summary>
        /// Only the first character counts, so "B12" gives key 11. A non-hex first character throws
        /// BosMonFormatException, while "0" gives key 0, which Add rejects.
        /// </summary>
        public override uint GetKey(string address) {
            if(string.IsNullOrEmpty(address)) {
                throw new BosMonArgumentNullException();
            }
            try {
                char c = address[0];
                return Convert.ToUInt32(c.ToString(), 16);
            }  catch(Exception e) {
                if (e is ArgumentException || e is OverflowException || e is FormatException)
                    throw new BosMonFormatException("Konnte Key nicht konvertieren", e);
                else
                    throw;
            }
        }

        public override FmsBosDescription Get(uint key) {
            // Keys outside 1 to 15 and empty slots both return null.
            if(key > 0 && key < MAX_TIMES && !Items[key].IsEmpty()) //Check IsEmpty to enable corect behavior of Exists
                return Items[key];
            return null;
        }
        #endregion
        #region Setter
        /// <summary>
        /// Keys outside 1 to 15 throw. A null record is replaced by a new description carrying only
        /// the hex address, which is passed to ReplaceBy.
        /// </summary>
        public void Add(uint key, FmsBosDescription r) {
            if(key >= MAX_TIMES || key < 1)
                throw new BosMonArgumentException();
            if(r == null)
                r = new FmsBosDescription(key.ToString("X")); //Surpress NullReference Exceptions, replace Description with empty one
            Items[key].ReplaceBy(r);
        }

        /// <summary>
        /// The slot is chosen from the record's own address, so r must carry a valid hex address.
        /// </summary>
        public override void Add(FmsBosDescription r) {
            if(r == null)
                throw new BosMonArgumentNullException();
            this.Add(this.GetKey(r), r);
        }

        /// <summary>
        /// Since every slot always exists, replacing is the same as adding.
        /// </summary>
        public override void Replace(FmsBosDescription r) {
            this.Add(r);
        }
        #endregion
        #region Delete
        /// <summary>
        /// Out-of-range keys are ignored here, unlike Add, which throws for them.
        /// </summary>
        public override void Remove(uint key) {
            if(key > 0 && key < MAX_TIMES)
                Items[key].Clear();
        }
        #endregion
    }
}
