/*
 * Turns a GSSI description, or an already split list of strings, into a four-column quoted row
 * whose text columns are read back by position.
 */
using System.Collections.Generic;
using BosMon.Data.Descriptions;
sealed class DescriptionColumnsRow : QuotedList
{
    /// <summary>
    /// Columns are address, mode text, short and long description.
    /// </summary>
    public DescriptionColumnsRow(TetraGssiDescription description)
        : base(4, description.Address, description.Mode.ToString(), description.ShortDescription, description.LongDescription)
    {
    }

    /// <summary>
    /// The list needs at least four entries, or indexing throws; any extra entries are ignored.
    /// </summary>
    public DescriptionColumnsRow(List<string> parameters)
        : base(4, parameters[0], parameters[1], parameters[2], parameters[3])
    {
    }

    /// <summary>
    /// The column getters assume enough parsed items; a shorter row throws on access.
    /// </summary>
    public string GetFirstColumn()
    {
        return this.Items[0];
    }

    public string GetSecondColumn()
    {
        return this.Items[1];
    }

    public string GetThirdColumn()
    {
        return this.Items[2];
    }

    public string GetFourthColumn()
    {
        return this.Items[3];
    }
}
