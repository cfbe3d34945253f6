using System;
using BosMon.Exceptions;
using BosMon.Data.Descriptions;


/// <summary>
/// This class is a data management object for POCSAG address descriptions.
/// </summary>
internal sealed class PocsagAddressCache : DescriptionCache<PocsagAddressDescription>
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dConfiguration">The cache host of the data management object.</param>
    public PocsagAddressCache( CacheHost dConfiguration )
    {
        ajo = dConfiguration;
    }
    
    /// <summary>
    /// Converts a bit-encoded value back to an address string.
    /// </summary>
    /// <param name="uAddress">The bit-encoded address to be converted.</param>
    /// <returns>A decimal number string.</returns>
    public string FormatAddress( uint uAddress )
    {
        // The low four bits hold the letter: 1 to 15 become 'a' to 'o', and 0 gets a fixed suffix.
        // Example: (1234567 << 4) + 3 formats as "1234567c". PadLeft only fills to seven digits
        // and never shortens longer numbers.
        uint uLetter = uAddress & 0x0F;
        if( uLetter == 0 )
        	return( ( uAddress >> 4 ).ToString().PadLeft( 7, '0' ) + ResourceStrings.fm( 550230928 ) );
        return( ( uAddress >> 4 ).ToString().PadLeft( 7, '0' ) + new String( (char)( uLetter + 'a' - 1 ), 1 ) );
    }
    /// <summary>
    /// Converts a given address string to an address value in the bit encoded format.
    /// </summary>
    /// <param name="sAddress">The address to be converted.</param>
    /// <returns>A bit encoded address.</returns>
    public override uint ParseAddress( string sAddress )
    {
    	uint uLetter;
    	try
    	{
    		// Compute the bit encoded address
    		if( sAddress[sAddress.Length - 1] == '*' )
    			uLetter = 0;
    		else
    			uLetter = (uint)( sAddress[sAddress.Length - 1] - 'a' + 1 );
            // Everything before the last character must be a decimal number. Example: "1234567c"
            // gives (1234567 << 4) + 3, and a trailing '*' leaves the low bits 0.
            uint uRetVal = Convert.ToUInt32( sAddress.Substring( 0, sAddress.Length - 1 ) ) << 4;
            uRetVal += ( uLetter & 0x0F );

            // Done
            return( uRetVal );
        }
        catch( Exception e )
        {
            // Catch any of the known exceptions and convert them into
            // Bos Mon exceptions
            if( e is System.ArgumentException ||
                e is System.FormatException ||
                e is System.OverflowException )
                throw new BosMonInternalException( ResourceStrings.fm( 550236807 ), e );

            // Exceptions other than these three pass through unchanged.
            throw;
        }
    }

    /// <summary>
    /// Retrieves an element out of this data management object.
    /// </summary>
    /// <param name="uAddress">This parameter holds the binary encoded address value, which identifies the element to be retrieved from memory.</param>
    /// <returns>A description object according to the current configuration of the data management object.</returns>
    public override PocsagAddressDescription Get( uint uAddress )
    {
    	// uModified is the address with its letter bits cleared.
    	uint uModified = uAddress & ~15u;
    	
        // First try to retrieve the description as is
        PocsagAddressDescription pSearchDescription;
        PocsagAddressDescription pRetVal = null;

        // Clearance to Read 
        agj().yw();
        try
        {
            // The exact key is tried first, then the letterless key. The second lookup is skipped
            // when the address has no letter bits, since it would repeat the first.
            if( agm().TryGetValue( uAddress, out pSearchDescription ) )
                pRetVal = pSearchDescription;
            else if( ( uModified != uAddress ) && agm().TryGetValue( uModified, out pSearchDescription ) )
                pRetVal = pSearchDescription;
        }
        finally
        {
            agj().yy();
        }
        if( pRetVal == null )
        {
            // ajo.adi().wj() decides whether the new entry goes under the letterless key or the
            // exact key. Either way the returned entry is re-read from the map after Upsert.
            if( ajo.adi().wj() )
            {
                // Add a new description
                String sAddress = FormatAddress( uModified );
                Upsert( uModified, new PocsagAddressDescription( sAddress ) );

                // Clearance to Read 
                agj().yw();
                try
                {
                    pRetVal = agm()[uModified];
                }
                finally
                {
                    agj().yy();
                }
           }
            else
            {
                // Add a new description
                String sAddress = FormatAddress( uAddress );
                Upsert( uAddress, new PocsagAddressDescription( sAddress ) );

                // Clearance to Read 
                agj().yw();
                try
                {
                    pRetVal = agm()[uAddress];
                }
                finally
                {
                    agj().yy();
                }
            }
        }

        // Done.
        return( pRetVal );
    }

    /// <summary>
    /// Adds or Replaces an element in memory.
    /// </summary>
    /// <param name="uAddress">This parameter holds the binary encoded address value, which identifies the element to be added to memory.</param>
    /// <param name="dDescription">The description object to be added.</param>
    /// <exception cref="BosMon.Exceptions.BosMonArgumentNullException">Thrown when the description is a NULL object.</exception>
    public void Upsert( uint uAddress, PocsagAddressDescription dDescription )
    {
        if( dDescription == null )
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        // Determine if we have to replace or add an element.
        agj().yv();
        // As in the FMS cache, this flag ensures yx is called exactly once after yv on every path.
        bool bUnlockNecessary = true;
        try
        {
            if( agm().ContainsKey( uAddress ) == false )
            {
                // Add an entry
                agm().Add( uAddress, dDescription );
                
                // Subscribe to modification events
                dDescription.OnModified += __n7d1f4e33a4bccd6d0a7a004f;
                
                // yx is called before the event is raised, and only a non-empty description raises
                // it.
                agj().yx();
                bUnlockNecessary = false;
                
                // Trigger the OnModified event.
            	if( dDescription.IsEmpty() == false )
                    __nd12917c6c02ca7645c43dfe1( dDescription, new AddTelegramDescriptions.DescriptionsModifiedEventArgs( AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Add ) );
            }
            else
            {
                PocsagAddressDescription pOldDescription = agm()[uAddress];
                agj().yx();
                bUnlockNecessary = false;
                
                // The stored object is updated in place, so instances already returned by Get and
                // its OnModified subscription stay valid; dDescription itself is not stored.
                pOldDescription.ReplaceBy( dDescription );
            }
        }
        catch( Exception )
        {
            if( bUnlockNecessary == true )
                agj().yx();
            throw;
        }
    }
    /// <summary>
    /// Adds an element to the list of already defined elements.
    /// </summary>
    /// <param name="dDescription">The description object to be added.</param>
    public override void Upsert( PocsagAddressDescription dDescription )
    {
        if( dDescription == null )
            throw new BosMon.Exceptions.BosMonArgumentNullException();
        Upsert( ComputeKey( dDescription.Address ), dDescription );
    }
    /// <summary>
    /// Stores a description in this data management object.
    /// </summary>
    /// <param name="dDescription">The description object to be stored.</param>
    public override void Store( PocsagAddressDescription dDescription )
    {
        __n7c55b7134dfec5ac0739946c( dDescription );
    }
}
