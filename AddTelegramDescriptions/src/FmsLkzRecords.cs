using System;

using AddTelegramDescriptions;
using BosMon;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

/// <summary>
/// Descriptions records for FMS LKZ.
/// </summary>
sealed class FmsLkzRecords : DescriptionDictionary<FmsLkzDescription>
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="descriptions">Descriptions registration.</param>
    public FmsLkzRecords( DescriptionStore descriptions )
    {
        if( descriptions == null )
        {
            throw new BosMonArgumentNullException();
        }

        m_descriptions = descriptions;
    }


    /// <summary>
    /// Convert the address to a key.
    /// </summary>
    /// <param name="address">FMS LKZ.</param>
    /// <returns>Key for the LKZ description.</returns>
    public override uint ParseKey( string address )
    {
        uint ret;

        try
        {
            // LKZ addresses are parsed as hexadecimal.
            ret = Convert.ToUInt32( address, 16 );
        }
        catch( Exception e )
        {
            if( e is ArgumentException || e is FormatException || e is OverflowException )
                throw new BosMonInternalException( "Invalid FMS LKZ", e );

            throw;
        }

        return ret;
    }


    /// <summary>
    /// Get the FMS LKZ description for the key.
    /// </summary>
    /// <param name="key">FMS LKZ.</param>
    /// <returns>Corresponding FMS LKZ description.</returns>
    public override FmsLkzDescription Get( uint key )
    {
        FmsLkzDescription description = null;

        // Keys up to 0xFF pass this check, so the OKZ store can pass key >> 8 directly.
        if( key > 0xFF )
        {
            throw new BosMonArgumentException();
        }

        // Only the low hex digit identifies the LKZ, so 0x1A and 0x0A share one entry.
        key &= 0x0f;

        // get stored description
        GetDictionaryLock().ReadLock();

        try
        {
            FmsLkzDescription result;

            if( GetHash().TryGetValue( key, out result ) )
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
            // check whether we have a description for the given code
            description = GetHash()[key];
        }
        finally
        {
            GetDictionaryLock().ReadUnlock();
        }

        return description;
    }


    /// <summary>
    /// Set a FMS LKZ description.
    /// </summary>
    /// <param name="key">FMS LKZ.</param>
    /// <param name="d">FMS LKZ description.</param>
    public void Put( uint key, FmsLkzDescription d )
    {
        if( key > 0xFF )
        {
            throw new BosMonArgumentException();
        }

        // Put masks the key in the same way as Get, so both use the same entries.
        key &= 0x0f;

        bool writeLocked = false;

        GetDictionaryLock().WriteLock();

        writeLocked = true;

        try
        {
            if( !GetHash().ContainsKey( key ) )
            {
                if( d == null )
                {
                    // A missing description is created with the key written as one hex digit.
                    d = new FmsLkzDescription( AddressFormatter.ToHex( key, 1 ) );
                }

                GetHash().Add( key, d );
                d.OnModified += Description_OnModified;

                // The lock is released before the event is raised, so handlers can access the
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
                FmsLkzDescription existing = GetHash()[key];
                GetDictionaryLock().WriteUnlock();
                writeLocked = false;

                existing.ReplaceBy( d );
            }
        }
        finally
        {
            // The finally block runs on success as well, but each branch has already cleared
            // writeLocked, so the lock is never released twice.
            if( writeLocked )
            {
                GetDictionaryLock().WriteUnlock();
            }
        }
    }


    /// <summary>
    /// Set a FMS LKZ description.
    /// </summary>
    /// <param name="d">FMS LKZ description.</param>
    public override void Put( FmsLkzDescription d )
    {
        if( d == null )
        {
            throw new BosMonArgumentNullException();
        }

        Put( ParseKey( d ), d );
    }


    /// <summary>
    /// Add a new FMS LKZ description to the base class.
    /// </summary>
    /// <param name="d">FMS LKZ description.</param>
    public override void Append( FmsLkzDescription d )
    {
        AddEntry( d );
    }


    // membervariables
    private DescriptionStore m_descriptions;
}
