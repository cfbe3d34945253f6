/*
 * Keeps a fixed table of fifteen FMS BOS descriptions keyed 1 to 15. The entries are created with
 * default one-character texts at construction and are never added or deleted afterwards. Setting,
 * removing and resetting change the existing entry objects in place through ReplaceBy and Clear,
 * so the HandleOnModified subscriptions made in the constructor stay attached. Text keys are
 * parsed from their first character as one hex digit.
 */
using System;
using System.Collections.Generic;

using BosMon.Exceptions;

internal sealed class FmsBosCache : DescriptionDictionary< BosMon.Data.Descriptions.FmsBosDescription >
{
  
  public FmsBosCache( DescriptionStore config )
  {
    if( config == null )
    {
      throw new BosMonArgumentNullException();
    }
    this.config = config;
    
    Dictionary< uint, BosMon.Data.Descriptions.FmsBosDescription > fmsBos = base.Entries;
    
    // The condition i < 16 makes 15 entries, and key 0 is never created, which is why Get and
    // Remove rule it out.
    for( uint i = 1; i < FmsBosCache.MAX_BOS_NUMBER; i++ )
    {
      if( i <= 9 )
      {
        fmsBos.Add( i, new BosMon.Data.Descriptions.FmsBosDescription( (( char )( i + '0' )).ToString() ));
      }
      else
      {
        // Keys 10 to 15 map to letters, so for i = 12, 'A' + 12 - 10 gives "C".
        fmsBos.Add( i, new BosMon.Data.Descriptions.FmsBosDescription( (( char )( i + 'A' - 10 )).ToString() ));
      }
      fmsBos[ i ].OnModified += HandleOnModified;
    }
  }
  
  public override uint ParseHexKey( string address )
  {
    uint addressAsNumber;
    
    if( string.IsNullOrEmpty( address ) )
    {
      throw new BosMonArgumentNullException();
    }
    
    try
    {
      // Only the first character is read, so "C7" parses to 12, and a non-hex first character
      // raises FormatException, which is wrapped below.
      addressAsNumber = Convert.ToUInt32( address[ 0 ].ToString(), 16 );
    }
    catch( Exception e )
    {
      if(( e is ArgumentException ) ||
         ( e is OverflowException ) ||
         ( e is FormatException ))
      {
        throw new BosMonFormatException( ResourceStrings.GetString( 448668146 ), e );
      }
      throw;
    }
    return addressAsNumber;
  }
  
  public override BosMon.Data.Descriptions.FmsBosDescription Get( uint address )
  {
    // For a uint, address <= 0 only means 0. An empty entry is reported as absent with null
    // instead of being returned.
    if(( address <= 0 ) ||
      ( address >= FmsBosCache.MAX_BOS_NUMBER ) ||
      ( base.Entries[ address ].IsEmpty() ))
    {
      return null;
    }
    return base.Entries[ address ];
  }
  
  public void SetDescriptionAt( uint address, BosMon.Data.Descriptions.FmsBosDescription description )
  {
    if(( address >= FmsBosCache.MAX_BOS_NUMBER ) ||
      ( address < 1 ))
    {
      throw new BosMonArgumentException();
    }
    
    // A null description resets the entry to a default text, here the key as one hex digit, e.g. 12
    // gives "C", as used at construction.
    if( description == null )
    {
      description = new BosMon.Data.Descriptions.FmsBosDescription( address.ToString( "X" ) );
    }
    // ReplaceBy fills the stored object instead of swapping it, so the object keeps its OnModified
    // subscription.
    base.Entries[ address ].ReplaceBy( description );
  }
  
  public override void SetDescription( BosMon.Data.Descriptions.FmsBosDescription description )
  {
    if( description == null )
    {
      throw new BosMonArgumentNullException();
    }
    
    SetDescriptionAt( ParseHexKey( description.Address ), description );
  }
  
  public override void AddDescription( BosMon.Data.Descriptions.FmsBosDescription description )
  {
    Add( description );
  }
  
  public override void Remove( uint address )
  {
    if(( address > 0 ) &&
      ( address < FmsBosCache.MAX_BOS_NUMBER ))
    {
      // Clear empties the entry but keeps its key, so Get then returns null for it and
      // SetDescriptionAt can fill it again.
      base.Entries[ address ].Clear();
    }
  }
  
#region private_parts
  
  private static readonly int MAX_BOS_NUMBER = 16;
  
  private  readonly DescriptionStore config;
  
#endregion
}
