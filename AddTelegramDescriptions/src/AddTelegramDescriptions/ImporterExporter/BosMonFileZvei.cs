/*
 * Reads the "zvei" section of a BosMon file, turning each data line into a BosMonZveiItem.
 */
namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFileZvei : BosMonFile
    {
        public BosMonFileZvei()
        {
            Section = "zvei";
        }

        protected override void ImportLine(string s)
        {
            BosMonZveiItem item = new BosMonZveiItem(s);
            Items.Add(item);
        }
    }
}
