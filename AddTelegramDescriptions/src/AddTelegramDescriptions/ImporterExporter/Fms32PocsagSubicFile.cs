/*
 * Imports the same 581-character POCSAG record layout as Fms32PocsagItem, but keeps a sub-address
 * in the address suffix. Each line becomes an Fms32PocsagSubRicItem added to Items. The 24-bit
 * number from the first three characters is padded to seven digits. The letter "a" to "d" taken
 * from the low nibble of character 4 is appended, or "*" for any other value. The long description
 * comes from characters 8 to 57, and the short description and location are empty.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using RWWin;
using System.Windows.Forms;

namespace AddTelegramDescriptions.ImporterExporter {
    class Fms32PocsagSubRicFile : Fms32DatFile {
        public Fms32PocsagSubRicFile() : base(Fms32PocsagSubRicItem.DATASET_LENGTH) { }

        protected override void ImportLine(string s) {
            Fms32PocsagSubRicItem item = new Fms32PocsagSubRicItem(s);
            Items.Add(item);
        }
    }

    class Fms32PocsagSubRicItem : IImportExportItem {
        public const int DATASET_LENGTH = 581;

        private string m_number;
        private string m_shortDescr;
        private string m_longDescr;

        public string Address {
            get {
                return m_number;
            }
        }
        public string ShortDescription {
            get {
                return m_shortDescr;
            }
        }
        public string Location {
            get {
                return "";
            }
        }
        public string LongDescription {
            get {
                return m_longDescr;
            }
        }

        public Fms32PocsagSubRicItem(string s) {
            if(string.IsNullOrEmpty(s)) {
                throw new BosMon.Exceptions.BosMonArgumentNullException();
            }
            if(s.Length != DATASET_LENGTH) {
                throw new BosMon.Exceptions.BosMonArgumentException();
            }

            try {
                // Only the low four bits of character 4 count, so 0x23 and 0x03 both give 3.
                byte subRic = (byte)((s[4] & (byte)0x0F));

                int ric = (s[2] << 16) | (s[1] << 8) | (s[0] << 0);
                // Values 1 to 4 map to "a" to "d". The values 0 and 5 to 15 fall back to "*", the
                // same suffix Fms32PocsagItem always uses.
                string subRicE = (subRic == 1 ? "a" : (subRic == 2 ? "b" : (subRic == 3 ? "c" : (subRic == 4 ? "d" : "*"))));

                // Example: number 123456 with sub-address nibble 3 yields "0123456c".
                m_number = ric.ToString().PadLeft(7, '0') + subRicE;
                m_shortDescr = "";
                m_longDescr = s.Substring(8, 50).Trim();
            } catch(System.Exception) {
                throw new BosMon.Exceptions.BosMonArgumentException();
            }
        }

        /// <summary>
        /// All three values must be non-empty, whereas parsing always leaves the short description
        /// empty.
        /// </summary>
        public Fms32PocsagSubRicItem(string number, string shortDescr, string longDescr) {
            if(string.IsNullOrEmpty(number) || string.IsNullOrEmpty(shortDescr) || string.IsNullOrEmpty(longDescr)) {
                throw new BosMon.Exceptions.BosMonArgumentNullException();
            }
            m_number = number;
            m_shortDescr = shortDescr;
            m_longDescr = longDescr;
        }
    }
}
