/*
 * Base cache for descriptions keyed by their whole address read as a hex number; subclasses supply
 * GetKeyWidth. Get returns an existing entry under a read lock, otherwise it adds a placeholder
 * named by the key as eight hex digits. GetByAddress chains ParseAddress into Get.
 */
using BosMon.Exceptions;
using System;

abstract class GenericDescriptionCache : DescriptionStore2<LocatedDescription>
{
    AddTelegramDescriptionsController context;

    public abstract int GetKeyWidth();

    public GenericDescriptionCache(AddTelegramDescriptionsController context)
    {
        this.context = context;
    }

    public virtual AddTelegramDescriptionsController GetContext()
    {
        return context;
    }

    public override LocatedDescription Get(uint key)
    {
        using (Guard.AcquireReadLock())
        {
            LocatedDescription desc;
            if (GetItems().TryGetValue(key, out desc))
            {
                return desc;
            }
        }

        return AddIfMissing(key, new LocatedDescription(NumericText.FormatHexPaddedUInt(key, 8)));
    }

    public LocatedDescription GetByAddress(string address)
    {
        return Get(ParseAddress(address));
    }

    /// <summary>
    /// The whole string is parsed, so "1A2B" gives 0x1A2B. A value above 0xFFFFFFFF overflows and,
    /// like a bad format, becomes BosMonInternalException.
    /// </summary>
    public uint ParseAddress(string s)
    {
        try
        {
            return System.Convert.ToUInt32(s, 16);
        }
        catch (Exception e)
        {
            if (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                throw new BosMonInternalException("unknownAdress", e);
            }
            else
            {
                throw;
            }
        }
    }

    public override uint GetKey(LocatedDescription value)
    {
        return ParseAddress(value.Address);
    }
}
