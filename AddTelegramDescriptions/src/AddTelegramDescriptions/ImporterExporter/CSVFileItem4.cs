/*
 * Holds one four-field CSV row (address, location, short and long description) and writes it back
 * as a quoted CSV line in the same order.
 */
using BosMon.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace AddTelegramDescriptions.ImporterExporter
{
    class CSVFileItem4 : IImportExportItem
    {
        private static Regex s_regex = new Regex(@"\s*""(?<addr>[^""]*)""\s*,\s*""(?<loc>[^""]*)""\s*,\s*""(?<short>[^""]*)""\s*,\s*""(?<long>[^""]*)""\s*", RegexOptions.Compiled);

        string m_number;
        string m_shortDescr;
        string m_longDescr;
        string m_location;

        public string Address
        {
            get
            {
                return m_number;
            }
        }

        public string Location
        {
            get { return m_location; }
        }

        public string ShortDescription
        {
            get { return m_shortDescr; }
        }

        public string LongDescription
        {
            get { return m_longDescr; }
        }

        /// <summary>
        /// Takes the first four fields, trimmed, in the order address, location, short, long. Extra
        /// fields are ignored, and fewer than four throw BosMonArgumentException, which CSVFile
        /// counts as a failed row.
        /// </summary>
        public CSVFileItem4(List<string> s)
        {
            if (s == null)
            {
                throw new BosMonArgumentNullException();
            }
            if (s.Count < 4)
            {
                throw new BosMonArgumentException();
            }
            m_number = s[0].Trim();
            m_location = s[1].Trim();
            m_shortDescr = s[2].Trim();
            m_longDescr = s[3].Trim();
        }

        /// <summary>
        /// Any null value is refused, but empty strings are kept.
        /// </summary>
        public CSVFileItem4(string number, string location, string shortDescr, string longDescr)
        {
            if (number == null || shortDescr == null || longDescr == null || location == null)
            {
                throw new BosMonArgumentNullException();
            }

            m_number = number;
            m_location = location;
            m_shortDescr = shortDescr;
            m_longDescr = longDescr;
        }

        /// <summary>
        /// Doubles each embedded quote for CSV; null and empty strings pass through unchanged.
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
        /// For example, address 1234, location Ort, short HLF and long A"B give
        /// "1234","Ort","HLF","A""B", with each field quoted and inner quotes doubled.
        /// </summary>
        public override string ToString()
        {
            return "\"" + PrepareForExport(m_number) + "\",\"" + PrepareForExport(m_location) + "\",\"" + PrepareForExport(m_shortDescr) + "\",\"" + PrepareForExport(m_longDescr) + "\"";
        }
    }
}
