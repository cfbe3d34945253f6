/*
 * Imports fixed-width POCSAG records of 581 characters, turning each line into an Fms32PocsagItem
 * added to Items. The address is a 24-bit number read from the first three characters, written as
 * at least seven digits followed by "*". The long description comes from characters 8 to 57,
 * trimmed. The short description and location are empty.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using RWWin;
using System.Windows.Forms;

namespace AddTelegramDescriptions.ImporterExporter {
    class Fms32PocsagFile : Fms32DatFile {
        public Fms32PocsagFile() : base(Fms32PocsagItem.DATASET_LENGTH) { }

        protected override void ImportLine(string s) {
            Fms32PocsagItem item = new Fms32PocsagItem(s);
            Items.Add(item);
        }
    }

    class Fms32PocsagItem : IImportExportItem {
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

        public Fms32PocsagItem(string s) {
            if(string.IsNullOrEmpty(s)) {
                throw new BosMon.Exceptions.BosMonArgumentNullException();
            }
            if(s.Length != DATASET_LENGTH) {
                throw new BosMon.Exceptions.BosMonArgumentException();
            }

            try {
                // The first three characters form a little-endian value with s[0] as the lowest
                // byte. For example, s[0]=0x40, s[1]=0xE2 and s[2]=0x01 give 0x01E240 = 123456.
                int ric = (s[2] << 16) | (s[1] << 8) | (s[0] << 0);
                // PadLeft only adds zeros to reach seven digits and never truncates. Continuing
                // the example, 123456 becomes "0123456*", where "*" marks the whole address
                // without a sub-address.
                m_number = ric.ToString().PadLeft(7, '0') + "*";
                m_shortDescr = "";
                m_longDescr = s.Substring(8, 50).Trim();
            } catch(System.Exception) {
                throw new BosMon.Exceptions.BosMonArgumentException();
            }
        }

        /// <summary>
        /// All three values must be non-empty here, unlike the parsing constructor, which always
        /// leaves the short description empty.
        /// </summary>
        public Fms32PocsagItem(string number, string shortDescr, string longDescr) {
            if(string.IsNullOrEmpty(number) || string.IsNullOrEmpty(shortDescr) || string.IsNullOrEmpty(longDescr)) {
                throw new BosMon.Exceptions.BosMonArgumentNullException();
            }
            m_number = number;
            m_shortDescr = shortDescr;
            m_longDescr = longDescr;
        }
    }
}
