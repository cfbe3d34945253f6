/*
 * Caches status description proxies under a key whose low 31 bits hold the decimal address and
 * whose top bit marks the Receive direction. A lookup miss creates a proxy rebuilt from the key.
 * Writes either add a new entry and notify, or merge into the existing one, releasing the write
 * lock first.
 */
using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using AddTelegramDescriptions;

sealed class StatusCache : DescriptionStore2<StatusDescriptionProxy>
{
    public override StatusDescriptionProxy Get(UInt32 l)
    {
        StatusDescriptionProxy td;
        using (Guard.AcquireReadLock())
        {
            if (GetItems().TryGetValue(l, out td))
            {
                return td;
            }
        }
        // Key 0x8000002A yields a proxy with address "42" and direction Receive.
        return AddIfMissing(l, new StatusDescriptionProxy((l & 0x7FFFFFFF).ToString(), (l & 0x80000000) > 0 ? StatusDescription.DIRECTION.Receive : StatusDescription.DIRECTION.Send));
    }
    public override StatusDescriptionProxy SetItem(UInt32 l, StatusDescriptionProxy d)
    {
        if (d == null)
            throw new BosMonArgumentNullException();

        Guard.EnterWrite();
        Boolean bLocked = true;
        try
        {
            if (!GetItems().ContainsKey(l))
            {
                GetItems().Add(l, d);
                d.ItemModified += OnItemModified;
                Guard.ExitWrite();
                bLocked = false;
                NotifyModified(d, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
            }
            else
            {
                // The lock is released before ReplaceBy so the merge runs outside it; finally
                // exits only when bLocked is still true.
                Guard.ExitWrite();
                bLocked = false;
                GetItems()[l].ReplaceBy(d);
            }
        }
        finally
        {
            if (bLocked)
                Guard.ExitWrite();
        }

        return d;
    }
    public override UInt32 GetKey(StatusDescriptionProxy d)
    {
        return ComputeKey(d.Address, d.GetDirection());
    }
    public UInt32 ComputeKey(String sAddress, StatusDescription.DIRECTION eDir)
    {
        // An empty address counts as 0, and non-numeric text makes Parse throw. Example: "42" with
        // Receive gives 0x8000002A.
        UInt32 iRet = String.IsNullOrEmpty(sAddress) ? 0 : UInt32.Parse(sAddress);
        if (eDir == StatusDescription.DIRECTION.Receive)
        {
            iRet |= 0x80000000;
        }
        else
        {
            iRet &= 0x7FFFFFFF;
        }
        return iRet;
    }
}
