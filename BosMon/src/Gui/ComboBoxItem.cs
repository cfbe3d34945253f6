/*
 * Pairs a display string with an arbitrary Tag object; ToString returns Text, so list controls
 * show Text.
 */
namespace BosMon.Gui
{
    public class ComboBoxItem
    {
        public object Tag;
        public string Text;

        public ComboBoxItem()
        {
            Text = string.Empty;
        }

        public ComboBoxItem(string text)
        {
            Text = text;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
