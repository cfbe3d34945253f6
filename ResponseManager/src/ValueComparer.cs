/*
 * Orders grid cells by their dmo value: null sorts before non-null, and two values of the same
 * type that both implement IComparable use CompareTo. Values of different types, or of a type that
 * isn't comparable, return 1.
 */
using System;

internal sealed class ValueComparer : ComparerBase
{
    protected override int CompareItems(GridCell x, GridCell y)
    {
        object valueX = x.dmo;
        object valueY = y.dmo;
        if (valueX == null && valueY == null)
        {
            return 0;
        }
        if (valueX == null)
        {
            return -1;
        }
        if (valueY == null)
        {
            return 1;
        }
        if (valueX.GetType() != valueY.GetType())
        {
            return 1;
        }
        IComparable comparable2 = valueX as IComparable;
        IComparable comparable3 = valueY as IComparable;
        if (comparable2 != null && comparable3 != null)
        {
            return comparable2.CompareTo(comparable3);
        }
        return 1;
    }
}
