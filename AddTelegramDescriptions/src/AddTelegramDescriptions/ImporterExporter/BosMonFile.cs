/*
 * Reads an INI-like text file and hands each data line of one named section to a subclass, which
 * turns it into an item in Items. Subclasses set Section in their constructor and implement
 * ImportLine. Load scans the whole file, switching into the section at its exact header line and
 * out of it at any other header. Lines rejected with BosMonArgumentException are only counted in
 * FailedItemsCount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BosMon.Exceptions;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal abstract class BosMonFile : IFileImporter
    {
        private string m_section;
        private int m_failedItemsCount;
        List<IImportExportItem> m_items = new List<IImportExportItem>();

        public List<IImportExportItem> Items
        {
            get { return m_items; }
        }

        public string Section
        {
            get { return m_section; }
            set { m_section = value; }
        }

        public int FailedItemsCount
        {
            get { return m_failedItemsCount; }
        }

        protected abstract void ImportLine(string s);

        public void Load(string fileName)
        {
            StreamReader srFile = null;
            string section = m_section;
            bool inSection = false;

            // Only the failure count is reset here; Items is kept, so a second Load appends to the
            // earlier results.
            m_failedItemsCount = 0;

            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(section))
            {
                throw new BosMonArgumentNullException();
            }

            try
            {
                srFile = new StreamReader(fileName);
                while (!srFile.EndOfStream)
                {
                    string s = srFile.ReadLine();

                    if (s.Length == 0)
                    {
                        continue;
                    }

                    if (s.StartsWith("["))
                    {
                        // The header must match exactly, including case and spacing, e.g. "[bos]"
                        // for Section "bos". A later header with the same name switches reading
                        // back on.
                        if (s == "[" + section + "]")
                        {
                            inSection = true;
                            continue;
                        }
                        inSection = false;
                        continue;
                    }

                    if (!inSection)
                    {
                        continue;
                    }

                    // Only lines starting with a hex digit or '*' reach ImportLine; any other line
                    // in the section is skipped without counting as a failure.
                    if ((s[0] >= '0' && s[0] <= '9') ||
                        (s[0] >= 'a' && s[0] <= 'f') ||
                        (s[0] >= 'A' && s[0] <= 'F') ||
                        s[0] == '*')
                    {
                        try
                        {
                            ImportLine(s);
                        }
                        catch (BosMonArgumentException) { m_failedItemsCount++; }
                    }
                }
            }
            finally
            {
                if (srFile != null)
                {
                    srFile.Close();
                }
            }
        }
    }
}
