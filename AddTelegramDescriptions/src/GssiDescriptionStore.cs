/*
 * Stores TETRA GSSI descriptions keyed by a number parsed from their address text. When a
 * requested address is missing, it creates a default description. Reads take the read lock.
 * SetItem holds the write lock only while it changes the dictionary, and releases it before it
 * notifies listeners or replaces an existing entry.
 */
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using System;

internal abstract class GssiDescriptionStore : DescriptionStore2<TetraGssiDescription>
{
    public abstract int LoadAll();

    public abstract int ReloadAll();

    public abstract int SaveChanges();

    public uint ParseAddress(string groupCall)
    {
        try
        {
            // Only the first eight characters are parsed, so "123456789" yields 12345678. Parse
            // errors become BosMonInternalException; other exceptions, such as the one from a null
            // string, pass through unchanged.
            return Convert.ToUInt32(groupCall.Substring(0, groupCall.Length < 8 ? groupCall.Length : 8));
        }
        catch (Exception e)
        {
            if (e is ArgumentException || e is ArgumentOutOfRangeException || e is FormatException || e is OverflowException)
            {
                throw new BosMonInternalException(ResourceStrings.GetString(401557196), e);
            }

            throw;
        }
    }

    public override uint GetKey(TetraGssiDescription telegram)
    {
        return ParseAddress(telegram.Address);
    }

    public override TetraGssiDescription Get(uint address)
    {
        using (Guard.AcquireReadLock())
        {
            if (GetItems().TryGetValue(address, out TetraGssiDescription gssiDescription))
            {
                return gssiDescription;
            }
        }

        // The read lock is released before a missing address gets its new description. The address
        // is padded to eight digits, so 1234 becomes "00001234", and the default mode is used.
        return AddIfMissing(address, new TetraGssiDescription(address.ToString().PadLeft(8, '0'), default(TetraGssiDescription.MODE)));
    }

    public TetraGssiDescription GetByAddressText(string address)
    {
        return Get(ParseAddress(address));
    }

    public override TetraGssiDescription SetItem(uint address, TetraGssiDescription gssiDescription)
    {
        if (gssiDescription == null)
        {
            throw new BosMonArgumentNullException();
        }

        Guard.EnterWrite();
        bool releaseLock = true;

        try
        {
            if (!GetItems().ContainsKey(address))
            {
                GetItems().Add(address, gssiDescription);
                // The store subscribes to changes of each newly added description.
                gssiDescription.ItemModified += OnItemModified;
                Guard.ExitWrite();
                // releaseLock records that the lock is already released, so the catch block does
                // not exit it a second time.
                releaseLock = false;
                NotifyModified(gssiDescription, new AddTelegramDescriptions.DescriptionsModifiedEventArgs(AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Add));
            }
            else
            {
                Guard.ExitWrite();
                releaseLock = false;
                // An existing entry keeps its instance and takes the new values through ReplaceBy,
                // so no Add notification is raised; the method returns the argument, not the
                // stored instance.
                GetItems()[address].ReplaceBy(gssiDescription);
            }
        }
        catch (Exception)
        {
            if (releaseLock)
            {
                Guard.ExitWrite();
            }

            throw;
        }

        return gssiDescription;
    }
}
