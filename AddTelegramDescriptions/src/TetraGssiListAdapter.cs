/*
 * Turns Tetra GSSI descriptions into four-column list view rows. Creating a row casts the
 * description, fills the columns and keeps the description in the item's Tag. Updating rewrites
 * the same columns in place.
 */
using System.Windows.Forms;
using BosMon.Data.Descriptions;

internal sealed class TetraGssiListAdapter : DescriptionListController<IDescription>
{
    public TetraGssiListAdapter(BosMon.Gui.BosMonListView listView, AddTelegramDescriptions.Prefs.IDescriptionRecords<IDescription> records, DESCRIPTION_PARTS parts, System.Action onCreate, System.Action onActivate, System.Action onDelete, bool includeEmpty)
        : base(listView, records, parts, onCreate, onActivate, onDelete, includeEmpty, false)
    {
    }

    protected override ListViewItem CreateListViewItemFromTelegramDescription(IDescription description)
    {
        // This direct cast throws InvalidCastException for any other IDescription, so the records
        // must hold only TetraGssiDescription objects.
        TetraGssiDescription gssi = (TetraGssiDescription)description;
        // Four columns in this order: address, mode, short and long description. UpdateItem writes
        // the same indices and must stay in step.
        string[] columns = new string[4];
        columns[0] = gssi.GetFormattedAddress();
        columns[1] = gssi.Mode.ToString();
        columns[2] = gssi.ShortDescription;
        columns[3] = gssi.LongDescription;
        ListViewItem item = new ListViewItem(columns);
        // The Tag lets a selected row lead back to its description.
        item.Tag = gssi;
        return item;
    }

    public override void UpdateItem(ListViewItem item, IDescription description)
    {
        TetraGssiDescription gssi = (TetraGssiDescription)description;
        // Sub-item 0 is the item's own text, the address.
        item.SubItems[0].Text = gssi.GetFormattedAddress();
        // The item needs at least four sub-items, as one built by
        // CreateListViewItemFromTelegramDescription has; otherwise the indexer throws
        // ArgumentOutOfRangeException.
        item.SubItems[1].Text = gssi.Mode.ToString();
        item.SubItems[2].Text = gssi.ShortDescription;
        item.SubItems[3].Text = gssi.LongDescription;
        // The Tag is replaced so the row points at the description it now shows.
        item.Tag = description;
    }
}
