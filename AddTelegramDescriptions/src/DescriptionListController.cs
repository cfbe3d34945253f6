/*
 * Keeps a list view of description records in step with a records collection, and filters and
 * selects its rows by text. listItems holds every row built from the records, while the view shows
 * only the rows that match currentFilter. AddItem and RemoveItem change records, listItems and the
 * view together. RefreshItems rebuilds only listItems, so Filter must run after it before the view
 * shows the result. Each row's Tag carries its record. Key and double-click handlers on the view
 * call the activate and delete callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data.Descriptions;
using BosMon.Gui;
using BosMon.UserManagement;

internal partial class DescriptionListController<T> where T : IDescription
{
    /// <summary>
    /// Full unfiltered set of rows; the view's Items is the subset of it chosen by currentFilter.
    /// </summary>
    public readonly List<ListViewItem> listItems = new List<ListViewItem>();

    public readonly BosMonListView listView;
    public readonly bool includeEmpty;
    public readonly Action onCreate;
    public readonly Action onActivate;
    public readonly Action onDelete;
    public readonly AddTelegramDescriptions.Prefs.IDescriptionRecords<T> records;
    public DESCRIPTION_PARTS descriptionFilter;
    /// <summary>
    /// Null means no filter, so every row in listItems is shown.
    /// </summary>
    public string currentFilter;
    public readonly bool useLocation;
    public bool isModified;

    public DescriptionListController(BosMonListView listView, AddTelegramDescriptions.Prefs.IDescriptionRecords<T> records, DESCRIPTION_PARTS descriptionFilter, Action onCreate, Action onActivate, Action onDelete, bool includeEmpty, bool useLocation)
    {
        this.listView = listView;
        this.includeEmpty = includeEmpty;
        this.descriptionFilter = descriptionFilter;
        this.records = records;
        this.useLocation = useLocation;
        this.onCreate = onCreate;
        this.onActivate = onActivate;
        this.onDelete = onDelete;

        AddEventHandlers();
    }

    protected static bool ContainsText(string filter, ListViewItem item)
    {
        foreach (ListViewItem.ListViewSubItem subitem in item.SubItems)
        {
            // Ordinal, case-insensitive substring test across every column; an empty filter
            // matches any row because IndexOf of an empty string returns 0.
            if (subitem.Text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
        }

        return false;
    }

    protected static string JoinAccountNames(AccountTag[] tags)
    {
        string result = string.Empty;

        if (tags != null)
        {
            foreach (AccountTag tag in tags)
            {
                if (result.Length > 0)
                {
                    // A separator from the resources goes between names but not before the first,
                    // so two tags give "A<sep>B"; null or empty tags give an empty string.
                    result += ResourceStrings.GetString(401563007);
                }

                result += tag.Name;
            }
        }

        return result;
    }

    private void AddEventHandlers()
    {
        listView.KeyDown += OnListViewKeyDown;
        listView.DoubleClick += OnListViewDoubleClick;
        listView.Resize += OnListViewResize;
    }

    private void OnListViewResize(object sender, EventArgs e)
    {
    }

    private void OnListViewDoubleClick(object sender, EventArgs e)
    {
        onActivate();
    }

    private void OnListViewKeyDown(object sender, KeyEventArgs e)
    {
        // Delete calls onDelete and returns at once; Return calls onActivate; all other keys are
        // ignored.
        if (e.KeyCode == Keys.Delete)
        {
            onDelete();
            return;
        }

        if (e.KeyCode == Keys.Return)
        {
            onActivate();
        }
    }

    private void RemoveEventHandlers()
    {
        listView.KeyDown -= OnListViewKeyDown;
        listView.DoubleClick -= OnListViewDoubleClick;
        listView.Resize -= OnListViewResize;
    }

    public virtual void RemoveItem(ListViewItem item)
    {
        // The Tag must hold a T, as set by CreateListViewItemFromTelegramDescription or
        // UpdateItem, or this cast throws.
        T r = (T)item.Tag;

        listItems.Remove(item);
        listView.Items.Remove(item);

        records.Remove(r);
    }

    public bool SelectMatching(string term)
    {
        // The search starts just past the highest selected row, so repeated calls step through the
        // matches; with rows 2 and 5 selected it starts at 6. It does not wrap to the top, and it
        // returns false once no later row matches.
        int minIndex = 0;

        if (listView.SelectedIndices != null)
        {
            foreach (int i in listView.SelectedIndices)
            {
                if (i >= minIndex)
                {
                    minIndex = i + 1;
                }
            }
        }

        for (int i = minIndex; i < listView.Items.Count; i++)
        {
            if (ContainsText(term, listView.Items[i]))
            {
                // Only the found row stays selected, and it is scrolled into view.
                listView.SelectedItems.Clear();
                listView.Items[i].Selected = true;
                listView.Items[i].EnsureVisible();
                return true;
            }
        }

        return false;
    }

    public void Filter(string filter)
    {
        HasFilter(listView, listItems, filter);
        // currentFilter is kept so that later AddItem calls apply the same test to new rows.
        currentFilter = filter;
    }

    private static void HasFilter(ListView listView, List<ListViewItem> items, string filter)
    {
        string f = filter;

        // The view is cleared and refilled from listItems between BeginUpdate and EndUpdate; the
        // finally makes EndUpdate run even if adding fails.
        listView.BeginUpdate();

        try
        {
            listView.Items.Clear();

            if (f == null)
            {
                listView.Items.AddRange(items.ToArray());
            }
            else
            {
                listView.Items.AddRange(items.Where(item => ContainsText(f, item)).ToArray());
            }
        }
        finally
        {
            listView.EndUpdate();
        }
    }

    protected virtual ListViewItem CreateListViewItemFromTelegramDescription(T telegram)
    {
        // With useLocation the row has four columns: address, location, short and long
        // description. Otherwise it has three, without location. In the four-column case the
        // record must implement IDescriptionWithLocation or the cast throws.
        if (useLocation)
        {
            return new ListViewItem(new[] { telegram.GetFormattedAddress(), ((IDescriptionWithLocation)telegram).Location, telegram.ShortDescription, telegram.LongDescription }) { Tag = telegram };
        }

        return new ListViewItem(new[] { telegram.GetFormattedAddress(), telegram.ShortDescription, telegram.LongDescription }) { Tag = telegram };
    }

    public virtual ListViewItem AddItem(T telegram)
    {
        var item = CreateListViewItemFromTelegramDescription(telegram);

        listItems.Add(item);
        records.Add(telegram);

        // The new row always enters listItems and records, but it enters the view only if it
        // passes the current filter.
        if (currentFilter == null || ContainsText(currentFilter, item))
        {
            listView.Items.Add(item);
        }

        return item;
    }

    public virtual void UpdateItem(ListViewItem item, IDescription telegram)
    {
        // The column indices must match the layout that CreateListViewItemFromTelegramDescription
        // chose for the same useLocation value.
        if (useLocation)
        {
            var telegramDescriptionWithLocation = (IDescriptionWithLocation)telegram;

            item.SubItems[0].Text = telegramDescriptionWithLocation.GetFormattedAddress();
            item.SubItems[1].Text = telegramDescriptionWithLocation.Location;
            item.SubItems[2].Text = telegramDescriptionWithLocation.ShortDescription;
            item.SubItems[3].Text = telegramDescriptionWithLocation.LongDescription;
            item.Tag = telegram;
        }
        else
        {
            item.SubItems[0].Text = telegram.GetFormattedAddress();
            item.SubItems[1].Text = telegram.ShortDescription;
            item.SubItems[2].Text = telegram.LongDescription;
            item.Tag = telegram;
        }
    }

    public virtual void RefreshItems()
    {
        listItems.Clear();

        // Null records leave listItems empty. Null entries are skipped, and empty records are kept
        // only when includeEmpty is set. The view itself is not touched here.
        if (records != null)
        {
            foreach (T r in records)
            {
                if (r == null)
                {
                    continue;
                }

                if (includeEmpty || !r.IsEmpty())
                {
                    var item = CreateListViewItemFromTelegramDescription(r);

                    listItems.Add(item);
                }
            }
        }
    }

    public virtual void UpdateView()
    {
        using (var resizer = new ListViewBeginEndUpdateHelper(listView))
        {
            // Each column but the last ends at the wider of its header and its content: a header
            // of 80 and content of 60 gives 80, and a header of 80 and content of 120 gives 120.
            for (int j = 0; j < listView.Columns.Count - 1; j++)
            {
                listView.Columns[j].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);

                int width = listView.Columns[j].Width;

                listView.Columns[j].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);

                if (listView.Columns[j].Width < width)
                {
                    listView.Columns[j].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
                }
            }

            // The last column is sized only to its header.
            listView.Columns[listView.Columns.Count - 1].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
        }
    }
}
