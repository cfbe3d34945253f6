using System;
using System.ComponentModel;
using System.Drawing;
using XPTable.Models;
using BosMon;

/// <summary>
/// Custom Images for weather warning table
/// </summary>
internal sealed class ImageCellSettings
{
    /// <summary>
    /// The image represented by the cell
    /// </summary>
    private Image image;

    /// <summary>
    /// The image's size mode
    /// </summary>
    private ImageSizeMode imageSizeMode;

    /// <summary>
    /// Creates a new ImageCellSettings object
    /// </summary>
    public ImageCellSettings()
    {
        image = null;
        this.imageSizeMode = ImageSizeMode.Normal;
    }

    #region Properties

    /// <summary>
    /// Gets the image represented by the cell.
    /// </summary>
    /// <returns>The image.</returns>
    public Image GetImage()
    {
        return image;
    }

    /// <summary>
    /// Sets the image represented by the cell
    /// </summary>
    /// <param name="img">The image</param>
    public void SetImage(Image img)
    {
        // The image is kept as given, and this class never disposes it.
        image = img;
    }

    /// <summary>
    /// Gets the imageSizeMode.
    /// </summary>
    /// <returns>The imageSizeMode.</returns>
    public ImageSizeMode GetSizeMode()
    {
        return imageSizeMode;
    }

    /// <summary>
    /// Sets the image's size mode
    /// </summary>
    /// <param name="mode">The image's size mode</param>
    public void SetSizeMode(ImageSizeMode mode)
    {
        // Undefined values throw, so GetSizeMode only returns a defined member.
        if (!Enum.IsDefined(typeof(ImageSizeMode), mode))
        {
            throw new InvalidEnumArgumentException("mode", (int) mode, typeof(ImageSizeMode));
        }
        if (imageSizeMode != mode)
        {
            imageSizeMode = mode;
        }
    }

    #endregion
}
