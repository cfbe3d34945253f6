using System.Drawing;

namespace TelegramsEvents.Properties
{
    /// <summary>
    /// Images of the actions. The image files are not in the source: each is a blank placeholder bitmap.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap cmd => new Bitmap(24, 24);

        internal static Bitmap brand_awareness_24x24 => new Bitmap(24, 24);

        internal static Bitmap sound => new Bitmap(16, 16);

        internal static Bitmap sound2 => new Bitmap(16, 16);

        internal static Bitmap nosound => new Bitmap(16, 16);

        internal static Bitmap settings_ethernet_24x24 => new Bitmap(24, 24);

        internal static Bitmap mic_24x24 => new Bitmap(24, 24);

        internal static Bitmap move_group_24x24 => new Bitmap(24, 24);
    }
}
