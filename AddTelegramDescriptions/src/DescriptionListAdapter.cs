/*
 * Shows status descriptions as five-column list view rows and refreshes existing rows in place,
 * reading every record as a StatusDescription. Both paths fill address, direction, sub-description
 * count, short text and long text, and fall back to the system window colours when a record has no
 * colour. The constructor hands everything to the base controller and always passes false as the
 * last flag.
 */
using System.Windows.Forms;
using System.Drawing;
using BosMon.Data.Descriptions;

sealed class DescriptionListAdapter : DescriptionListController<IDescription>
{
  public DescriptionListAdapter(BosMon.Gui.BosMonListView listView, AddTelegramDescriptions.Prefs.IDescriptionRecords<IDescription> records, DESCRIPTION_PARTS parts, System.Action onCreate, System.Action onActivate, System.Action onDelete, bool includeEmpty)
    : base(listView, records, parts, onCreate, onActivate, onDelete, includeEmpty, false)
  {
  }

  protected override ListViewItem CreateListViewItemFromTelegramDescription(IDescription aDescription)
  {
    // The cast throws InvalidCastException if the records hold any other IDescription type.
    StatusDescription description = (StatusDescription) aDescription;

    // The column order here must match the SubItems indices 0 to 4 used in UpdateItem, or a
    // refresh writes values into the wrong columns.
    var item = new ListViewItem(new string[5] {
          description.GetFormattedAddress(),
          description.GetFormattedDirection(),
          description.Descriptions.Count.ToString(),
          description.ShortDescription,
          description.LongDescription
          }) { Tag = description };
    // Color.IsEmpty is true only for an unset Color, so a record with no colour gets the default
    // window colours.
    item.BackColor = (!description.BackColor.IsEmpty ? description.BackColor : Color.FromKnownColor(KnownColor.Window));
    item.ForeColor = (!description.ForeColor.IsEmpty ? description.ForeColor : Color.FromKnownColor(KnownColor.WindowText));
    return item;
  }

  public override void UpdateItem(ListViewItem aListViewItem, IDescription aDescription)
  {
    StatusDescription description = (StatusDescription) aDescription;

    aListViewItem.SubItems[0].Text = description.GetFormattedAddress();
    aListViewItem.SubItems[1].Text = description.GetFormattedDirection();
    aListViewItem.SubItems[2].Text = description.Descriptions.Count.ToString();
    aListViewItem.SubItems[3].Text = description.ShortDescription;
    aListViewItem.SubItems[4].Text = description.LongDescription;
    aListViewItem.BackColor = (!description.BackColor.IsEmpty ? description.BackColor : Color.FromKnownColor(KnownColor.Window));
    aListViewItem.ForeColor = description.ForeColor.IsEmpty ? Color.FromKnownColor(KnownColor.WindowText) : description.ForeColor;
    // The Tag is reset to the record so that later lookups from the row still reach the current
    // description.
    aListViewItem.Tag = aDescription;
  }
}
