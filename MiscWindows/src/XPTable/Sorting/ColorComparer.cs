/*
 * Sorts table cells whose Data holds a Color, by hue first, then saturation, then brightness.
 * Cells with null Data come before any color, and two nulls are equal. The table model, column and
 * sort order are passed straight to ComparerBase.
 */
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Sorting;

public sealed class ColorComparer : ComparerBase
{
    public ColorComparer(TableModel tableModel, int column, SortOrder sortOrder)
        : base(tableModel, column, sortOrder) { }

    protected override int CompareItems(Cell vehicle1, Cell vehicle2)
    {
        if (vehicle1.Data == null && vehicle2.Data == null)
            return 0;
        if (vehicle1.Data == null)
            return -1;
        if (vehicle2.Data == null)
            return 1;

        // Any non-null Data must be a boxed Color, or the cast throws.
        Color v1 = (Color)vehicle1.Data;
        Color v2 = (Color)vehicle2.Data;

        // Example: red has hue 0 and green hue 120, so red sorts first. Grays all have hue 0 and
        // saturation 0, so among themselves they sort by brightness.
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
