using System.Drawing;

namespace TetraEvents.Properties
{
    /// <summary>
    /// The action images; the image resources are not in the repository, so each is a blank placeholder bitmap.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap speaker_notes_24x24 => new Bitmap(24, 24);

        internal static Bitmap switch_group_24x24 => new Bitmap(24, 24);
    }
}
