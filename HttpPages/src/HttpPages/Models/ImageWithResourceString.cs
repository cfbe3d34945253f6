/*
 * Holds an image together with a resource string; both fields stay writable after construction.
 */
using System.Drawing;

namespace HttpPages.Models
{
    public class ImageWithResourceString
    {
        public Image Image;
        public string ResourceString;

        public ImageWithResourceString(Image image, string resourceString)
        {
            Image = image;
            ResourceString = resourceString;
        }
    }
}
