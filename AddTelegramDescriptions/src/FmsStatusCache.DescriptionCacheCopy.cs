using System;
using BosMon.Exceptions;
using BosMon.Data.Descriptions;


/// <summary>
/// This class is a data management object for FMS status descriptions.
/// </summary>
internal sealed class FmsStatusCache : DescriptionCache<FmsStatusDescription>
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="dConfiguration">Configuration data for the data management object.</param>
	public FmsStatusCache( DescriptionSet dConfiguration )
	{
		if( dConfiguration == null )
			throw new BosMon.Exceptions.BosMonArgumentNullException();
		aiw = dConfiguration;
	}

	/// <summary>
	/// This method gets the address to be used for a single description object.
	/// </summary>
	/// <param name="dDescription">The description object whose address shall be retrieved</param>
	/// <returns>A binary encoded address of an FMS status description object, e.g. for hashing.</returns>
	/// <exception cref="BosMon.Exceptions.BosMonArgumentException">Thrown when the given object is not of the correct subtype.</exception>
	public override uint GetKey( IDescription dDescription )
	{
		FmsStatusDescription pZveiDescription = dDescription as FmsStatusDescription;
		if( pZveiDescription == null )
			throw new BosMon.Exceptions.BosMonArgumentException( ResourceStrings.fm( 550236679 ) );
		// The numeric value of Direction is passed as is; ComputeKey keeps only its low four bits.
		return( ComputeKey( pZveiDescription.Address, (uint)( pZveiDescription.Direction ) ) );
	}

	/// <summary>
	/// Computing a key from an address alone is not supported for FMS status descriptions.
	/// </summary>
	/// <param name="sAddress">The string which contains the address.</param>
	/// <returns>Never returns.</returns>
	/// <exception cref="BosMon.Exceptions.BosMonInternalException">Always thrown.</exception>
	public override uint ComputeKey( string sAddress )
	{
		// FMS keys need a direction, so the address-only overload always throws.
		throw new BosMon.Exceptions.BosMonInternalException( ResourceStrings.fm( 550236694 ) );
	}

	/// <summary>
	/// Computes the key for given FMS status values
	/// </summary>
	/// <param name="sAddress">The string which holds the hexadecimal FMS status code</param>
	/// <param name="uDirection">The direction code</param>
	/// <returns>The unique key to access an element in the collection</returns>
	public uint ComputeKey( string sAddress, uint uDirection )
	{
		uint FmsStatusNumber = 0;
		// sAddress needs at least two characters, each a hex digit, except that a '*' in first
		// place leaves bits 8-11 zero as a wildcard. Example: "A3" with direction 1 gives 0xA00 +
		// 0x30 + 1 = 0xA31, and "*3" gives 0x031.
		if( sAddress[0] != '*' )
			FmsStatusNumber += (uint)( Convert.ToUInt32( sAddress[0].ToString(), 16 ) << 8 );
		FmsStatusNumber += (uint)( Convert.ToUInt32( sAddress[1].ToString(), 16 ) << 4 );
		FmsStatusNumber += ( uDirection & 0x0F );
		return( FmsStatusNumber );
	}
	/// <summary>
	/// Converts a FMS status description to a key addressing our internal DB index.
	/// </summary>
	/// <param name="dDescription">The FMS status description</param>
	/// <returns>The key which can access this element.</returns>
	public override uint ComputeKey( FmsStatusDescription dDescription )
	{
		// The default direction maps to 0 and any other to 1.
		return( ComputeKey( dDescription.Address, (uint)( dDescription.Direction == default( FmsStatusDescription.DIRECTION ) ? 0 : 1 ) ) );
	}

	/// <summary>
	/// Retrieves an element out of this data management object.
	/// </summary>
	/// <param name="uAddress">This parameter holds the binary encoded address value, which identifies the element to be retrieved from memory.</param>
	/// <returns>A description object according to the current configuration of the data management object.</returns>
	public override FmsStatusDescription Get( uint uAddress )
	{
		// First try to retrieve the description as is
		FmsStatusDescription pSearchDescription;
		// Keeps the twelve bits a key can hold.
		uint uPureValue = uAddress & 4095;

		// Clearance to Read 
		agj().yw();
		try
		{
            if( agm().TryGetValue( uPureValue, out pSearchDescription ) )
                return( pSearchDescription );
            // Fallback to the wildcard entry: masking with 255 clears the first digit, so 0xA31
            // finds the "*3" entry at 0x031.
            if( agm().TryGetValue( uPureValue & 255, out pSearchDescription ) )
                return( pSearchDescription );
		}
		finally
		{
			agj().yy();
		}

		// Add non-existent entry
		Upsert( uPureValue, null );

		// Clearance to Read 
		agj().yw();
		try
		{
			// Upsert with null leaves an existing entry unchanged and otherwise adds an empty one
			// under the exact key, so this lookup finds an entry. Later lookups of that key no
			// longer reach the wildcard.
			return( agm()[uPureValue] );
		}
		finally
		{
			agj().yy();
		}
	}
	/// <summary>
	/// Adds or Replaces an element in memory.
	/// </summary>
	/// <param name="uAddress">This parameter holds the binary encoded address value, which identifies the element to be added to memory.</param>
	/// <param name="dDescription">The description object to be added. If NULL, an empty description is created for a new element.</param>
	public void Upsert( uint uAddress, FmsStatusDescription dDescription )
	{
		// The low four bits hold the direction; uAddress >> 4 below drops them for the address
		// text.
		uint uDirectionPart = uAddress % 16;
		FmsStatusDescription pOldDescription = null;

		// Determine if we have to replace or add an element.
		bool bUnlockNecessary = false;
		// bUnlockNecessary records whether yx is still owed after yv. Each path calls yx once, and
		// the catch calls it only when the path has not.
		agj().yv();
		bUnlockNecessary = true;
		try
		{
			if( agm().TryGetValue( uAddress, out pOldDescription ) == false )
			{
				// Add an entry
				if( dDescription == null )
					dDescription = new FmsStatusDescription( AddressCodec.aez( uAddress >> 4, 2 ),
					                                         (FmsStatusDescription.DIRECTION)uDirectionPart,
					                                         String.Empty,
					                                         String.Empty );
				agm().Add( uAddress, dDescription );

				// Subscribe to modification events
				dDescription.OnModified += __n7d1f4e33a4bccd6d0a7a004f;

				// yx is called before the event is raised, so handlers run after it. Only
				// non-empty descriptions raise the event, so the empty entries created by Get
				// raise none.
				agj().yx();
				bUnlockNecessary = false;

				// Trigger the OnModified event.
				if( dDescription.IsEmpty() == false )
					__nd12917c6c02ca7645c43dfe1( dDescription, new AddTelegramDescriptions.DescriptionsModifiedEventArgs( AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Add ) );
			}
			else
			{
				agj().yx();
				bUnlockNecessary = false;

				// The existing object stays and is updated through ReplaceBy, so its OnModified
				// subscription remains. A null description leaves it as it is.
				if( dDescription != null )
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
	public override void Upsert( FmsStatusDescription dDescription )
	{
		if( dDescription == null )
			throw new BosMon.Exceptions.BosMonArgumentNullException();
		// Get the element
		Upsert( ComputeKey( dDescription ),
		        dDescription );
	}
	/// <summary>
	/// Stores a description in this data management object.
	/// </summary>
	/// <param name="dDescription">The description object to be stored.</param>
	public override void Store( FmsStatusDescription dDescription )
	{
		__n7c55b7134dfec5ac0739946c( dDescription );
	}
}
