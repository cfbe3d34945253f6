/*
 * Orders ListRow objects by ascending WagonNumber for non-generic sorting, with null placed before
 * any row.
 */
using System.Collections;
using BosMon;

internal sealed class ItemComparer : IComparer
{
    public int Compare(object ox, object oy)
    {
        // A non-null argument that is not a ListRow makes the cast throw InvalidCastException.
        ListRow x = (ListRow)ox;
        ListRow y = (ListRow)oy;
        if (x == null)
        {
            if( y == null)
                return 0;
        }
        // Only x is null here, so null sorts first.
        if (x == null)
            return -1;
        if (y == null)
            return 1;
        if (x.WagonNumber() < y.WagonNumber())
            return -1;
        if (x.WagonNumber() > y.WagonNumber())
            return 1;
        return 0;
    }
}
