using System;

using AddTelegramDescriptions;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

/// <summary>
/// Descriptions records for FMS status.
/// </summary>
sealed class FmsStatusRecords : DescriptionDictionary<FmsStatusDescription>
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="descriptions">Descriptions registration.</param>
    public FmsStatusRecords( DescriptionStore descriptions )
    {
        if( descriptions == null )
        {
            throw new BosMonArgumentNullException();
        }

        m_descriptions = descriptions;
    }


    /// <summary>
    /// Get the key for a FMS status description.
    /// </summary>
    /// <param name="description">Description for which to get the key.</param>
    /// <returns>Key for the description.</returns>
    public override uint GetKey( IDescription description )
    {
        FmsStatusDescription d = description as FmsStatusDescription;

        if( d == null )
        {
            throw new BosMonArgumentException( "Wrong description type" );
        }

        return ParseKey( d.Address, (uint) d.Direction );
    }


    /// <summary>
    /// Convert the address to a key.
    /// </summary>
    /// <param name="address">FMS status (without direction).</param>
    /// <returns>Key for the status description.</returns>
    public override uint ParseKey( string address )
    {
        throw new BosMonInternalException( "Directionless createion of FMS status key directionless" );
    }

    /// <summary>
    /// Convert the address and direction to a key.
    /// </summary>
    /// <param name="address">FMS status code.</param>
    /// <param name="dir">Direction of FMS telegram.</param>
    /// <returns>Key for the status description.</returns>
    public uint ParseKey( string address, uint dir )
    {
        uint result = 0;

        // A leading "*" leaves the high digit 0 and so makes a wildcard key that matches any first
        // digit.
        if( address[0] != '*' )
            result += Convert.ToUInt32( address[0].ToString(), 16 ) << 8;

        result += Convert.ToUInt32( address[1].ToString(), 16 ) << 4;
        result += dir & 0x0F;

        return result;
    }


    /// <summary>
    /// Convert the address to a key.
    /// </summary>
    /// <param name="d">FMS status.</param>
    /// <returns>Key for the status description.</returns>
    public override uint ParseKey( FmsStatusDescription d )
    {
        // Every direction other than the default is reduced to 1 in the key.
        return ParseKey( d.Address, d.Direction != default( FmsStatusDescription.DIRECTION ) ? 1u : 0u );
    }


    /// <summary>
    /// Get the FMS status description for a specific key.
    /// </summary>
    /// <param name="key">FMS status.</param>
    /// <returns>FMS status description.</returns>
    public override FmsStatusDescription Get( uint key )
    {
        FmsStatusDescription d = null;

        // The key is limited to 12 bits: two status digits plus the direction.
        key &= 0xFFF;

        GetDictionaryLock().ReadLock();

        try
        {
            FmsStatusDescription result;

            if( GetHash().TryGetValue( key, out result ) )
            {
                return result;   // directional status found
            }
            // check for a matching status with wildcard
            if( GetHash().TryGetValue( key & 0xff, out result ) )
            {
                return result;
            }
        }
        finally
        {
            GetDictionaryLock().ReadUnlock();
        }

        // not found => create new empty entry
        Put( key, null );

        GetDictionaryLock().ReadLock();

        try
        {
            d = GetHash()[key];
        }
        finally
        {
            GetDictionaryLock().ReadUnlock();
        }

        return d;
    }


    /// <summary>
    /// Set a FMS status description.
    /// </summary>
    /// <param name="key">FMS status.</param>
    /// <param name="d">FMS status description.</param>
    public void Put( uint key, FmsStatusDescription d )
    {
        // The low nibble of the key is the direction, which a new default entry needs.
        uint dir = key & 0x0F;

        FmsStatusDescription original = null;

        bool writeLocked = false;

        GetDictionaryLock().WriteLock();

        writeLocked = true;

        try
        {
            if( !GetHash().TryGetValue( key, out original ) )
            {
                // not found => create new entry
                if( d == null )
                {
                    // key >> 4 drops the direction, and the two hex digits of the status become
                    // the address.
                    d = new FmsStatusDescription( AddressFormatter.ToHex( key >> 4, 2 ), (FmsStatusDescription.DIRECTION) dir, string.Empty, string.Empty );
                }

                GetHash().Add( key, d );
                d.OnModified += Description_OnModified;

                // The lock is released before the event is raised, so handlers can use the
                // dictionary.
                GetDictionaryLock().WriteUnlock();
                writeLocked = false;

                if( !d.IsEmpty() )
                {
                    DispatchModified( d, new DescriptionsModifiedEventArgs( DescriptionsModifiedEventArgs.ACTIONS.Add ) );
                }
            }
            else if( d != null )
            {
                // ReplaceBy runs outside the lock, so notifications from the replaced entry can
                // re-enter the dictionary.
                GetDictionaryLock().WriteUnlock();
                writeLocked = false;

                original.ReplaceBy( d );
            }
            else
            {
                GetDictionaryLock().WriteUnlock();
                writeLocked = false;
            }
        }
        catch( Exception )
        {
            // Every branch releases the lock itself, so after an exception it is released only if
            // still held.
            if( writeLocked )
            {
                GetDictionaryLock().WriteUnlock();
            }

            throw;
        }
    }


    /// <summary>
    /// Set a FMS status description.
    /// </summary>
    /// <param name="d">FMS status description.</param>
    public override void Put( FmsStatusDescription d )
    {
        if( d == null )
        {
            throw new BosMonArgumentNullException();
        }

        Put( ParseKey( d ), d );
    }


    /// <summary>
    /// Add a new FMS status description to the base class.
    /// </summary>
    /// <param name="d">FMS status description.</param>
    public override void Append( FmsStatusDescription d )
    {
        AddEntry( d );
    }


    // membervariables
    private DescriptionStore m_descriptions;
}
