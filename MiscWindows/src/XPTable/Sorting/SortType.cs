namespace XPTable.Sorting;

/// <summary>
/// Specifies the algorithm used to sort table rows.
/// </summary>
public enum SortType
{
    AutoSort = 0,
    HeapSort = 1,
    InsertionSort = 2,
    MergeSort = 3,
    ShellSort = 4,
}
