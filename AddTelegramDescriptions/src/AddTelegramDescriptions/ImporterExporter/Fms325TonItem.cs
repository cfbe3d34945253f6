/*
 * Reads one fixed-length record of exactly 323 characters into an item with a number and a long
 * description. The short description is set to empty and Location is always empty.
 */
using BosMon.Exceptions;
using System;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal class Fms325TonItem : IImportExportItem
    {
        public const int DATASET_LENGTH = 323;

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

        public Fms325TonItem(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                throw new BosMonArgumentNullException();
            }

            // Any other length is rejected before cutting, so the substrings below stay inside the
            // record.
            if (s.Length != DATASET_LENGTH)
            {
                throw new BosMonArgumentException();
            }

            // Characters 0 to 4, trimmed, give the number, and characters 5 to 48, trimmed, give
            // the long description; the rest of the record is ignored.
            try
            {
                // Ruf-Nr.
                m_number = s.Substring(0, 5).Trim();

                // Kurzbeschreibung
                m_shortDescr = "";

                // Lang/BOS-Abkürzung
                m_longDescr = s.Substring(5, 44).Trim();
            }
            catch (Exception)
            {
                throw new BosMonArgumentException();
            }
        }

        /// <summary>
        /// All three values must be non-empty, unlike the record constructor, which always leaves
        /// the short description empty.
        /// </summary>
        public Fms325TonItem(string number, string shortDescr, string longDescr)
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
