/*
 * Reads the "pocsag" section of a BosMon file, turning each data line into a BosMonPocsagItem.
 */
namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFilePocsag : BosMonFile
    {
        public BosMonFilePocsag()
        {
            Section = "pocsag";
        }

        protected override void ImportLine(string s)
        {
            BosMonPocsagItem item = new BosMonPocsagItem(s);
            Items.Add(item);
        }
    }
}
