using System;
using BosMon.Exceptions;
using BosMon.Data.Descriptions;

/// <summary>
/// Klasse mit BOS-Beschreibungen im Speicher
/// </summary>
internal sealed partial class FmsBosDescriptionTable : DescriptionStore<FmsBosDescription>
{
    /// <summary>
    /// Einmaliger Instantiator für diese Singleton
    /// </summary>
    /// <param name="owner">Der Beschreibungskontext</param>
    public FmsBosDescriptionTable(DescriptionContext owner)
    {
        if (owner == null)
            throw new BosMonArgumentNullException();

        this.owner = owner;
        // Die Beschreibungen für die BOS-Meldungstypen
        // werden schon hier im Programm mit Standardwerten
        // zugewiesen. Diese Werte können dann später
        // z.B. in den Einstellungen verändert werden.
        for (uint i = 1; i < slotCount; i++)
        {
            // Slots 1 to 9 get the digits "1" to "9" and slots 10 to 15 the letters "A" to "F", so
            // 12 becomes "C". Slot 0 is never filled.
            if (i <= 9)
                Entries().Add(i, new FmsBosDescription(((char)(i + '0')).ToString()));
            else
                Entries().Add(i, new FmsBosDescription(((char)(i - 10 + 'A')).ToString()));

            // Set and Remove change these entry objects in place, so this single subscription
            // keeps reporting changes.
            Entries()[i].OnModified += new EventHandler<EventArgs>(OnDescriptionModified);
        }
    }

    /// <summary>
    /// Anzahl der Einträge im Speicher
    /// BOS-Meldungstypen sind (in Hex) von 0-F
    /// </summary>
    static FmsBosDescriptionTable()
    {
        // 16 slots cover the hex codes 0 to F, but slot 0 is unused, so valid indices are 1 to 15.
        slotCount = 0x10;
    }

    /// <summary>
    /// Rechnet vom BOS-Meldungstyp
    /// (Beschreibungscodeformat) zum Arrayindex Integerwert
    /// </summary>
    /// <param name="descriptioncode">Im Format 0 bis F</param>
    /// <returns>Der Arrayindex Integerwert</returns>
    public override uint ParseKey(string descriptioncode)
    {
        if (string.IsNullOrEmpty(descriptioncode))
            throw new BosMonArgumentNullException();
        try
        {
            // Only the first character is parsed: "C7" gives 12. "0" gives 0, which Get and Set
            // treat as out of range.
            return Convert.ToUInt32(descriptioncode[0].ToString(), 16);
        }
        catch (Exception ex)
        {
            // Only parse errors are wrapped; any other exception propagates unchanged.
            if (ex is ArgumentException || ex is OverflowException || ex is FormatException)
                throw new BosMonFormatException(Resources.BosMonMemoryIndex, ex);
            else throw;
        }
    }
    /// <summary>
    /// Prüft, ob eine Beschreibung am entsprechenden
    /// Index angelegt wurde
    /// </summary>
    /// <param name="index">Der Index in der Beschreibungsliste</param>
    /// <returns>Null wenn nicht angelegt</returns>
    public override FmsBosDescription Get(uint index)
    {
        if (index > 0 && index < slotCount && !Entries()[index].IsEmpty())
            return Entries()[index];
        return null;
    }
    /// <summary>
    /// Ersetzt die Beschreibung mit dem übergebenen Index
    /// durch die neue
    /// </summary>
    /// <param name="index">Der Index, der zu überschreibenden
    /// Instanz</param>
    /// <param name="value">Die zu überscheibende Instanz</param>
    public void Set(uint index, FmsBosDescription value)
    {
        if (index >= slotCount || index < 1)
            throw new BosMonArgumentException();
        if (value != null)
            Entries()[index].ReplaceBy(value);
        else
        {
            // A null value resets the label to the index as one hex digit, so 12 becomes "C".
            value = new FmsBosDescription(index.ToString("X"));
            Entries()[index].ReplaceBy(value);
        }
    }
    /// <summary>
    /// Ersetzt den zur Beschreibung gehörenden
    /// Index durch die übergebene Beschreibung
    /// </summary>
    /// <param name="value">Die Beschreibung</param>
    public override void Add2(FmsBosDescription value)
    {
        if (value == null)
            throw new BosMonArgumentNullException();
        Set(KeyOf(value), value);
    }
    /// <summary>
    /// Setzt eine Beschreibung an den zu ihr
    /// gehörenden Index
    /// </summary>
    /// <param name="value">Die Beschreibung</param>
    public override void Insert(FmsBosDescription value)
    {
        SetValue(value);   
    }
    /// <summary>
    /// Entfernt die Beschreibung am entsprechenden
    /// Index
    /// </summary>
    /// <param name="index">Der Index, der entfernt
    /// werden soll</param>
    public override void Remove(uint index)
    {
        // Indices outside 1 to 15 are ignored here, whereas Set throws for them.
        if (index > 0 && index < slotCount)
            Entries()[index].Clear();
    }
}
