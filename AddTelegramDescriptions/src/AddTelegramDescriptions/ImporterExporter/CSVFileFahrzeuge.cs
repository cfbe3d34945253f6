/*
 * CSV file of four-field rows read as CSVFileItem4. The descriptions constructor fills Items with
 * the inherited ExportFmsFzgRecords so the list can be saved.
 */
using System.Collections.Generic;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal class CSVFileFahrzeuge : CSVFile
    {
        public CSVFileFahrzeuge()
        {
        }

        public CSVFileFahrzeuge(IEnumerable<BosMon.Data.Descriptions.IDescription> descriptions)
        {
            Items.AddRange(ExportFmsFzgRecords(descriptions));
        }

        protected override void ImportLine(List<string> s)
        {
            CSVFileItem4 item = new CSVFileItem4(s);
            Items.Add(item);
        }
    }
}
