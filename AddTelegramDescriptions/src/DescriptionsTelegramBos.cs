/*
 * Caches five kinds of description under packed UInt32 keys derived from their textual addresses,
 * using the Dictionary, DataStorage lock, Status_OnModified handler and FirePkzModified event
 * inherited from CacheBase. FmsStatusStore, FmsLkzStore and PocsagAddressStore grow on demand: a
 * Get that misses creates a placeholder through Store and then rereads it, so those lookups return
 * an entry rather than null. PocsagFunctionStore and FmsBosStore fill fixed slots in their
 * constructors, and their Remove clears a slot instead of deleting it. Every Store adds a new
 * entry and hooks its OnModified event, or hands the incoming description to ReplaceBy on the
 * instance already held. The stores that lock take the write lock for the dictionary change and
 * release it before raising events or calling ReplaceBy.
 */
using System;

using AddTelegramDescriptions;

using BosMon.Data.Descriptions;
using BosMon.Exceptions;

using ExceptionMessages = BosMon.Exceptions.ExceptionsMessages;

/// <summary>
/// Status descriptions keyed by two hex characters of the address plus a direction nibble, with a
/// leading '*' acting as a wildcard for the first character.
/// </summary>
sealed internal class FmsStatusStore : CacheBase<FmsStatusDescription>
{
    readonly DescriptionSource source;

    public FmsStatusStore ( DescriptionSource sDataStorage )
    {
        if ( sDataStorage == null ) throw new BosMonArgumentNullException ( );
        source = sDataStorage;
    }

    #region IDescriptions

    /// <summary>
    /// Accepts only FmsStatusDescription instances and packs the address with the numeric value of
    /// Direction; any other description type raises BosMonArgumentException.
    /// </summary>
    public override UInt32 GetKey ( IDescription iDescription )
    {
        FmsStatusDescription info = iDescription as FmsStatusDescription;
        if ( info == null ) throw new BosMonArgumentException ( nameof ( iDescription ) );
        return ComputeKey ( info.Address, ( UInt32 )info.Direction );
    }

    #endregion

    /// <summary>
    /// A status key cannot be built from the address alone because the direction nibble is
    /// required, so this overload always throws.
    /// </summary>
    public override UInt32 ComputeKey ( String sStat )
    {
        throw new BosMonInternalException ( ExceptionMessages.LACK_OF_KEY_CALCULATION_DEFINITION );
    }

    /// <summary>
    /// Layout is first hex digit in bits 8–11, second in bits 4–7 and direction in bits 0–3; for
    /// example "32" with direction 1 gives 0x300 + 0x20 + 1 = 0x321. The string must have at least
    /// two characters.
    /// </summary>
    public UInt32 ComputeKey ( String sStat, UInt32 uiDir )
    {
        Char cChar;
        UInt32 uiKey = 0;
        // A leading '*' leaves bits 8–11 at zero, so "*2" with direction 1 yields 0x021.
        if ( sStat [ 0 ] != '*' )
        {
            cChar = sStat [ 0 ];
            uiKey += ( Convert.ToUInt32 ( cChar.ToString ( ), 16 ) << 8 );
        }
        cChar = sStat [ 1 ];
        uiKey += ( Convert.ToUInt32 ( cChar.ToString ( ), 16 ) << 4 );
        // Only the low four bits of the direction are kept, so it cannot spill into the address
        // bits.
        uiKey += uiDir & 15;
        return uiKey;
    }

    /// <summary>
    /// Any non-default Direction is collapsed to 1 here, while the default value maps to 0.
    /// </summary>
    public override UInt32 ComputeKey ( FmsStatusDescription sDescription )
    {
        return ComputeKey ( 
            sDescription.Address,
            ( sDescription.Direction == default ( FmsStatusDescription.DIRECTION ) ) ? ( byte )0 : ( byte )1
            );
    }

    public override FmsStatusDescription Get ( UInt32 uiKey )
    {

        FmsStatusDescription info;
        // Keeps only the 12 bits that ComputeKey produces.
        uiKey &= 0xFFF;

        DataStorage.EnterAccessRead ( );
        try
        {
            if ( Dictionary.TryGetValue ( uiKey, out info ) ) return info;
            // Dropping bits 8–11 finds the wildcard entry, so a miss on 0x321 falls back to the
            // entry for "*2" at 0x021.
            if ( Dictionary.TryGetValue ( uiKey & 0xFF, out info ) ) return info;
        }
        finally
        {
            DataStorage.LeaveAccessRead ( );
        }

        // Called after the read lock is released because Store takes the write lock; a null
        // description makes Store build a placeholder.
        Store ( uiKey, null );

        DataStorage.EnterAccessRead ( );
        try
        {
            return Dictionary [ uiKey ];
        }
        finally
        {
            DataStorage.LeaveAccessRead ( );
        }
    }

    public void Store ( UInt32 uiKey, FmsStatusDescription xDescription )
    {
        // The low nibble carries the direction and becomes the placeholder's Direction.
        UInt32 uiTimedStatus = uiKey & 15;
        FmsStatusDescription cDescription = null;

        Boolean bLocked = false;
        DataStorage.EnterAccessWrite ( );
        bLocked = true;
        try
        {
            if ( !Dictionary.TryGetValue ( uiKey, out cDescription ) )
            {
                if ( xDescription == null )
                {
                    // The placeholder address is the key without its direction nibble, formatted
                    // by ByteToHexStringFormat, with both text fields empty.
                    xDescription = new FmsStatusDescription
                        (
                            Utilities.ByteToHexStringFormat ( uiKey >> 4, ByteFormating.eAlwaysTwoBytesLength ),
                            ( FmsStatusDescription.DIRECTION )uiTimedStatus,
                            String.Empty,
                            String.Empty
                        );
                }

                Dictionary.Add ( uiKey, xDescription );
                // Hooking OnModified here routes later edits of the stored instance to
                // Status_OnModified.
                xDescription.OnModified += Status_OnModified;

                // The write lock is released before the event fires and before ReplaceBy, so
                // handlers and modification callbacks run without it. bLocked keeps the finally
                // block from releasing the lock a second time.
                DataStorage.LeaveAccessWrite ( );
                bLocked = false;
                // Placeholders that are still empty are added silently, and only descriptions with
                // content announce an Add.
                if ( !xDescription.IsEmpty ( ) ) FirePkzModified ( xDescription, new DescriptionsModifiedEventArgs ( DescriptionsModifiedEventArgs.ACTIONS.Add ) );
            }
            else if ( xDescription != null )
            {
                DataStorage.LeaveAccessWrite ( );
                bLocked = false;
                // The instance already stored stays in the dictionary and receives the new data
                // via ReplaceBy; a null description on an existing key changes nothing.
                cDescription.ReplaceBy ( xDescription );
            }

        }
        finally
        {
            if ( bLocked ) DataStorage.LeaveAccessWrite ( );
        }
    }

    public override void Store ( FmsStatusDescription sDescription )
    {
        if ( sDescription == null ) throw new BosMonArgumentNullException ( );
        // The key comes from the description itself, so its address and direction decide the slot.
        Store ( ComputeKey ( sDescription ), sDescription );
    }

    public override void Append ( FmsStatusDescription sDescription )
    {
        Store ( sDescription );
    }
}

/// <summary>
/// Descriptions keyed by a hex string parsed as a whole, of which only the low nibble is used as
/// the dictionary key.
/// </summary>
sealed internal class FmsLkzStore : CacheBase<FmsLkzDescription>
{

    readonly DescriptionSource source;

    public FmsLkzStore ( DescriptionSource sDataStorage )
    {
        if ( sDataStorage == null ) throw new BosMonArgumentNullException ( );
        source = sDataStorage;
    }
    #region IDescriptions

    #region Calculate Key

    public override UInt32 ComputeKey ( String sDescription )
    {
        try
        {
            // "2B" parses to 43; parse failures are rethrown as BosMonInternalException.
            return Convert.ToUInt32 ( sDescription, 16 ); // throws FormatException or OverflowException, if string is not in a format that can be converted to UInt32
        }
        catch ( Exception ex )
        {
            if ( ex is ArgumentException || ex is FormatException || ex is OverflowException )
            {
                throw new BosMonInternalException ( ExceptionMessages.LACK_OF_KEY_CALCULATION_DEFINITION, ex );
            }
            else throw;
        }
    }

    #endregion

    public override FmsLkzDescription Get ( UInt32 uiKey )
    {
        FmsLkzDescription cDescription;

        // Keys above 255 are rejected, and the rest are reduced to the low nibble, so 0x2B and
        // 0x0B share slot 0xB.
        if ( uiKey > 255 ) throw new BosMonArgumentException ( );
        uiKey &= 15;
        
        DataStorage.EnterAccessRead ( );
        try
        {
            if ( Dictionary.TryGetValue ( uiKey, out cDescription ) ) return cDescription;
        }
        finally
        {
            DataStorage.LeaveAccessRead ( );
        }


        // Creates the placeholder outside the read lock, since Store needs the write lock.
        Store ( uiKey, null );

        DataStorage.EnterAccessRead ( );
        try
        {
            return Dictionary [ uiKey ];
        }
        finally
        {
            DataStorage.LeaveAccessRead ( );
        }
    }

    public void Store ( UInt32 uiKey, FmsLkzDescription xDescription )
    {
        // Applies the same range check and masking as Get so both address the same slot.
        if ( uiKey > 255 ) throw new BosMonArgumentException ( );
        uiKey &= 15;

        Boolean bLocked = false;
        DataStorage.EnterAccessWrite ( );
        bLocked = true;
        try
        {
            if ( !Dictionary.ContainsKey ( uiKey ) )
            {
                if ( xDescription == null )
                {
                    // The placeholder's address is the nibble rendered by ByteToHexStringFormat.
                    xDescription = new FmsLkzDescription (
                        Utilities.ByteToHexStringFormat ( uiKey, ByteFormating.eAlwaysOneByteLength )
                        );
                }
                Dictionary.Add ( uiKey, xDescription );
                xDescription.OnModified += Status_OnModified;

                DataStorage.LeaveAccessWrite ( );
                bLocked = false;
                if ( !xDescription.IsEmpty ( ) ) FirePkzModified ( xDescription, new DescriptionsModifiedEventArgs ( DescriptionsModifiedEventArgs.ACTIONS.Add ) );
            }
            else if ( xDescription != null )
            {
                DataStorage.LeaveAccessWrite ( );
                bLocked = false;
                // The stored instance is kept and updated through ReplaceBy.
                Dictionary [ uiKey ].ReplaceBy ( xDescription );
            }
        }
        finally
        {
            if ( bLocked ) DataStorage.LeaveAccessWrite ( );
        }
    }

    public override void Store ( FmsLkzDescription sDescription )
    {
        if ( sDescription == null ) throw new BosMonArgumentNullException ( );
        Store ( ComputeKey ( sDescription ), sDescription );
    }

    public override void Append ( FmsLkzDescription sDescription )
    {
        Store ( sDescription );
    }

    #endregion
}

/// <summary>
/// Fixed set of function descriptions for the letters 'a' to 'd', created in the constructor and
/// addressed by keys 1 to 4 that are stored zero-based.
/// </summary>
sealed internal class PocsagFunctionStore : CacheBase<PocsagFunctionDescription>
{

    #region Fields

    /// <summary>
    /// Highest zero-based slot; 3 gives four slots, 0 to 3.
    /// </summary>
    static Int32 maxIndex;

    readonly DbContext owner;

    #endregion

    static PocsagFunctionStore ( )
    {
        maxIndex = 3;
    }

    public PocsagFunctionStore ( DbContext sDataStorage )
    {
        owner = sDataStorage;
        // Stores "a" to "d", which Store converts from keys 1–4 into dictionary keys 0–3.
        for ( Int32 iI = 0; iI <= maxIndex; )
        {
            Char cActFktChar;
            String sActFkt;
            cActFktChar = ( Char )( 'a' + iI );
            sActFkt = cActFktChar.ToString ( );
            Store ( new PocsagFunctionDescription ( sActFkt ) );
            ++iI;
        }
    }

    public override UInt32 ComputeKey ( String sDescription )
    {
        try
        {
            // Only the first character counts: 'a' gives 1 and 'd' gives 4.
            return ( UInt32 )( sDescription [ 0 ] - 'a' + 1 );
        }
        catch ( Exception ex )
        {
            if ( ex is ArgumentException || ex is FormatException || ex is OverflowException )
            {
                throw new BosMonInternalException ( ExceptionMessages.LACK_OF_KEY_CALCULATION_DEFINITION, ex );
            }
            else throw;
        }
    }

    public override PocsagFunctionDescription Get ( UInt32 uiKey )
    {
        // Converts the one-based key to the zero-based slot; a key of 0 wraps to UInt32.MaxValue
        // in unchecked arithmetic and so fails the range check.
        --uiKey;
        if ( uiKey <= maxIndex ) return Dictionary [ uiKey ];
        throw new BosMonNotFoundException ( );
    }

    public void Store ( UInt32 uiKey, PocsagFunctionDescription xDescription )
    {
        if ( xDescription == null ) throw new BosMonArgumentNullException ( );

        --uiKey;

        // Existing slots keep their instance and take the new data through ReplaceBy; a key with
        // no entry is added, and Dictionary.Add throws if that key already exists.
        if ( uiKey <= maxIndex && Dictionary.ContainsKey ( uiKey ) )
        {
            Dictionary [ uiKey ].ReplaceBy ( xDescription );
            return;
        }

        Dictionary.Add ( uiKey, xDescription );
        xDescription.OnModified += Status_OnModified;
    }

    public override void Store ( PocsagFunctionDescription sDescription )
    {
        Store ( ComputeKey ( sDescription.Address ), sDescription );
    }

    public override void Append ( PocsagFunctionDescription sDescription )
    {
        Store ( sDescription );
    }

    public override void Remove ( UInt32 uiKey )
    {
        --uiKey;
        // Clearing keeps the slot and its OnModified subscription, so later Gets still find it.
        if ( uiKey <= maxIndex ) Dictionary [ uiKey ].Clear ( );
        else throw new BosMonNotFoundException ( );
    }
}

/// <summary>
/// Fifteen fixed slots, keys 1 to 15, named by a single hex digit "1"–"9" and "A"–"F".
/// </summary>
sealed internal class FmsBosStore : CacheBase<FmsBosDescription>
{

    /// <summary>
    /// One more than the highest key, so slot 0 is never created.
    /// </summary>
    static Int64 slotCount;

    readonly DescriptionSource source;

    public FmsBosStore ( DescriptionSource sDataStorage )
    {
        if ( sDataStorage == null ) throw new BosMonArgumentNullException ( );
        source = sDataStorage;
        // Key 10 gets the name "A" because 10 - 10 + 'A' is 'A', and key 15 gets "F".
        for ( UInt32 iI = 1; iI < slotCount; ++iI )
        {
            if ( iI <= 9 ) Dictionary.Add ( iI, new FmsBosDescription ( Char.ToString ( ( Char )( iI + '0' ) ) ) );
            else Dictionary.Add ( iI, new FmsBosDescription ( Char.ToString ( ( Char )( iI - 10 + 'A' ) ) ) );
            Dictionary [ iI ].OnModified += Status_OnModified;
        }
    }

    static FmsBosStore ( )
    {
        slotCount = 16;
    }

    #region IDescriptions

    public override UInt32 ComputeKey ( String sDescription )
    {
        if ( String.IsNullOrEmpty ( sDescription ) ) throw new BosMonArgumentNullException ( );
        try
        {
            Char cChar = sDescription [ 0 ];
            // Only the first character is read as a hex digit, so "C" gives 12, and "0" gives 0,
            // which Store rejects as out of range.
            return Convert.ToUInt32 ( cChar.ToString ( ), 16 );
        }
        catch ( Exception ex )
        {
            if ( ex is ArgumentException || ex is OverflowException || ex is FormatException )
            {
                throw new BosMonFormatException ( ExceptionMessages.LACK_OF_KEY_CALCULATION_DEFINITION, ex );
            }
            else throw;
        }
    }

    public override FmsBosDescription Get ( UInt32 uiKey )
    {
        // An empty slot counts as absent, so this Get returns null instead of creating a
        // placeholder.
        if ( uiKey > 0 && uiKey < slotCount && !Dictionary [ uiKey ].IsEmpty ( ) ) return Dictionary [ uiKey ];
        return null;
    }

    public void Store ( UInt32 uiKey, FmsBosDescription cDescription )
    {
        if ( uiKey >= slotCount || uiKey < 1 ) throw new BosMonArgumentException ( );
        // A null description is replaced by one named with the decimal text of the key before
        // being handed to ReplaceBy.
        if ( cDescription == null ) cDescription = new FmsBosDescription ( uiKey.ToString ( ) );
        Dictionary [ uiKey ].ReplaceBy ( cDescription );
    }

    public override void Store ( FmsBosDescription sDescription )
    {
        if ( sDescription == null ) throw new BosMonArgumentNullException ( );
        Store ( ComputeKey ( sDescription ), sDescription );
    }

    public override void Append ( FmsBosDescription sDescription )
    {
        Store ( sDescription );
    }

    public override void Remove ( UInt32 uiKey )
    {
        // Keys outside 1–15 are ignored without error.
        if ( uiKey > 0 && uiKey < slotCount ) Dictionary [ uiKey ].Clear ( );
    }

    #endregion IDescriptions
}

/// <summary>
/// Address descriptions keyed by the numeric address shifted left four bits, with the function in
/// the low nibble, where 0 stands for the '*' wildcard.
/// </summary>
sealed internal class PocsagAddressStore : CacheBase<PocsagAddressDescription>
{

    readonly DbContext owner;

    #region IDescriptions

    public PocsagAddressStore ( DbContext sDataStorage )
    {
        owner = sDataStorage;
    }

    #endregion IDescriptions

    #region Calculate Key

    /// <summary>
    /// Key 1234567 × 16 + 2 = 19753074 formats as "1234567b", and function 0 gives "1234567*";
    /// PadLeft only pads, so longer addresses are kept in full.
    /// </summary>
    public String FormatAddress ( UInt32 uiKey )
    {
        uint uiF = uiKey & 0b1111;
        if ( uiF == 0 )
            return ( uiKey >> 4 ).ToString ( ).PadLeft ( 7, '0' ) + "*";

        return ( uiKey >> 4 ).ToString ( ).PadLeft ( 7, '0' ) + ( Char )( uiF + 'a' - 1 ); // Adresse + F
    }

    public override UInt32 ComputeKey ( String sDescription )
    {
        try
        {
            uint uiF;
            if ( sDescription [ sDescription.Length - 1 ] == '*' )
                uiF = 0;
            else
                uiF = ( UInt32 )( sDescription [ sDescription.Length - 1 ] - 'a' + 1 );
            // This is the inverse of FormatAddress: "1234567b" parses the prefix 1234567 as
            // decimal, shifts it to 19753072 and adds 2.
            uint uiAdr = ( Convert.ToUInt32 ( sDescription.Substring ( 0, sDescription.Length - 1 ) ) << 4 ) + ( uiF & 0b1111 ); // Adresse + F

            return uiAdr;
        }
        catch ( Exception ex )
        {
            if ( ex is ArgumentException || ex is FormatException || ex is OverflowException )
            {
                throw new BosMonInternalException ( ExceptionMessages.LACK_OF_KEY_CALCULATION_DEFINITION, ex );
            }
            else throw;
        }
    }

    #endregion

    public override PocsagAddressDescription Get ( UInt32 uiKey )
    {
        PocsagAddressDescription cDescription;
        // Clears the function nibble to reach the address-only entry.
        UInt32 uiWithoutFunction = uiKey & 0xFFFFFFF0;

        DataStorage.EnterAccessRead ( );
        try
        {
            if ( Dictionary.TryGetValue ( uiKey, out cDescription ) ) return cDescription;
            // The fallback is skipped when the key already has no function, because it would
            // repeat the first lookup.
            if ( uiWithoutFunction != uiKey && Dictionary.TryGetValue ( uiWithoutFunction, out cDescription ) ) return cDescription;
        }
        finally
        {
            DataStorage.LeaveAccessRead ( );
        }

        // With this setting a miss creates and returns the address-only entry, so a later lookup
        // with any function finds it through the fallback.
        if ( owner.Configuration.AlwaysResturnDefaultDescription )
        {
            String sAdr = FormatAddress ( uiWithoutFunction );
            Store ( uiWithoutFunction, new PocsagAddressDescription ( sAdr ) );

            DataStorage.EnterAccessRead ( );
            try
            {
                return Dictionary [ uiWithoutFunction ];
            }
            finally
            {
                DataStorage.LeaveAccessRead ( );
            }
        }

        // Otherwise the placeholder is created under the exact key, function included.
        String sIdAdr = FormatAddress ( uiKey );
        Store ( uiKey, new PocsagAddressDescription ( sIdAdr ) );

        DataStorage.EnterAccessRead ( );
        try
        {
            return Dictionary [ uiKey ];
        }
        finally
        {
            DataStorage.LeaveAccessRead ( );
        }
    }

    public void Store ( UInt32 uiKey, PocsagAddressDescription cDescription )
    {
        if ( cDescription == null ) throw new BosMonArgumentNullException ( );

        DataStorage.EnterAccessWrite ( );
        // Every successful path releases the lock itself before raising events or calling
        // ReplaceBy, so only the exception path below needs to release it.
        Boolean bLocked = true;
        try
        {
            if ( !Dictionary.ContainsKey ( uiKey ) )
            {
                Dictionary.Add ( uiKey, cDescription );
                cDescription.OnModified += Status_OnModified;

                DataStorage.LeaveAccessWrite ( );
                bLocked = false;
                if ( !cDescription.IsEmpty ( ) ) FirePkzModified ( cDescription, new DescriptionsModifiedEventArgs ( DescriptionsModifiedEventArgs.ACTIONS.Add ) );
            }
            else
            {
                DataStorage.LeaveAccessWrite ( );
                bLocked = false;
                Dictionary [ uiKey ].ReplaceBy ( cDescription );
            }
        }
        catch ( Exception )
        {
            if ( bLocked ) DataStorage.LeaveAccessWrite ( );
            throw;
        }
    }

    public override void Store ( PocsagAddressDescription sDescription )
    {
        if ( sDescription == null ) throw new BosMonArgumentNullException ( );
        Store ( ComputeKey ( sDescription.Address ), sDescription );
    }

    public override void Append ( PocsagAddressDescription sDescription )
    {
        Store ( sDescription );
    }
}
