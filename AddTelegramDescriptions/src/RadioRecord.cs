using System.Collections.Generic;
using System.Linq;
using BosMon.Data.Descriptions;

/// <summary>
/// A CSV row of a vehicle: address, location, site, type, short and long description, external id,
/// icon, occupancy, account tag names, ISSIs and FMS ids (the last three comma-separated).
/// </summary>
internal sealed class RadioRecord : QuotedList
{
    public RadioRecord(VehicleDescription d)
        : base(12, d.Address, d.Location, d.Site, d.VehicleType, d.ShortDescription, d.LongDescription, d.ExternalId, d.Icon,
            d.Occupancy.ToString(), string.Join(",", (d.Tags ?? new BosMon.UserManagement.AccountTag[0]).Select(t => t.Name)),
            string.Join(",", d.GetDescriptions<TetraIssiDescription>().Select(i => i.Address)),
            string.Join(",", d.GetDescriptions<FmsFzgDescription>().Select(f => f.Address)))
    {
    }

    public RadioRecord(List<string> parameters)
        : base(12, parameters)
    {
        // The columns up to the occupancy are required.
        if (parameters.Count < 9)
            throw new System.ArgumentOutOfRangeException(nameof(parameters));
    }

    public string GetColumn1() { return Items[0]; }
    public string GetColumn2() { return Items[1]; }
    public string GetColumn3() { return Items[2]; }
    public string GetColumn4() { return Items[3]; }
    public string GetColumn5() { return Items[4]; }
    public string GetColumn6() { return Items[5]; }
    public string GetColumn7() { return Items[6]; }
    public string GetColumn8() { return Items[7]; }
    public string GetOccupancy() { return Items[8]; }
    public string GetTags() { return string.IsNullOrEmpty(Items[9]) ? null : Items[9]; }
    public string GetIssis() { return Items[10]; }
    public string GetFmsIds() { return Items[11]; }
}
