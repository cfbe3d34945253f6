/*
 * CSV file of three-field rows read as CSVFileItem3. The descriptions constructor fills Items with
 * the inherited ExportFmsOkzRecords so the list can be saved.
 */
using System.Collections.Generic;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal class CSVFileOkzKennungen : CSVFile
    {
        public CSVFileOkzKennungen()
        {

        }

        public CSVFileOkzKennungen(IEnumerable<BosMon.Data.Descriptions.IDescription> descriptions)
        {
            Items.AddRange(ExportFmsOkzRecords(descriptions));
        }

        protected override void ImportLine(List<string> s)
        {
            CSVFileItem3 item = new CSVFileItem3(s);
            Items.Add(item);
        }
    }
}
