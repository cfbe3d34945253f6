/*
 * Reads one fixed-length record of exactly 515 characters into an item with a number, a short and
 * a long description; Location is always empty.
 */
using BosMon.Exceptions;
using System;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal class Fms32FahrzeugItem : IImportExportItem
    {
        public const int DATASET_LENGTH = 515;

        string m_number;
        string m_shortDescr;
        string m_longDescr;

        public string Address
        {
            get
            {
                return m_number;
            }
        }

        public string ShortDescription
        {
            get { return m_shortDescr; }
        }

        public string Location
        {
            get { return ""; }
        }

        public string LongDescription
        {
            get { return m_longDescr; }
        }

        public Fms32FahrzeugItem(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                throw new BosMonArgumentNullException();
            }

            // The length check keeps all three cuts inside the record, since the last one ends at
            // character 77.
            if (s.Length != DATASET_LENGTH)
            {
                throw new BosMonArgumentException();
            }

            // The columns are 0 to 7 for the number, 8 to 37 for the short description and 38 to
            // 77 for the long description, each trimmed, and characters from 78 on are ignored.
            // For example, a record starting with "1234    " gives the number "1234".
            try
            {
                // Ruf-Nr.
                m_number = s.Substring(0, 8).Trim();

                // Kurzbeschreibung
                m_shortDescr = s.Substring(8, 30).Trim();

                // Lang/BOS-Abkürzung
                m_longDescr = s.Substring(38, 40).Trim();
            }
            catch (Exception)
            {
                throw new BosMonArgumentException();
            }
        }

        /// <summary>
        /// All three values must be non-empty; a null or empty value throws
        /// BosMonArgumentNullException.
        /// </summary>
        public Fms32FahrzeugItem(string number, string shortDescr, string longDescr)
        {
            if (string.IsNullOrEmpty(number) || string.IsNullOrEmpty(shortDescr) || string.IsNullOrEmpty(longDescr))
            {
                throw new BosMonArgumentNullException();
            }

            m_number = number;
            m_shortDescr = shortDescr;
            m_longDescr = longDescr;
        }
    }
}
