/*
 * Caches vehicle descriptions under a key made from the first eight hex characters of their
 * address. On a miss, Get makes sure the parent entry exists in the authority's OKZ cache at key
 * >> 16, then adds a placeholder. SetItem adds new keys under the write lock and notifies
 * listeners after releasing it, while an existing entry is updated in place through ReplaceBy.
 */
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using System;
using DescriptionsModifiedEventArgs = AddTelegramDescriptions.DescriptionsModifiedEventArgs;

sealed class FmsVehicleCache : DescriptionStore2<FmsFzgDescription>
{
    DescriptionCollectionBase authority;

    public FmsVehicleCache(DescriptionCollectionBase authority)
    {
        if(authority == null)
        {
            throw new BosMonArgumentNullException();
        }

        this.authority = authority;
    }

    /// <summary>
    /// Only the first eight characters count, so "1234ABCD99" gives 0x1234ABCD. A shorter string or
    /// non-hex text becomes BosMonInternalException, while a null string raises
    /// NullReferenceException, which is rethrown unchanged.
    /// </summary>
    public uint ParseFleetKey(string s)
    {
        try
        {
            return System.Convert.ToUInt32(s.Substring(0, 8), 16);
        }
        catch (Exception e)
        {
            if(e is ArgumentException || e is ArgumentOutOfRangeException|| e is FormatException || e is OverflowException)
            {
                throw new BosMonInternalException("unknownAdress", e);
            }
            else
            {
                throw;
            }
        }
    }

    public override uint GetKey(FmsFzgDescription value)
    {
        return ParseFleetKey(value.Address);
    }

    public override FmsFzgDescription Get(uint key)
    {
        using (Guard.AcquireReadLock())
        {
            FmsFzgDescription desc;
            if (GetItems().TryGetValue(key, out desc))
            {
                return desc;
            }
        }

        // The parent entry is made first, as SetItem does for a new key; AddIfMissing keeps an entry
        // another thread stored meanwhile.
        authority.GetOkzCache().Get(key >> 16);
        return AddIfMissing(key, new FmsFzgDescription(NumericText.FormatHexPaddedUInt(key, 8)));
    }

    public override FmsFzgDescription SetItem(uint key, FmsFzgDescription item)
    {
        if (item == null)
        {
            throw new BosMonArgumentNullException();
        }

        // The lock is released before NotifyModified and before ReplaceBy, so that code runs
        // without it held; isLocked tells the catch block whether it must still release the lock.
        Guard.EnterWrite();
        bool isLocked = true;
        try
        {
            if (!GetItems().ContainsKey(key))
            {
                // The parent key is the upper 16 bits, so 0x1234ABCD gives 0x1234.
                authority.GetOkzCache().Get(key >> 16);
                GetItems().Add(key, item);
                item.ItemModified += OnItemModified;
                Guard.ExitWrite();
                isLocked = false;
                NotifyModified(item, new DescriptionsModifiedEventArgs
                    (DescriptionsModifiedEventArgs.ACTIONS.Add));
            }
            else
            {
                Guard.ExitWrite();
                isLocked = false;
                GetItems()[key].ReplaceBy(item);
            }
        }
        catch(Exception)
        {
            if (isLocked)
            {
                Guard.ExitWrite();
            }
            throw;
        }

        return item;
    }
}
