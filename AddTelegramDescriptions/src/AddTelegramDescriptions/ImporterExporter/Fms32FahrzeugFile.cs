/*
 * Passes record length 515 to the Fms32DatFile base and turns each record it receives into a
 * Fms32FahrzeugItem added to Items.
 */
namespace AddTelegramDescriptions.ImporterExporter
{
    class Fms32FahrzeugFile : Fms32DatFile
    {
        private const int DATASET_LENGTH = 515;

        public Fms32FahrzeugFile()
            : base(DATASET_LENGTH)
        {
        }

        protected override void ImportLine(string s)
        {
            Fms32FahrzeugItem item = new Fms32FahrzeugItem(s);
            Items.Add(item);
        }
    }
}
