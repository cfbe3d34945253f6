/*
 * Maps POCSAG addresses to descriptions in a dictionary whose integer key packs a numeric address
 * and a function letter. FormatAddress and ParseAddress convert between that key and its text, and
 * Get creates a default entry the first time an unknown key is looked up. Dictionary access runs
 * under the base class Lock, while Modified events and ReplaceBy run after the lock is released.
 * The RadioContext's filter mode decides whether a new default entry is keyed by the full address
 * or by the address with its function bits cleared.
 */
using System;

using BosMon.Exceptions;

/// <summary>
/// This class representing POCSAG descriptions.
/// </summary>
internal sealed class PocsagAddressCache : DescriptionDictionary< BosMon.Data.Descriptions.PocsagAddressDescription >
{
  
  public PocsagAddressCache( RadioContext config )
  {
    this.config = config;
  }
  
  public string FormatAddress( uint internAddress )
  {
    // The low four bits hold the function and the upper bits hold the address number. Function 0
    // gets a resource suffix, and functions 1 and up get letters starting at 'a'.
    uint function = internAddress & 0x0F;
    
    if( function == 0 )
    {
      return ( internAddress >> 4 ).ToString().PadLeft( PocsagAddressCache.MAX_ADDRESS_PART_LENGTH, '0' ) + ResourceStrings.GetString( 448661733 );
    }
    else
    {
      // For example, key 197522 has function 2 and number 12345, giving "0012345b". PadLeft only
      // pads, so numbers longer than seven digits appear in full.
      return ( internAddress >> 4 ).ToString().PadLeft( PocsagAddressCache.MAX_ADDRESS_PART_LENGTH, '0' ) + (( char )( function - 1 + 'a' )).ToString();
    }
  }
  
  public override uint ParseAddress( string address )
  {
    uint function, internAddress;
    
    try
    {
      //Get rid of the '*' in the end of address string. The '*' will be handled without sign.
      if( address[ address.Length - 1 ] == '*' )
      {
        function = 0;
      }
      else
      {
        // The letter 'b' yields 2, and the mask below keeps only four bits of this value.
        function = ( uint )( address[ address.Length - 1 ] - 'a' + 1 );
      }
      // Continuing the example, "0012345b" gives (12345 << 4) + 2 = 197522. A non-numeric prefix
      // raises FormatException, which is wrapped as BosMonInternalException.
      internAddress = ( Convert.ToUInt32( address.Substring( 0, address.Length - 1 )) << 4 ) + ( function & 0x0F );
    }
    catch( Exception e )
    {
      if(( e is ArgumentException ) ||
        ( e is FormatException ) ||
        ( e is OverflowException ))
      {
        throw new BosMonInternalException( ResourceStrings.GetString( 448668146 ), e );
      }
      throw;
    }
    return internAddress;
  }
  
  public override BosMon.Data.Descriptions.PocsagAddressDescription Get( uint address )
  {
    BosMon.Data.Descriptions.PocsagAddressDescription description;
    // This is the same key with the function bits zeroed, so 197522 becomes 197520, which serves
    // as a fallback match for any function.
    uint subAddress = address & 0xFFFFFFF0;
    
    Lock.BeginReadExclusive();
    try
    {
      BosMon.Data.Descriptions.PocsagAddressDescription foundDescription;
      if( base.Entries.TryGetValue( address, out foundDescription ))
      {
        return foundDescription;
      }
      // This lookup is only tried when the key had a function set, since otherwise it would repeat
      // the first lookup.
      if(( subAddress != address ) &&
        ( base.Entries.TryGetValue( subAddress, out foundDescription )))
      {
        return foundDescription;
      }
    }
    finally
    {
      Lock.EndReadExclusive();
    }
    
    // The read lock is released before SetAddressAt takes the write lock. If another call adds the
    // key in between, SetAddressAt takes its ReplaceBy path instead of adding.
    if( config.FilterMode.IsEnabled() )
    {
      string addressString = FormatAddress( subAddress );
      
      SetAddressAt( subAddress, new BosMon.Data.Descriptions.PocsagAddressDescription( addressString ));
      Lock.BeginReadExclusive();
      try
      {
        // The entry is read back from the dictionary because SetAddressAt may have kept an
        // existing object and copied into it rather than storing the new one.
        description = base.Entries[ subAddress ];
      }
      finally
      {
        Lock.EndReadExclusive();
      }
    }
    else
    {
      string addressString = FormatAddress( address );
      
      SetAddressAt( address, new BosMon.Data.Descriptions.PocsagAddressDescription( addressString ));
      Lock.BeginReadExclusive();
      try
      {
        description = base.Entries[ address ];
      }
      finally
      {
        Lock.EndReadExclusive();
      }
    }
    
    return description;
  }
  
  /// <summary>
  /// Sets the description for the given address. 
  /// </summary>
  /// <param name="description">The new description for the given address.</param>
  /// <exception cref="BosMonArgumentNullException"><paramref name="description" /> is <b>null</b>.</exception>
  public void SetAddressAt( uint address, BosMon.Data.Descriptions.PocsagAddressDescription description )
  {
    
    if( description == null )
    {
      throw new BosMonArgumentNullException();
    }
    
    Lock.BeginWriteExclusive();
    // This stays true while the method still holds the write lock. The catch releases the lock
    // only then, so an exception from the event or from ReplaceBy after the release does not
    // release it twice.
    bool rollback = true;
    
    try
    {
      if( !base.Entries.ContainsKey( address ))
      {
        base.Entries.Add( address, description );
        description.OnModified += HandleOnModified;
        // The lock is released before raising the event, so handlers run without it held.
        Lock.EndWriteExclusive();
        rollback = false;
        
        if( !description.IsEmpty() )
        {
          RaiseModifiedEvent( description, new AddTelegramDescriptions.DescriptionsModifiedEventArgs( AddTelegramDescriptions.DescriptionsModifiedEventArgs.ACTIONS.Add ));
        }
        return;
      }
      
      BosMon.Data.Descriptions.PocsagAddressDescription existing = base.Entries[ address ];
      Lock.EndWriteExclusive();
      rollback = false;
      
      // ReplaceBy runs outside the lock on the object already stored, so its subscription stays in
      // place.
      existing.ReplaceBy( description );
    }
    catch( Exception )
    {
      if( rollback )
      {
        Lock.EndWriteExclusive();
      }
      throw;
    }
  }
  
  public override void SetAddress( BosMon.Data.Descriptions.PocsagAddressDescription description )
  {
    if( description == null )
    {
      throw new BosMonArgumentNullException();
    }
    
    // The key is parsed from the description's Address text, for example "0012345b" becomes
    // 197522.
    SetAddressAt( ParseAddress( description.Address ), description );
  }
  
  public override void AddAddress( BosMon.Data.Descriptions.PocsagAddressDescription description )
  {
    Add( description );
  }
  
#region private_parts
  // Representing the max allocated address string length
  private const int MAX_ADDRESS_PART_LENGTH = 7;
  private  readonly RadioContext config;
#endregion
}
