internal sealed class WarningListSorter : ListViewSorter
{
    public override void __n2be4fe7af44eef81ddbe4720()
    {
        // An empty table gives high -1, which the low >= high check in MergeSort returns on at
        // once.
        MergeSort(0, GetTable().dox.Count - 1);
    }
    
    private void MergeSort(int low, int high)
    {
        if (GetTable() == null)
        {
            return;
        }
        if (low >= high)
        {
            return;
        }
        int right, index;
        int middle = (low + high) / 2;
        MergeSort(low, middle);
        MergeSort(middle + 1, high);
        int leftEnd = middle;
        right = middle + 1;
        // In-place merge: a right row that does not sort strictly before the left one is shifted
        // in front of it, moving the whole left run up by one.
        while (low <= leftEnd && right <= high)
        {
            if (CompareRows(GetTable().dox[low], GetTable().dox[right]) < 0)
            {
                low++;
            }
            else
            {
                DefaultColumn row = GetTable().dox[right];
                for (index = right - 1; index >= low; index--)
                {
                    SetRow(index + 1, GetTable().dox[index]);
                }
                SetRow(low, row);
                low++;
                // The left run moved one slot right, so its end and the right cursor advance
                // together.
                leftEnd = leftEnd + 1;
                right = right + 1;
            }
        }
    }
}
