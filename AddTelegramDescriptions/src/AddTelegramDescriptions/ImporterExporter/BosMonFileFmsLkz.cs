/*
 * Reads the "lkz" section of a BosMon file, turning each data line into a BosMonFmsLkzItem.
 */
namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFileFmsLkz : BosMonFile
    {
        public BosMonFileFmsLkz()
        {
            Section = "lkz";
        }

        protected override void ImportLine(string s)
        {
            BosMonFmsLkzItem item = new BosMonFmsLkzItem(s);
            Items.Add(item);
        }
    }
}
