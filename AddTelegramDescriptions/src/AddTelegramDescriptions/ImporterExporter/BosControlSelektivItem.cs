/*
 * Parses one fixed-column line into an import item with a number and a long description; the short
 * description and Location are empty. A line too short to cut throws BosMonArgumentException,
 * while the three-value constructor refuses any null or empty value.
 */
using BosMon.Exceptions;
using System;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal class BosControlSelektivItem : IImportExportItem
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
        /// The first 6 characters minus hyphens form the number, character 6 is skipped and the
        /// rest becomes the long description, so lines under 7 characters fail. For example,
        /// "12-345 Wache" gives "12345" and "Wache".
        /// </summary>
        public BosControlSelektivItem(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                throw new BosMonArgumentNullException();
            }

            try
            {
                // Meldegruppe
                m_number = s.Substring(0, 6);
                m_number = m_number.Replace("-", "");

                // Kurzbeschreibung
                m_shortDescr = "";

                // Langbeschreibung
                m_longDescr = s.Substring(7);
            }
            catch (Exception)
            {
                throw new BosMonArgumentException();
            }
        }

        public BosControlSelektivItem(string number, string shortDescr, string longDescr)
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
