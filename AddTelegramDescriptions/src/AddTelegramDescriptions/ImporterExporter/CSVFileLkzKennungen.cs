/*
 * CSV file of three-field rows read as CSVFileItem3. The descriptions constructor fills Items with
 * the inherited ExportFmsLkzRecords so the list can be saved.
 */
using System.Collections.Generic;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal class CSVFileLkzKennungen : CSVFile
    {
        public CSVFileLkzKennungen()
        {

        }

        public CSVFileLkzKennungen(IEnumerable<BosMon.Data.Descriptions.IDescription> descriptions)
        {
            Items.AddRange(ExportFmsLkzRecords(descriptions));
        }

        protected override void ImportLine(List<string> s)
        {
            CSVFileItem3 item = new CSVFileItem3(s);
            Items.Add(item);
        }
    }
}
