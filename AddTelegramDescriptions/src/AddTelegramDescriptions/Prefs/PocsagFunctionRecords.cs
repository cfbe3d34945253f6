/*
 * Holds the four POCSAG function descriptions "a" to "d". GetKey turns a letter into a one-based
 * number (a=1 … d=4), and every uint-keyed method subtracts one to reach a zero-based slot in
 * Items. The constructor fills all slots up front, so later Add or Replace calls for these letters
 * overwrite existing content.
 */
using System;

using BosMon.Exceptions;
using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Prefs
{
    internal class PocsagFunctionRecords : DescriptionRecords<PocsagFunctionDescription>
    {
        #region Member Variables

        private AddTelegramDescriptionsHelper m_addTelegramDescriptionsHelper;

        #endregion

        #region Initialize / Cleanup

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="addTelegramDescriptionsHelper">Helperklasse für Settings und Vars.</param>
        public PocsagFunctionRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper)
        {
            m_addTelegramDescriptionsHelper = addTelegramDescriptionsHelper;

            // Runs for i = 0 to MAX_KEY inclusive and creates records "a" (97) through "d" (100),
            // each stored through Add.
            for(int i=0; i<= MAX_KEY; i++)
            {
                char x = (char) (97 + i);
                string s = x.ToString();

                Add(new PocsagFunctionDescription(s));
            }
        }
        #endregion

        #region Item-Access (DescriptionRecords implementation)

        public override uint GetKey(string address)
        {
            try
            {
                // Reads only the first character: "c" gives 99 - 97 + 1 = 3.
                return (((uint)address[0]) - 0x61 + 1);
            }
            catch (Exception x)
            {
                // Only these conversion errors are wrapped in a BosMonInternalException; any other
                // exception is rethrown unchanged.
                if (x is ArgumentException ||
                    x is FormatException ||
                    x is OverflowException)
                {
                    throw new BosMonInternalException("Konnte Key nicht konvertieren", x);
                }
                else
                {
                    // Diese Fehler nicht abfangen
                    throw;
                }
            }
        }

        public override PocsagFunctionDescription Get(uint key)
        {
            // Shifts the key to zero-based, so Get(1) returns "a"; key 0 wraps to uint.MaxValue
            // and is reported as not found.
            key--; 
            if (key <= MAX_KEY)
            {
                return Items[key];
            }
            else
            {
                // Datensatz nicht gefunden
                throw new BosMonNotFoundException();
            }
        }

        public void Add(uint key, PocsagFunctionDescription val)
        {
            if (val == null)
                throw new BosMonArgumentNullException();

            key--;

            // An existing slot keeps its object and takes over the new values; only a newly stored
            // val is subscribed to OnItemModified.
            if (key <= MAX_KEY && Items.ContainsKey(key))
            {
                // Datensatz am Index ersetzen
                Items[key].ReplaceBy(val);
            }
            else
            {
                // Neuen Datensatz anlegen
                Items.Add(key, val);
                val.OnModified += OnItemModified;
            }
        }

        public override void Add(PocsagFunctionDescription t)
        {
            Add(GetKey(t.Address), t);
        }

        public override void Replace(PocsagFunctionDescription r)
        {
            Add(r);
        }

        public override void Remove(uint key)
        {
            key--;

            if (key <= MAX_KEY)
            {
                // Empties the record instead of deleting it, so the slot can still be fetched with
                // Get.
                Items[key].Clear();
            }
            else
            {
                // Datensatz nicht gefunden
                throw new BosMonNotFoundException();
            }
        }

        #endregion

        #region Member variables

        private static int MAX_KEY = 3;

        #endregion Member variables
    }
}
