/*
 * Reads the "fzg" section of a BosMon file, turning each data line into a BosMonFmsFzgItem.
 */
namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFileFmsFzg : BosMonFile
    {
        public BosMonFileFmsFzg()
        {
            Section = "fzg";
        }

        protected override void ImportLine(string s)
        {
            BosMonFmsFzgItem item = new BosMonFmsFzgItem(s);
            Items.Add(item);
        }
    }
}
