using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

/// <summary>
/// Zusammenfassung für DirectionDescriptions.
/// </summary>
sealed class DirectionDescriptions
  : DescriptionStore2<FmsDirectionDescription>
{
    private DescriptionCollectionBase _descriptions;

    /// <summary>
    /// The store always holds exactly two fixed entries, under keys 0 and 1. Entries are reset or
    /// replaced in place, never added or removed.
    /// </summary>
    public DirectionDescriptions(DescriptionCollectionBase descriptions)
    {
        if (descriptions == null)
            throw new BosMonArgumentNullException();

        _descriptions = descriptions;

        // Both entries are created here, before the handlers are attached, so every later access
        // by key 0 or 1 finds an entry.
        GetItems().Add(0, new FmsDirectionDescription(ResourceStrings.GetString(401570318), ResourceStrings.GetString(401557224), ResourceStrings.GetString(401557147)));
        GetItems().Add(1, new FmsDirectionDescription(ResourceStrings.GetString(401563455), ResourceStrings.GetString(401557182), ResourceStrings.GetString(401557161)));

        // Changes to either fixed entry are forwarded through OnItemModified, so replacing an
        // entry's contents must keep the same object.
        GetItems()[0].ItemModified += new EventHandler<DescriptionItemModifiedEventArgs>(OnItemModified);
        GetItems()[1].ItemModified += new EventHandler<DescriptionItemModifiedEventArgs>(OnItemModified);
    }

    /// <summary>
    /// This is the upper bound for every key check in this class. It must match the number of
    /// entries added in the constructor.
    /// </summary>
    private static int _itemCount = 2;

    /// <summary>
    /// Liefert einen Schlüssel zu einer Adresse.
    /// </summary>
    /// <param name="value">Adresse als String.</param>
    /// <returns>Schlüssel aus dem ersten Zeichen der Adresse.</returns>
    public uint ParseAddress(string value)
    {
        // Only the first character is read and converted as a hexadecimal digit. For example,
        // "1ABCD" gives 1 and "A..." gives 10. Get still rejects anything at or above 2.
        uint retValue;
        char test;

        try
        {
            // An empty string throws IndexOutOfRangeException here. That exception is not in the
            // list below, so it is rethrown unchanged.
            test = value[0];
            retValue = Convert.ToUInt32(test.ToString(), 16);
        }

        catch (Exception e)
        {
            // ArgumentException, OverflowException and FormatException are wrapped in a format
            // exception. Every other exception keeps its original type.
            if (e is ArgumentException || e is System.OverflowException || e is System.FormatException)
            {
                throw new BosMon.Exceptions.BosMonFormatException(ResourceStrings.GetString(401557196), e);
            }

            else
            {
                throw;
            }
        }

        return retValue;
    }

    /// <summary>
    /// Liefert den Schlüssel zu einer Beschreibung.
    /// </summary>
    /// <param name="desc">Beschreibung</param>
    /// <returns>Schlüssel</returns>
    public override uint GetKey(FmsDirectionDescription desc)
    {
        return ParseAddress(desc.Address);
    }

    /// <summary>
    /// Liefert eine Beschreibung zu einer Adresse.
    /// </summary>
    /// <param name="key">Adresse.</param>
    /// <returns>Beschreibung.</returns>
    public override FmsDirectionDescription Get(uint key)
    {
        // Only keys 0 and 1 are valid. Larger keys throw instead of falling through to the
        // dictionary lookup.
        if (key >= _itemCount)
            throw new BosMonArgumentException();

        return GetItems()[key];
    }

    /// <summary>
    /// Liefert eine bestimmte Beschreibung anhand einer Adresse, die als String übergeben wird.
    /// </summary>
    /// <param name="key">Adresse als String.</param>
    /// <returns>Die gefundene Beschreibung.</returns>
    public FmsDirectionDescription GetByAddressText(string key)
    {
        return Get(ParseAddress(key));
    }


    /// <summary>
    /// Ersetzt eine FMS-Beschreibung mit einer neuen Beschreibung.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="desc"></param>
    /// <returns></returns>
    public override FmsDirectionDescription SetItem(uint key, FmsDirectionDescription desc)
    {
        if (key >= _itemCount)
            throw new BosMonArgumentException();

        if (desc == null)
            throw new BosMonArgumentNullException();

        // The contents are copied into the existing entry rather than swapping the object, so the
        // event subscriptions from the constructor stay attached.
        GetItems()[key].ReplaceBy(desc);
        return desc;
    }

    /// <summary>
    /// Setzt eine FMS-Beschreibung zurück.
    /// </summary>
    /// <param name="key"></param>
    public override void Remove(uint key)
    {
        if (key >= _itemCount)
            throw new BosMonArgumentException();

        // Removing only clears the entry. Key 0 or 1 stays present and can be read afterwards.
        GetItems()[key].Clear();
    }

    /// <summary>
    /// Setzt alle Beschreibungen zurück.
    /// </summary>
    public override void Clear()
    {
        GetItems()[0].Clear();
        GetItems()[1].Clear();
    }
}
