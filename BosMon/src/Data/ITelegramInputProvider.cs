/*
 * Describes one telegram input method by name, category, description and image. It creates,
 * deletes and edits ITelegramSource settings, editing through a dialog that returns a Windows
 * Forms DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BosMon.Data
{
    public interface ITelegramInputProvider
    {
        /// <summary>
        /// Title of this provider/input method.
        /// </summary>
        string Name { get; }

        string Category { get; }
        string Description { get; }
        Image Image { get; }
        DialogResult EditSettings(ITelegramSource settings);
        ITelegramSource CreateSettings();
        void DeleteSettings(ITelegramSource settings);
    }
}
