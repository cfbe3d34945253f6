/*
 * Holds three strings (an address, a code and a description) in a three-item QuotedList. The
 * strings come from a description object or from the first three entries of a list. Positions 0, 1
 * and 2 are read back as address, code and description.
 */
using System.Collections.Generic;
using BosMon.Data.Descriptions;
internal sealed class ColumnTriplet : QuotedList, INamedEntry, IRecord
{
    public ColumnTriplet(IDescription description)
        : base(3, description.Address, description.ShortDescription, description.LongDescription)
    {
    }

    /// <summary>
    /// The list must hold at least three entries, or indexing it throws; entries past the third are
    /// ignored.
    /// </summary>
    public ColumnTriplet(List<string> parameters)
        : base(3, parameters[0], parameters[1], parameters[2])
    {
    }

    public string GetAddress()
    {
        return Items[0];
    }

    /// <summary>
    /// The code slot holds the ShortDescription when built from an IDescription.
    /// </summary>
    public string GetCode()
    {
        return Items[1];
    }

    public string GetDescription()
    {
        return Items[2];
    }
}
