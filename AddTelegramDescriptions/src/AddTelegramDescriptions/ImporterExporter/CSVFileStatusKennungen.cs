/*
 * CSV file of four-field rows read as CSVFileItem4. The descriptions constructor fills Items with
 * the inherited ExportFmsStatusRecords so the list can be saved.
 */
using System.Collections.Generic;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal class CSVFileStatusKennungen : CSVFile
    {
        public CSVFileStatusKennungen()
        {
        }

        public CSVFileStatusKennungen(IEnumerable<BosMon.Data.Descriptions.IDescription> descriptions)
        {
            Items.AddRange(ExportFmsStatusRecords(descriptions));
        }

        protected override void ImportLine(List<string> s)
        {
            CSVFileItem4 item = new CSVFileItem4(s);
            Items.Add(item);
        }
    }
}
