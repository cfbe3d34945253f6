/// <summary>
/// Which of add, edit, copy and delete a list offers.
/// </summary>
internal partial class DescriptionListController<T>
{
    [System.Flags]
    public enum DESCRIPTION_PARTS
    {
        ADD = 1,
        EDIT = 2,
        COPY = 4,
        DELETE = 8,
        ADD_EDIT_COPY_DELETE = ADD | EDIT | COPY | DELETE
    }
}
