/*
 * Shows Tetra status descriptions in a list view with four columns: formatted address, status,
 * short and long description, keeping the description in the item's Tag.
 */
using BosMon.Data.Descriptions;
using System.Windows.Forms;

sealed class TetraListViewAdapter : DescriptionListController<IDescription>
{
    protected override ListViewItem CreateListViewItemFromTelegramDescription( IDescription description )
    {
        // The cast throws InvalidCastException for any description that is not a
        // TetraStatusDescription.
        TetraStatusDescription d = (TetraStatusDescription) description;
        return new ListViewItem( new string[] { d.GetFormattedAddress(), d.Status, d.ShortDescription, d.LongDescription } ) { Tag = d };
    }
    
    public override void UpdateItem( ListViewItem item, IDescription description )
    {
        TetraStatusDescription d = (TetraStatusDescription) description;
        // Sub-item order must match the column order used when the item was created.
        item.SubItems[0].Text = d.GetFormattedAddress();
        item.SubItems[1].Text = d.Status;
        item.SubItems[2].Text = d.ShortDescription;
        item.SubItems[3].Text = d.LongDescription;
        item.Tag = description;
    }
}
