/*
 * Reads the "status" section of a BosMon file, turning each data line into a BosMonFmsStatusItem.
 */
namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFileFmsStatus : BosMonFile
    {
        public BosMonFileFmsStatus()
        {
            Section = "status";
        }

        protected override void ImportLine(string s)
        {
            BosMonFmsStatusItem item = new BosMonFmsStatusItem(s);
            Items.Add(item);
        }
    }
}
