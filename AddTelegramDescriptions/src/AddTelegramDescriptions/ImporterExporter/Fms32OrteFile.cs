/*
 * Imports fixed-width records of exactly 56 characters. The file class passes that length to its
 * base and turns each line into an Fms32OrtItem added to Items. Each parsed item takes its number
 * from the first four characters and its long description from characters 6 to 55, both trimmed.
 * The short description is empty and the location is always empty.
 */
using BosMon;
using BosMon.Exceptions;
using BosMon.Utils;
using System.Windows.Forms;

namespace AddTelegramDescriptions.ImporterExporter {
    class Fms32OrteFile : Fms32DatFile {
        public Fms32OrteFile() : base(Fms32OrtItem.DATASET_LEN) { }

        protected override void ImportLine(string s) {
            Fms32OrtItem item = new Fms32OrtItem(s);
            Items.Add(item);
        }
    }

    class Fms32OrtItem : IImportExportItem {
        public const int DATASET_LEN = 56;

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

        /// <summary>
        /// The exact-length check guarantees that both Substring ranges fit, because 6 + 50 ends
        /// exactly at 56. Any failure still surfaces as BosMonArgumentException rather than an
        /// index exception.
        /// </summary>
        public Fms32OrtItem(string s) {
            if(string.IsNullOrEmpty(s)) {
                throw new BosMon.Exceptions.BosMonArgumentNullException();
            }
            if(s.Length != DATASET_LEN) {
                throw new BosMon.Exceptions.BosMonArgumentException();
            }

            try {
                m_number = s.Substring(0, 4).Trim();
                m_shortDescr = "";
                m_longDescr = s.Substring(6, 50).Trim();
            } catch(System.Exception) {
                throw new BosMon.Exceptions.BosMonArgumentException();
            }
        }

        /// <summary>
        /// All three values must be non-empty here, whereas the parsing constructor always leaves
        /// the short description empty.
        /// </summary>
        public Fms32OrtItem(string number, string shortDescr, string longDescr) {
            if(string.IsNullOrEmpty(number) || string.IsNullOrEmpty(shortDescr) || string.IsNullOrEmpty(longDescr)) {
                throw new BosMon.Exceptions.BosMonArgumentNullException();
            }
            m_number = number;
            m_shortDescr = shortDescr;
            m_longDescr = longDescr;
        }
    }
}
