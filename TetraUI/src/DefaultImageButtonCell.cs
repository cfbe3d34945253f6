/*
 * Shows one bitmap in the hot, disabled and normal states. The bitmap is loaded once for the type
 * and shared by all instances.
 */
using System.Drawing;

internal sealed class DefaultImageButtonCell : ImageButtonCell 
{
    public DefaultImageButtonCell()
    {
        SetHotImage(DefaultImage);
        SetDisabledImage(DefaultImage);
        SetNormalImage(DefaultImage);
    }
    private static readonly Image DefaultImage = AppResources.GetBitmap();
}
