using System;

using BosMon.Exceptions;
using BosMon.Data.Descriptions;

using AddTelegramDescriptions;

sealed class FmsLkzDescriptionCache : DescriptionStore2<FmsLkzDescription>
{
    DescriptionCollectionBase layout;

    /// <summary>
    /// </summary>
    /// <param name="layout">A <see cref="DescriptionCollectionBase"/> used by this cache.</param>
    /// <exception cref="BosMon.Exceptions.BosMonArgumentNullException">Occurs when <code>layout</code> is null.</exception>
    public FmsLkzDescriptionCache( DescriptionCollectionBase layout )
    {
        if( layout == null )
            throw new BosMonArgumentNullException();
        this.layout = layout;
    }

    /// <summary>
    /// Parses a hexadecimal key, for example "A" gives 10; parse errors are wrapped in a BosMon
    /// internal exception, other errors are rethrown.
    /// </summary>
    public uint ParseKey(string hex)
    {
        try
        {
            return Convert.ToUInt32(hex, 16);
        }
        catch (Exception e)
        {
            if (e is ArgumentException || e is FormatException || e is OverflowException)
                throw new BosMonInternalException("Switch only accepts values -1 and 0..255", e);
            throw;
        }
    }

    /// <summary>
    /// </summary>
    /// <param name="description">A description (<see cref="BosMon.Data.Telegrams.FmsTelegram"/> transport collection).</param>
    /// <returns>A key (transport collection address).</returns>
    public override uint GetKey(FmsLkzDescription description)
    {
        return ParseKey(description.Address);
    }

    /// <summary>
    /// </summary>
    /// <param name="key">A key (transport collection address).</param>
    /// <returns>A description (<see cref="BosMon.Data.Telegrams.FmsTelegram"/> transport collection).</returns>
    /// <exception cref="BosMon.Exceptions.BosMonArgumentException">Occurs when <code>key</code> is invalid.</exception>
    public override FmsLkzDescription Get( uint key )
    {
        FmsLkzDescription descriptor;
        // Keys above 255 are rejected, then only the low four bits are kept, so 0x1A and 0x0A
        // share one entry.
        if( key > 255U )
            throw new BosMonArgumentException();
        key &= 0x0f;
        using( Guard.AcquireReadLock() )
        {
            if( GetItems().TryGetValue( key, out descriptor ) )
                return descriptor;
        }

        // An unknown key gets a placeholder description named by its one-digit hex key, stored so
        // later lookups find it.
        return AddIfMissing( key, new FmsLkzDescription( NumericText.FormatHexPaddedUInt( key, 1 ) ), true );
    }

    public FmsLkzDescription GetByAddress(string address)
    {
        return Get(ParseKey(address));
    }
    
    /// <summary>
    /// </summary>
    /// <param name="key">A key (transport collection address).</param>
    /// <param name="value">A descriptors (<see cref="BosMon.Data.Telegrams.FmsTelegram"/> transport collection).</param>
    /// <exception cref="BosMon.Exceptions.BosMonArgumentException">Occurs when <code>key</code> is invalid.</exception>
    /// <exception cref="BosMon.Exceptions.BosMonArgumentNullException">Occurs when <code>value</code> is null.</exception>
    public override FmsLkzDescription SetItem( uint key, FmsLkzDescription value )
    {
        // Same range check and four-bit folding as in Get, so both use the same key space.
        if( key > 255U )
            throw new BosMonArgumentException();
        if(value == null)
            throw new BosMonArgumentNullException();
        key &= 0x0f;
        bool locked = false;
        Guard.EnterWrite();
        locked = true;
        try
        {
            if( !GetItems().ContainsKey( key ) )
            {
                GetItems().Add( key, value );
                value.ItemModified += OnItemModified;
                // The write lock is released before notifying, so handlers can read the cache
                // without blocking.
                Guard.ExitWrite();
                locked = false;
                // Empty placeholders are stored without raising a modified event.
                if (value.IsEmpty() == false)
                    NotifyModified(value, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Add));
            }
            else
            {
                var existing = GetItems()[key];
                Guard.ExitWrite();
                locked = false;
                // An existing entry keeps its instance and takes over the new values; the returned
                // value is the argument, not the stored instance.
                existing.ReplaceBy(value);
            }
        }
        catch (Exception)
        {
            // locked tracks whether the write lock is still held, so it is released exactly once
            // when an exception occurs.
            if (locked)
                Guard.ExitWrite();
            throw;
        }
        return value;
    }
}
