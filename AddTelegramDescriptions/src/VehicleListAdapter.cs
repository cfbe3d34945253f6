/*
 * Shows vehicle descriptions as list-view rows with nine columns: address, sub-description count,
 * location, site, short and long text, vehicle type, external id and joined tag names. Each row
 * keeps its vehicle in Tag. The base list controller handles the create, activate and delete
 * callbacks, while this class only builds and refreshes rows.
 */
using System.Windows.Forms;
using BosMon.Data.Descriptions;

internal sealed class VehicleListAdapter : DescriptionListController<IDescription>
{
    /// <summary>
    /// The base constructor receives a fixed false after includeEmpty, and every other setting
    /// comes from the caller.
    /// </summary>
    public VehicleListAdapter(BosMon.Gui.BosMonListView listView, AddTelegramDescriptions.Prefs.IDescriptionRecords<IDescription> records, DESCRIPTION_PARTS parts, System.Action onCreate, System.Action onActivate, System.Action onDelete, bool includeEmpty)
        : base(listView, records, parts, onCreate, onActivate, onDelete, includeEmpty, false)
    {
    }

    /// <summary>
    /// Casts straight to VehicleDescription, so the records must hold only vehicles, because any
    /// other IDescription throws InvalidCastException.
    /// </summary>
    protected override ListViewItem CreateListViewItemFromTelegramDescription(IDescription description)
    {
        VehicleDescription vehicle = (VehicleDescription)description;
        string[] columns = new string[9];
        columns[0] = vehicle.Address;
        columns[1] = vehicle.Descriptions.Count.ToString();
        columns[2] = vehicle.Location;
        columns[3] = vehicle.Site;
        columns[4] = vehicle.ShortDescription;
        columns[5] = vehicle.LongDescription;
        columns[6] = vehicle.VehicleType;
        columns[7] = vehicle.ExternalId;
        columns[8] = JoinAccountNames(vehicle.Tags);
        ListViewItem item = new ListViewItem(columns);
        item.Tag = vehicle;
        return item;
    }

    /// <summary>
    /// Sub-item indices 0 to 8 rely on the nine-column order built in
    /// CreateListViewItemFromTelegramDescription, so both methods must change together. Tag is
    /// replaced with the new description.
    /// </summary>
    public override void UpdateItem(ListViewItem item, IDescription description)
    {
        VehicleDescription vehicle = (VehicleDescription)description;
        item.SubItems[0].Text = vehicle.Address;
        item.SubItems[1].Text = vehicle.Descriptions.Count.ToString();
        item.SubItems[2].Text = vehicle.Location;
        item.SubItems[3].Text = vehicle.Site;
        item.SubItems[4].Text = vehicle.ShortDescription;
        item.SubItems[5].Text = vehicle.LongDescription;
        item.SubItems[6].Text = vehicle.VehicleType;
        item.SubItems[7].Text = vehicle.ExternalId;
        item.SubItems[8].Text = JoinAccountNames(vehicle.Tags);
        item.Tag = description;
    }
}
