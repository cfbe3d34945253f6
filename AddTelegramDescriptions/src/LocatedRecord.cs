using System.Collections.Generic;
using BosMon.Data.Descriptions;

/// <summary>
/// A CSV row of a description with location: address, location, short and long description.
/// </summary>
internal sealed class LocatedRecord : QuotedList, IDescribedEntry
{
    public LocatedRecord(IDescriptionWithLocation description)
        : base(4, description.Address, description.Location, description.ShortDescription, description.LongDescription)
    {
    }

    public LocatedRecord(List<string> parameters)
        : base(4, parameters[0], parameters[1], parameters[2], parameters[3])
    {
    }

    public string GetAddress()
    {
        return Items[0];
    }

    public string GetTitle()
    {
        return Items[1];
    }

    public string GetCode()
    {
        return Items[2];
    }

    public string GetDescription()
    {
        return Items[3];
    }
}
