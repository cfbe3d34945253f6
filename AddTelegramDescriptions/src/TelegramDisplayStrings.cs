/*
 * Holds eight display columns of a status description as a QuotedList and reads them back by
 * position. One constructor builds the columns from a StatusDescription, the other from an already
 * split string list. The accessors return the texts, and columns 4 and 5 are converted between
 * Color and HTML colour strings.
 */
using System.Collections.Generic;
using System.Linq;
using BosMon.Data.Descriptions;
using System.Drawing;

sealed class TelegramDisplayStrings : QuotedList
{
    /// <summary>Columns: address, direction, short, long, fore and back colour, the GSSI and the ISSI addresses.</summary>
    public TelegramDisplayStrings(StatusDescription description)
        : base(8, description.Address,
            description.Direction == StatusDescription.DIRECTION.FromVehicle ? ResourceStrings.GetString(401570318) : description.Direction.ToString(),
            description.ShortDescription, description.LongDescription,
            ColorTranslator.ToHtml(description.ForeColor), ColorTranslator.ToHtml(description.BackColor),
            string.Join(",", description.Descriptions.OfType<StatusProxy>().Select(d => d.Address)),
            string.Join(",", description.Descriptions.OfType<StatusDescriptionProxy>().Select(d => d.Address)))
    {
    }

    /// <summary>
    /// Needs at least six entries, else indexing throws; the last two columns are optional and
    /// become null when missing, so a seven-entry list gives null for column 7.
    /// </summary>
    public TelegramDisplayStrings(List<string> parameters)
        : base(8, parameters[0], parameters[1], parameters[2], parameters[3], parameters[4], parameters[5], parameters.Count > 6 ? parameters[6] : null, parameters.Count > 7 ? parameters[7] : null)
    {
    }

    public string FirstText()
    {
        return Items[0];
    }

    public string SecondText()
    {
        return Items[1];
    }

    public string ThirdText()
    {
        return Items[2];
    }

    public string FourthText()
    {
        return Items[3];
    }

    /// <summary>
    /// Column 4 holds the text ColorTranslator.ToHtml wrote for the fore colour, converted back
    /// here.
    /// </summary>
    public Color ForeColor()
    {
        return ColorTranslator.FromHtml( Items[4] );
    }

    public Color BackColor()
    {
        return ColorTranslator.FromHtml( Items[5] );
    }

    /// <summary>
    /// Returns column 6, the comma-joined addresses of the StatusProxy entries.
    /// </summary>
    public string SixthText()
    {
        return Items[6];
    }

    /// <summary>
    /// Returns column 7, the comma-joined addresses of the StatusDescriptionProxy entries.
    /// </summary>
    public string SeventhText()
    {
        return Items[7];
    }
}
