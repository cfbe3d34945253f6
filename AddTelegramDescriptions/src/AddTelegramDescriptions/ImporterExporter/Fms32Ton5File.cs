/*
 * Imports fixed-width records of 323 characters, turning each line into an Fms325TonItem appended
 * to Items.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System.Windows.Forms;

namespace AddTelegramDescriptions.ImporterExporter {
    class Fms32Ton5File : Fms32DatFile {
        public Fms32Ton5File() : base(323) { }

        protected override void ImportLine(string s) {
            Fms325TonItem item = new Fms325TonItem(s);
            Items.Add(item);
        }
    }
}
