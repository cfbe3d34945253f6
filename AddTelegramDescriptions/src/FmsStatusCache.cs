/*
 * Caches FMS status descriptions under a 12-bit key. The first address hex digit goes in bits
 * 8-11, the second in bits 4-7 and the direction in the low bits, and a leading '*' leaves bits
 * 8-11 zero. Lookups try the exact key, then that wildcard key, and create a placeholder when
 * neither exists.
 */
using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using AddTelegramDescriptions;

/// <inheritdoc cref="DescriptionStore2{T}"/>
sealed class FmsStatusCache : DescriptionStore2<FmsStatusDescription>
{
    private readonly DescriptionCollectionBase m_lds;

    #region Constructor

    public FmsStatusCache(DescriptionCollectionBase lds)
    {
        if (lds == null)
            throw new BosMonArgumentNullException();

        m_lds = lds;
    }

    #endregion

    #region Methods

    public override UInt32 GetKey(FmsStatusDescription d)
    {
        return ParseKey(d.Address, d.Direction != 0 ? 1u : 0u);
    }
    public FmsStatusDescription GetByParts(String sAuftrag, Byte bLfdNr, Byte bStatus)
    {
        UInt32 l = Convert.ToUInt32(sAuftrag, 16);

        // Bits 28-31 of the hex order text go to bits 8-11, the low nibble of bLfdNr to bits 4-7
        // and bit 1 of bStatus to bit 0; e.g. "50000000", 0x0A, 0x02 gives 0x5A1.
        return Get(((l >> 20) & 0x00000F00) | ((UInt32)(bLfdNr & 0x0F) << 4) | (UInt32)((bStatus >> 1) & 0x01));
    }
    public override FmsStatusDescription Get(UInt32 l)
    {
        FmsStatusDescription fd = null;
        l &= 0x00000FFF;
        using (Guard.AcquireReadLock())
        {
            // Example: 0x3A1 misses, then 0x0A1 is tried, which matches a stored "*A" entry with
            // direction 1.
            if (GetItems().TryGetValue(l, out fd))
            {
                return fd;
            }
            else if (GetItems().TryGetValue(l & 0x000000FF, out fd))
            {
                return fd;
            }
        }
        // The placeholder's address is l >> 4 as two hex digits and its direction is the low
        // nibble; it is handed to AddIfMissing under l.
        return AddIfMissing(l, new FmsStatusDescription(NumericText.FormatHexPaddedUInt(l >> 4, 2), (FmsStatusDescription.DIRECTION)(l & 0x0F), String.Empty, String.Empty));
    }
    public override FmsStatusDescription SetItem(UInt32 l, FmsStatusDescription d)
    {
        if (d == null)
            throw new BosMonArgumentNullException();

        FmsStatusDescription fd = null;
        Boolean bLocked = false;

        Guard.EnterWrite();
        bLocked = true;
        try
        {
            if (!GetItems().TryGetValue(l, out fd))
            {
                GetItems().Add(l, d);
                d.ItemModified += OnItemModified;
                // The lock is released before NotifyModified or ReplaceBy runs, so neither runs
                // under it; bLocked lets the catch release the lock only if it is still held.
                Guard.ExitWrite();
                bLocked = false;
                NotifyModified(d, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
            }
            else if (!(d == null))
            {
                Guard.ExitWrite();
                bLocked = false;
                fd.ReplaceBy(d);
            }
        }
        catch (Exception)
        {
            if (bLocked)
                Guard.ExitWrite();
            throw;
        }

        return d;
    }
    #endregion

    #region private members

    /// <summary>
    /// Rechnet die Adresse und die Bewegungsrichtung in einen HEX-Wert um.
    /// </summary>
    /// <param name="sAddress">Adresse zum Umrechnen in einen HEX-Wert</param>
    /// <param name="l">Bewegungsrichtung (wird zur Adresse addiert)</param>
    /// <returns>HEX-Wert zum Suchen in der Sammlung</returns>
    public UInt32 ParseKey(String sAddress, UInt32 l)
    {
        // Example: "3A" with direction 1 gives 0x300 + 0xA0 + 1 = 0x3A1; "*A" gives 0x0A1.
        UInt32 iRet = (sAddress[0] != '*' ? (Convert.ToUInt32(sAddress[0].ToString(), 16) << 8) : 0);
        iRet += (Convert.ToUInt32(sAddress[1].ToString(), 16) << 4);
        iRet += l & 0x0F;

        return iRet;
    }
    #endregion
}
