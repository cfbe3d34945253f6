/*
 * Sorts the list's rows in place with a recursive merge sort. Each merge shifts rows one place
 * right instead of using a second buffer.
 */
#pragma warning disable CS1591

internal sealed class MergeSorter : ListSorterBase
{
    public override void Sort()
    {
        if( this.GetList() == null )
            return;

        // An empty list calls Sort(0, -1), which returns at once because left is not less than
        // right.
        Sort( 0, this.GetList().Rows.Count - 1 );
    }

    private void Sort(int left, int right)
    {
        if( this.GetList() == null )
            return;

        if ( left >= right )
            return;

        int current, compare;
        int middle = ( left + right) / 2;

        Sort( left, middle );
        Sort( middle + 1, right );

        int sortedMax = middle;
        current = middle + 1;

        // Left half [1,4] and right half [2]: 1 is less than 2, so left advances. 4 is not less
        // than 2, so 4 shifts right and 2 goes into its slot, giving [1,2,4]. Equal rows take the
        // else branch.
        while( left <= sortedMax && current <= right )
        {
            if ( this.CompareRows( this.GetList().Rows[left], this.GetList().Rows[current] ) < 0  )
                left++;
            else
            {
                ListRow item = GetList().Rows[current];
                for( compare = (current - 1); compare >= left; compare-- )
                    SetRow( compare + 1, GetList().Rows[compare] );

                SetRow( left, item );
                left++;
                sortedMax++;
                current++;
            }
        }
    }
}
#pragma warning restore CS1591
