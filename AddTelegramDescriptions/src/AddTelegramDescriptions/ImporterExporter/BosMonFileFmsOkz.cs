/*
 * Reads the "okz" section of a BosMon file, turning each data line into a BosMonFmsOkzItem.
 */
namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFileFmsOkz : BosMonFile
    {
        public BosMonFileFmsOkz()
        {
            Section = "okz";
        }

        protected override void ImportLine(string s)
        {
            BosMonFmsOkzItem item = new BosMonFmsOkzItem(s);
            Items.Add(item);
        }
    }
}
