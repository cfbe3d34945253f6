/*
 * Holds exactly two FMS direction descriptions, keys 0 and 1, filled from resource strings at
 * construction and each wired to HandleOnModified. Unlike the BOS table, a lookup outside the two
 * keys throws BosMonArgumentException instead of returning null, and an empty entry is still
 * returned. Setting, removing and clearing act on the two stored objects in place, so the keys and
 * subscriptions stay.
 */
using System;

using BosMon.Exceptions;

/// <summary>
/// This class representing descriptions for the FMS direction numbers.
/// </summary>
internal sealed class FmsDirectionCache : DescriptionDictionary< BosMon.Data.Descriptions.FmsDirectionDescription >
{
#region ctor
  /// <summary>
  /// The constructor fills the internal buffer by default FMS direction descriptions.
  /// </summary>
  /// <param name="config">The owning description store.</param>
  /// <exception cref="BosMonArgumentNullException"><paramref name="config" /> is <b>null</b>.</exception>
  public FmsDirectionCache( DescriptionStore config )
  {
    if( config == null )
    {
      throw new BosMonArgumentNullException();
    }
    this.config = config;
    base.Entries.Add( 0, new BosMon.Data.Descriptions.FmsDirectionDescription( ResourceStrings.GetString( 448661770 ), ResourceStrings.GetString( 448668118 ), ResourceStrings.GetString( 448668103 )));
    base.Entries.Add( 1, new BosMon.Data.Descriptions.FmsDirectionDescription( ResourceStrings.GetString( 448668193 ), ResourceStrings.GetString( 448668068 ), ResourceStrings.GetString( 448668053 )));
    base.Entries[ 0 ].OnModified += HandleOnModified;
    base.Entries[ 1 ].OnModified += HandleOnModified;
  }
#endregion
  
  public override uint ParseHexKey( string address )
  {
    try
    {
      // Only the first character is read, as hex. "1" gives 1, while "2" parses to 2 and then
      // fails the range check in SetDirectionAt.
      return Convert.ToUInt32( address[ 0 ].ToString(), 16 );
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
  }

  public override BosMon.Data.Descriptions.FmsDirectionDescription Get( uint address )
  {
    if( address >= FmsDirectionCache.MAX_DIRECTION_NUMBER )
    {
      throw new BosMonArgumentException();
    }
    // A cleared entry is still returned, so callers get the empty object rather than null.
    return base.Entries[ address ];
  }
  
  public void SetDirectionAt( uint address, BosMon.Data.Descriptions.FmsDirectionDescription description )
  {
    if( address >= FmsDirectionCache.MAX_DIRECTION_NUMBER )
    {
      throw new BosMonArgumentException();
    }
    // No default is substituted here, and description is handed to ReplaceBy as given.
    base.Entries[ address ].ReplaceBy( description );
  }
  
  public override void SetDirection( BosMon.Data.Descriptions.FmsDirectionDescription description )
  {
    if( description == null )
    {
      throw new BosMonArgumentNullException();
    }
    
    // The key comes from the description's own Address text.
    SetDirectionAt( ParseHexKey( description.Address ), description );
  }
  
  public override void AddDirection( BosMon.Data.Descriptions.FmsDirectionDescription description )
  {
    Add( description );
  }
  
  public override void Remove( uint address )
  {
    if( address >= FmsDirectionCache.MAX_DIRECTION_NUMBER )
    {
      throw new BosMonArgumentException();
    }
    // Clearing keeps the key, so Get keeps returning an object for it.
    base.Entries[ address ].Clear();
  }
  
  public override void ClearAll()
  {
    // Both keys are cleared directly because the table size is fixed at two.
    base.Entries[ 0 ].Clear();
    base.Entries[ 1 ].Clear();
  }
#region private_parts
  /// <summary>
  /// This is an exclusive bound, so only 0 and 1 pass the range checks.
  /// </summary>
  private static readonly int MAX_DIRECTION_NUMBER = 2;
  private  readonly DescriptionStore config;
#endregion
}
