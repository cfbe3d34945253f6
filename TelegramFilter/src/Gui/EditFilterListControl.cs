namespace TelegramFilter.Gui
{
    /// <summary>
    /// The filter list editor for a concrete FilterList.
    /// </summary>
    public class EditFilterListControl : EditFilterListControl2
    {
        public new Filter.FilterList FilterList
        {
            get { return (Filter.FilterList)base.FilterList; }
            set { base.FilterList = value; }
        }
    }
}
