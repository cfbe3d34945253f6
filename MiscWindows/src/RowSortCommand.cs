/// <summary>
/// Sorts the model's rows in place by insertion sort, ordered by CompareRows. Equal rows keep their
/// relative order, and a null model leaves the method with nothing to do.
/// </summary>
sealed class RowSortCommand : ListSorterBase
{
    public override void SortRows()
    {
        if (Model() == null) return;

        RowCollection rows = Model().Rows;

        for (int i = 1; i < rows.Count; ++i)
        {
            int j = i;

            ListRow currentRow = rows[i];

            while (j > 0 && CompareRows(rows[j - 1], currentRow) > 0)
            {
                SetRow(j, rows[j - 1]);
                --j;
            }

            SetRow(j, currentRow);
        }
    }
}
