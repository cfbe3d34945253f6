/*
 * Base for CSV description files that can be both loaded and saved; subclasses decide how a parsed
 * row becomes an item. Load reads rows through CSVReader and passes each non-empty row to
 * ImportLine, counting rows rejected with BosMonArgumentException. Save writes every item in Items
 * as one line using the item's ToString. The public property and both interface views expose one
 * shared list, so exported and imported items live in the same collection.
 */
using System.Collections.Generic;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using BosMon.Utils;

namespace AddTelegramDescriptions.ImporterExporter
{
    abstract internal class CSVFile : CSVFunctions, IFileImporter, IFileExporter
    {
        #region Private Properties
        private List<IImportExportItem> m_items = new List<IImportExportItem>();
        #endregion

        #region Private Fields
        private int m_failedItemsCount;
        private int m_writtenItemsCount;
        #endregion

        #region Private Methods
        protected abstract void ImportLine(System.Collections.Generic.List<string> items);
        #endregion

        #region Public Methods

        public List<IImportExportItem> Items
        {
            get { return m_items; }
        }

        List<IImportExportItem> IFileImporter.Items
        {
            get { return m_items; }
        }

        List<IImportExportItem> IFileExporter.Items
        {
            get { return m_items; }
        }

        public int FailedItemsCount
        {
            get { return m_failedItemsCount; }
        }

        public int WrittenItemsCount
        {
            get { return m_writtenItemsCount; }
        }

        public void Load(string fileName)
        {
            FileInfo f_fi = new FileInfo(fileName);
            // The encoding is detected from the file by CSVReader.GetEncoding before the actual
            // read.
            System.Text.Encoding f_encoding = CSVReader.GetEncoding(fileName);
            Load(fileName, f_encoding);
        }

        public void Load(string fileName, System.Text.Encoding encoding)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new BosMonArgumentNullException();
            }

            using (CSVReader reader = new CSVReader(new FileInfo(fileName), encoding))
            {
                List<string> line;
                // Neither Items nor FailedItemsCount is reset here, so repeated loads append items
                // and add up failures.
                while ((line = reader.ReadRow()) != null)
                {
                    if (line.Count == 0)
                    {
                        continue;
                    }
                    try
                    {
                        ImportLine(line);
                    }
                    catch (BosMonArgumentException) { m_failedItemsCount++; }
                }
            }
        }

        public void Save(string filename)
        {
            // Without an explicit encoding, the file is written as ISO-8859-1.
            Save(filename, Encoding.GetEncoding("iso-8859-1"));
        }

        public void Save(string fileName, Encoding encoding)
        {
            StreamWriter f_sw = null;
            m_writtenItemsCount = 0;

            try
            {
                // The file is opened with append set to false, so an existing file is overwritten.
                f_sw = new StreamWriter(fileName, false, encoding);

                foreach (IImportExportItem i in m_items)
                {
                    // WriteLine(object) writes the item's ToString, which for CSVFileItem3 and
                    // CSVFileItem4 is the quoted CSV row.
                    f_sw.WriteLine(i);
                    m_writtenItemsCount++;
                }
            }
            finally
            {
                if (f_sw != null)
                {
                    f_sw.Close();
                }
            }
        }
        #endregion
    }
}
