/*
 * Shows TETRA ISSI descriptions as five-column list view rows: formatted address, Opta, location,
 * short description and long description. The description object is kept in Tag so it can be
 * retrieved from the row.
 */
using System.Windows.Forms;
using BosMon.Data.Descriptions;

/// <summary>
/// Maps descriptions to list view items.
/// </summary>
internal sealed class DescriptionListItemMapper : DescriptionListController<IDescription>
{
	public DescriptionListItemMapper(BosMon.Gui.BosMonListView listView, AddTelegramDescriptions.Prefs.IDescriptionRecords<IDescription> records, DESCRIPTION_PARTS parts, System.Action onCreate, System.Action onActivate, System.Action onDelete, bool includeEmpty)
		: base(listView, records, parts, onCreate, onActivate, onDelete, includeEmpty, false)
	{
	}

	protected override ListViewItem CreateListViewItemFromTelegramDescription(IDescription obj)
	{
		// The cast throws if the record is not a TetraIssiDescription.
		TetraIssiDescription descr = (TetraIssiDescription)obj;

		string[] items = new string[]
		{
				descr.GetFormattedAddress(), descr.Opta, descr.Location,
				descr.ShortDescription, descr.LongDescription,
		};

		ListViewItem liv = new ListViewItem(items)
		{
			Tag = descr
		};

		return liv;
	}

	public override void UpdateItem(ListViewItem item, IDescription obj)
	{
		TetraIssiDescription descr = (TetraIssiDescription)obj;
		// Sub-items are written in the same order that CreateListViewItemFromTelegramDescription
		// builds them, so the item must already have five sub-items.
		item.SubItems[0].Text = descr.GetFormattedAddress();
		item.SubItems[1].Text = descr.Opta;
		item.SubItems[2].Text = descr.Location;
		item.SubItems[3].Text = descr.ShortDescription;
		item.SubItems[4].Text = descr.LongDescription;
		item.Tag = obj;
	}
}
