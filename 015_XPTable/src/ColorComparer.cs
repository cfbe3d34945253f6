using BosMon;
using System.Drawing;

/// <summary>
/// Rows without a colour sort first; coloured rows sort by hue, then saturation, then brightness.
/// </summary>
internal sealed class ColorComparer : RollingStockColumnComparer
{
    protected override int CompareColors(Cell2 vehicle1, Cell2 vehicle2)
    {
        // Both uncoloured count as equal, so their order comes from the sort only.
        if (vehicle1.MarkingColor == null && vehicle2.MarkingColor == null)
            return 0;
        if (vehicle1.MarkingColor == null)
            return -1;
        if (vehicle2.MarkingColor == null)
            return 1;

        Color v1 = (Color)vehicle1.MarkingColor;
        Color v2 = (Color)vehicle2.MarkingColor;

        if (v1.GetHue() < v2.GetHue())
            return -1;
        if (v1.GetHue() > v2.GetHue())
            return 1;
        if (v1.GetSaturation() < v2.GetSaturation())
            return -1;
        if (v1.GetSaturation() > v2.GetSaturation())
            return 1;
        if (v1.GetBrightness() < v2.GetBrightness())
            return -1;
        if (v1.GetBrightness() > v2.GetBrightness())
            return 1;

        return 0;
    }
}
