using System;
using System.Collections.Generic;
using BosMon.Data.Descriptions;
/// <summary>
/// Zusammenfassung für FieldRecord.
/// </summary>
sealed class FieldRecord
  : QuotedList
{
    public FieldRecord(TetraIssiDescription description)
        : base(5, description.Address, description.Opta, description.Location, description.ShortDescription, description.LongDescription)
    {
    }

    /// <summary>Address and OPTA are required; the remaining fields may be left out.</summary>
    public FieldRecord(List<string> parameters)
        : base(5, parameters)
    {
        if (parameters.Count < 2)
            throw new ArgumentOutOfRangeException(nameof(parameters));
    }

    /// <summary>
    /// Liefert das erste Feld.
    /// </summary>
    public string GetFirstField()
    {
        // The getters index Items directly, so a record with fewer fields throws when the missing
        // field is read. For example, GetFifthField needs at least five items.
        return Items[0];
    }

    /// <summary>
    /// Liefert das zweite Feld.
    /// </summary>
    public string GetSecondField()
    {
        return Items[1];
    }

    /// <summary>
    /// Liefert das dritte Feld.
    /// </summary>
    public string GetThirdField()
    {
        return Items[2];
    }

    /// <summary>
    /// Liefert das vierte Feld.
    /// </summary>
    public string GetFourthField()
    {
        return Items[3];
    }

    /// <summary>
    /// Liefert das fünfte Feld.
    /// </summary>
    public string GetFifthField()
    {
        return Items[4];
    }
}
