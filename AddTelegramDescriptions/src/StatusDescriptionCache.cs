/*
 * Caches status descriptions under a key whose bit 31 is the direction and whose lowest byte comes
 * from a two-character address. Get first prefers a non-empty exact entry, then the entry with
 * bits 4 to 7 cleared, which is where a "*" address lands. After that it takes an empty exact
 * entry, and only then adds a placeholder. SetItem releases the write lock before notifying
 * listeners or calling ReplaceBy.
 */
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using System;
using DescriptionsModifiedEventArgs = AddTelegramDescriptions.DescriptionsModifiedEventArgs;

sealed class StatusDescriptionCache : DescriptionStore2<StatusProxy>
{
    public override uint GetKey(StatusProxy value)
    {
        return BuildKey(value.Address, value.GetDirection());
    }

    public override StatusProxy Get(uint key)
    {
        using (Guard.AcquireReadLock())
        {
            StatusProxy desc;
            if (GetItems().TryGetValue(key, out desc) && !desc.IsEmpty())
            {
                return desc;
            }

            StatusProxy analog;
            // Masking keeps the direction bit, so 0x80000035 falls back to 0x80000005. An empty
            // fallback entry is used only when no exact entry exists.
            if (GetItems().TryGetValue(key & 0xFFFFFF0Fu, out analog))
            {
                if (desc == null || !analog.IsEmpty())
                {
                    return analog;
                }
            }

            if (desc != null)
            {
                return desc;
            }
        }

        // Bit 31 holds the direction; the entry is created outside the lock, so AddIfMissing keeps
        // one another thread stored meanwhile.
        StatusDescription.DIRECTION direction = (key & 0x80000000u) > 0 ? StatusDescription.DIRECTION.BACKWARD : StatusDescription.DIRECTION.FORWARD;
        // The name comes from the low byte only, giving "35" for key 0x80000035.
        string name = NumericText.FormatHexPaddedUInt(key & 0xFFu, 2);
        return AddIfMissing(key, new StatusProxy (name.ToString(), direction));
    }

    public override StatusProxy SetItem(uint key, StatusProxy item)
    {
        if (item == null)
        {
            throw new BosMonArgumentNullException();
        }

        Guard.EnterWrite();
        bool isLocked = true;
        try
        {
            if (!GetItems().ContainsKey(key))
            {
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
        finally
        {
            if (isLocked)
            {
                Guard.ExitWrite();
            }
        }
        return item;
    }

    /// <summary>
    /// Example: "*5" forward gives 0x05, and "35" backward gives 0x80000035. A non-hex character
    /// makes Convert throw FormatException, which is not wrapped.
    /// </summary>
    public uint BuildKey(string address, StatusDescription.DIRECTION direction)
    {
        if (address.Length != 2)
        {
            throw new BosMonArgumentException("unknownAdressFormat");
        }
        
        uint highAdr = address[0] != '*' ? System.Convert.ToUInt32(address[0].ToString(), 16) : 0x00;
        uint high = highAdr & 0x0F;
        uint low = System.Convert.ToUInt32(address[1].ToString(), 16) & 0x0F;

        uint key = ((direction == StatusDescription.DIRECTION.BACKWARD ? 1U : 0U) << 31)
                            + (high << 4)
                            + low;
        
        return key;
    }

    public uint BuildKey(string address, uint identification, StatusDescription.DIRECTION direction)
    {
        // Bits 24 to 27 of the hex address give the high nibble and the low nibble of
        // identification gives the low one; for example, "1A000000" with 0x23 forward gives 0xA3.
        uint strangeAdr = (System.Convert.ToUInt32(address, 16) >> 24) & 0x0F;                        

        uint result = ((direction == StatusDescription.DIRECTION.BACKWARD ? 1U : 0U) << 31)
                            + (strangeAdr << 4)
                            + (identification & 0x0F);

        return result;
    }
}
