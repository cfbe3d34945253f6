/*
 * Lazily yields embedded images whose manifest resource names match a prefix and suffix. Each
 * resource is decoded only when the caller reaches it during enumeration. Resources without a
 * stream are skipped.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using HttpPages.Models;

internal static class ImageResourceLoader
{
        public static IEnumerable<ImageWithResourceString> LoadImages(Assembly assembly, string prefix, string suffix)
        {
            // Optimization: List<T> isn't needed since we stream and process the files assynchronously
            foreach (var name in ResourceNameProvider.GetAllResourceNames(assembly).Where(resourceName =>
                        resourceName.StartsWith(prefix)
                    && resourceName.EndsWith(suffix)))
            {
                Image image = null;
                using (var stream = assembly.GetManifestResourceStream(name))
                {
                    if (stream != null)
                    {
                        // Copying into a new Bitmap lets the image outlive the resource stream; an
                        // image made by Image.FromStream needs its stream kept open.
                        using (var original = Image.FromStream(stream))
                            image = new Bitmap(original);
                    }
                }
                if (image is null)
                    continue;
                // Drops the prefix plus one separator character but keeps the suffix, so prefix
                // "App.Images" with resource "App.Images.logo.png" yields "logo.png".
                yield return new ImageWithResourceString(image, name.Substring(prefix.Length + 1));
            }
        }
}
