using System.Drawing;

/// <summary>
/// Images of the part's forms in place of their resource files, which are not in the repository: each image is a
/// blank placeholder bitmap, each icon none (the form keeps its default icon).
/// </summary>
internal sealed class FormImages
{
    public Placeholder GetObject(string name)
    {
        return new Placeholder();
    }

    internal sealed class Placeholder
    {
        public static explicit operator Image(Placeholder p) => new Bitmap(16, 16);

        public static explicit operator Icon(Placeholder p) => null;
    }
}
