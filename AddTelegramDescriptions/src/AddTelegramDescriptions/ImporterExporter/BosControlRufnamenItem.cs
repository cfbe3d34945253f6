/*
 * Turns one fixed-column text line into an import item with a number and a long description; the
 * short description and Location are always empty. The line constructor cuts columns by position
 * and reports a bad or short line as BosMonArgumentException, while the second constructor takes
 * values that are already split.
 */
using BosMon.Exceptions;
using System;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal class BosControlRufnamenItem : IImportExportItem
    {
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

        /// <summary>
        /// The line needs at least 15 characters. The first 12 hold the number with spaces and
        /// hyphens removed, characters 12 to 14 are skipped, and the rest, untrimmed, becomes the
        /// long description. For example, "0123-456 789" as the first 12 characters gives the
        /// number "0123456789".
        /// </summary>
        public BosControlRufnamenItem(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                throw new BosMonArgumentNullException();
            }

            try
            {
                // Meldegruppe
                m_number = s.Substring(0, 12);
                m_number = m_number.Replace(" ", "");
                m_number = m_number.Replace("-", "");

                // Kurzbeschreibung
                m_shortDescr = "";

                // Langbeschreibung
                m_longDescr = s.Substring(15);
            }
            catch (Exception)
            {
                throw new BosMonArgumentException();
            }
        }

        public BosControlRufnamenItem(string number, string shortDescr, string longDescr)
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
