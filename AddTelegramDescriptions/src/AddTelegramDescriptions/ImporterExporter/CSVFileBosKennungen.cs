/*
 * CSV file of three-field rows read as CSVFileItem3. The descriptions constructor fills Items with
 * the inherited ExportFmsBosRecords so the list can be saved.
 */
using System.Collections.Generic;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal class CSVFileBosKennungen : CSVFile
    {
        public CSVFileBosKennungen()
        {

        }

        public CSVFileBosKennungen(IEnumerable<BosMon.Data.Descriptions.IDescription> descriptions)
        {
            Items.AddRange(ExportFmsBosRecords(descriptions));
        }

        protected override void ImportLine(List<string> s)
        {
            CSVFileItem3 item = new CSVFileItem3(s);
            Items.Add(item);
        }
    }
}
