using System;

using AddTelegramDescriptions;
using BosMon;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

/// <summary>
/// Descriptions records for FMS Ortskennzahlen (OKZ).
/// </summary>
sealed class FmsOkzRecords : DescriptionDictionary<FmsOkzDescription>
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="descriptions">Descriptions registration.</param>
    public FmsOkzRecords( DescriptionStore descriptions )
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
    /// <param name="address">FMS OKZ.</param>
    /// <returns>Key for the OKZ description.</returns>
    public override uint ParseKey( string address )
    {
        uint ret;

        try
        {
            // OKZ addresses are parsed as hexadecimal, so "1A2B" gives 0x1A2B.
            ret = Convert.ToUInt32( address, 16 );
        }
        catch( Exception e )
        {
            if( e is ArgumentException || e is FormatException || e is OverflowException )
                throw new BosMonInternalException( "Invalid FMS OKZ", e );

            throw;
        }

        return ret;
    }


    /// <summary>
    /// Get the FMS OKZ description for the key.
    /// </summary>
    /// <param name="key">FMS OKZ.</param>
    /// <returns>Corresponding FMS OKZ description.</returns>
    public override FmsOkzDescription Get( uint key )
    {
        FmsOkzDescription description = null;

        // An OKZ key holds at most four hex digits.
        if( key > 0xFFFF )
        {
            throw new BosMonArgumentException();
        }

        // get stored description
        GetDictionaryLock().ReadLock();

        try
        {
            FmsOkzDescription result;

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
    /// Set a FMS OKZ description.
    /// </summary>
    /// <param name="key">FMS OKZ.</param>
    /// <param name="d">FMS OKZ description.</param>
    public void Put( uint key, FmsOkzDescription d )
    {
        if( key > 0xFFFF )
        {
            throw new BosMonArgumentException();
        }

        bool writeLocked = false;

        GetDictionaryLock().WriteLock();

        writeLocked = true;

        try
        {
            if( !GetHash().ContainsKey( key ) )
            {
                if( d == null )
                {
                    // A missing description is created with the key written as four hex digits,
                    // e.g. 0x1A2B gives "1A2B".
                    d = new FmsOkzDescription( AddressFormatter.ToHex( key, 4 ) );
                }

                // must also insert the corresponding FMS LKZ, otherwise the OKZ can not be stored to file
                m_descriptions.GetFmsLkzRecords().Get( key >> 8 );

                // The LKZ lookup above runs before the OKZ is inserted, so its parent LKZ entry
                // exists first.
                GetHash().Add( key, d );
                d.OnModified += Description_OnModified;

                // The lock is released before the event is raised, so handlers can access the
                // dictionary again without deadlocking.
                GetDictionaryLock().WriteUnlock();
                writeLocked = false;

                // Empty placeholder entries created for lookups raise no Add notification.
                if( !d.IsEmpty() )
                {
                    DispatchModified( d, new DescriptionsModifiedEventArgs( DescriptionsModifiedEventArgs.ACTIONS.Add ) );
                }
            }
            else if( d != null )
            {
                var existing = GetHash()[key];
                GetDictionaryLock().WriteUnlock();
                writeLocked = false;

                existing.ReplaceBy( d );
            }
            else
            {
                GetDictionaryLock().WriteUnlock();
                writeLocked = false;
            }
        }
        catch( Exception )
        {
            // The lock is released here only if it is still held, since each branch may release it
            // before the exception occurs.
            if( writeLocked )
            {
                GetDictionaryLock().WriteUnlock();
            }

            throw;
        }
    }


    /// <summary>
    /// Set a FMS OKZ description.
    /// </summary>
    /// <param name="d">FMS OKZ description.</param>
    public override void Put( FmsOkzDescription d )
    {
        if( d == null )
        {
            throw new BosMonArgumentNullException();
        }

        Put( ParseKey( d ), d );
    }


    /// <summary>
    /// Set a FMS OKZ description.
    /// </summary>
    /// <param name="key">FMS OKZ.</param>
    /// <param name="d">FMS OKZ description.</param>
    public void Assign( uint key, FmsOkzDescription d )
    {
        Put( key, d );
    }


    /// <summary>
    /// Add a new FMS OKZ description to the base class.
    /// </summary>
    /// <param name="d">FMS OKZ description.</param>
    public override void Append( FmsOkzDescription d )
    {
        AddEntry( d );
    }


    // membervariables
    private DescriptionStore m_descriptions;
}
