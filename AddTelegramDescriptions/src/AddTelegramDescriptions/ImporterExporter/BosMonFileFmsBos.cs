/*
 * Reads the "bos" section of a BosMon file, turning each data line into a BosMonFmsBosItem.
 */
namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFileFmsBos : BosMonFile
    {
        public BosMonFileFmsBos()
        {
            Section = "bos";
        }

        protected override void ImportLine(string s)
        {
            BosMonFmsBosItem item = new BosMonFmsBosItem(s);
            Items.Add(item);
        }
    }
}
