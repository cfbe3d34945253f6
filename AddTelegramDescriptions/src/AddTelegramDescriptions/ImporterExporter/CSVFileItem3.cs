/*
 * Holds one three-field CSV row (address, short and long description) and writes it back as a
 * quoted CSV line; Location is always empty.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace AddTelegramDescriptions.ImporterExporter
{
    class CSVFileItem3 : IImportExportItem
    {
        private static Regex s_regex = new Regex(@"\s*""(?<addr>[^""]*)""\s*,\s*""(?<short>[^""]*)""\s*,\s*""(?<long>[^""]*)""\s*", RegexOptions.Compiled);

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
        /// Uses the first three fields, trimmed, and ignores any extra ones. Fewer than three
        /// fields throw BosMonArgumentException, which CSVFile counts as a failed row.
        /// </summary>
        public CSVFileItem3(List<string> s)
        {
            if (s == null)
            {
                throw new BosMonArgumentNullException();
            }
            if (s.Count < 3)
            {
                throw new BosMonArgumentException();
            }
            m_number = s[0].Trim();
            m_shortDescr = s[1].Trim();
            m_longDescr = s[2].Trim();
        }

        /// <summary>
        /// Only null is refused; empty strings are accepted.
        /// </summary>
        public CSVFileItem3(string number, string shortDescr, string longDescr)
        {
            if (number == null || shortDescr == null || longDescr == null)
            {
                throw new BosMonArgumentNullException();
            }

            m_number = number;
            m_shortDescr = shortDescr;
            m_longDescr = longDescr;
        }

        /// <summary>
        /// Doubles embedded quotes as CSV requires, so Kurz "A" becomes Kurz ""A"". Null or empty
        /// input is returned as is.
        /// </summary>
        private string PrepareForExport(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            return s.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Each field is wrapped in quotes and the fields are joined with commas; a null field
        /// appears as "" because string concatenation treats null as empty.
        /// </summary>
        public override string ToString()
        {
            return "\"" + PrepareForExport(m_number) + "\",\"" + PrepareForExport(m_shortDescr) + "\",\"" + PrepareForExport(m_longDescr) + "\"";
        }
    }
}
