/*
 * Splits a file into records of one fixed character length, set by the subclass through the
 * constructor, and passes each full record to the subclass's ImportLine. Load decodes ISO-8859-1,
 * resets FailedItemsCount and counts a short trailing record or any record whose ImportLine throws
 * BosMonArgumentException; other exceptions leave Load.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using BosMon.Exceptions;

namespace AddTelegramDescriptions.ImporterExporter
{
    /// <summary>
    /// Reads a file as consecutive fixed-length records in ISO-8859-1 and hands each to ImportLine.
    /// </summary>
    abstract internal class Fms32DatFile : IFileImporter
    {
        private int m_datasetLength;
        private int m_failedItemsCount;

        List<IImportExportItem> m_items = new List<IImportExportItem>();

        public List<IImportExportItem> Items
        {
            get { return m_items; }
        }
        public int FailedItemsCount
        {
            get { return m_failedItemsCount; }
        }

        protected Fms32DatFile(int datasetLength)
        {
            m_datasetLength = datasetLength;
        }

        public void Load(string fileName)
        {
            StreamReader srFile = null;
            // The buffer is reused for every record; new string(buffer) copies it before
            // ImportLine sees it.
            char[] buffer = new char[m_datasetLength];

            m_failedItemsCount = 0;

            try
            {
                srFile = new StreamReader(fileName, Encoding.GetEncoding("iso-8859-1"));
                while (!srFile.EndOfStream)
                {
                    // A record shorter than the dataset length is counted as failed and not
                    // passed on.
                    int charsRead = srFile.ReadBlock(buffer, 0, m_datasetLength);
                    // With a length of 10 and a 25-character file, two records reach ImportLine
                    // and the last 5 characters count as one failure.
                    if (charsRead < m_datasetLength)
                    {
                        m_failedItemsCount++;
                        continue;
                    }
                    try
                    {
                        ImportLine(new string(buffer));
                    }
                    catch (BosMonArgumentException) { m_failedItemsCount++;}
                }
            }
            finally
            {
                // Closing in finally releases the file even when ImportLine throws another
                // exception type.
                if (srFile != null)
                {
                    srFile.Close();
                }
            }
        }

        protected abstract void ImportLine(string s);
    }
}
