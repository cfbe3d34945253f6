/*
 * CSV file whose rows have four fields, read as CSVFileItem4. The descriptions constructor fills
 * Items with the inherited ExportZveiRecords for saving; the default constructor is for loading.
 */
using System.Collections.Generic;

namespace AddTelegramDescriptions.ImporterExporter
{
    internal class CSVFile5Ton : CSVFile
    {
        #region Constructors
        public CSVFile5Ton()
        {
        }

        public CSVFile5Ton(IEnumerable<BosMon.Data.Descriptions.IDescription> descriptions)
        {
            Items.AddRange(ExportZveiRecords(descriptions));
        }
        #endregion

        protected override void ImportLine(List<string> s)
        {
            CSVFileItem4 item = new CSVFileItem4(s);
            Items.Add(item);
        }
    }
}
