using System;

using BosMon;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

/// <summary>
/// Descriptions records for POCSAG functions.
/// </summary>
sealed class PocsagFunctionRecords : DescriptionDictionary<PocsagFunctionDescription>
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="context">Context.</param>
    public PocsagFunctionRecords( RadioContext context )
    {
        // The context is stored for later use; the entries below are created independently of it.
        m_context = context;

        // One entry is preset per function letter, so with s_maxKey 3 the letters "a" to "d"
        // always exist.
        for( int i = 0; i <= s_maxKey; ++i )
        {
            char c = (char) ( 'a' + i );
            string s = c.ToString();
            AddEntry( new PocsagFunctionDescription( s ) );
        }
    }


    static PocsagFunctionRecords()
    {
        s_maxKey = 3;
    }


    /// <summary>
    /// Convert the address to a key.
    /// </summary>
    /// <param name="address">POCSAG function.</param>
    /// <returns>Key for the function description.</returns>
    public override uint ParseKey( string address )
    {
        uint ret;

        try
        {
            // The key is one based: "a" gives 1 and "d" gives 4. An empty address throws
            // IndexOutOfRangeException, which the filter below lets through unchanged.
            int res = address[0] - 'a' + 1;
            ret = (uint) res;
        }
        catch( Exception e )
        {
            if( e is ArgumentException || e is FormatException || e is OverflowException )
                throw new BosMonInternalException( "Invalid POCSAG function", e );

            throw;
        }

        return ret;
    }


    /// <summary>
    /// Get the POCSAG FUNCTION description for the given address.
    /// </summary>
    /// <param name="key">POCSAG function hash.</param>
    /// <returns>Corresponding POCSAG FUNCTION description.</returns>
    public override PocsagFunctionDescription Get( uint key )
    {
        // Keys are one based, while the stored index is zero based. A key of 0 wraps around to
        // uint.MaxValue, fails the range check and ends in not found.
        --key;
        if( key <= s_maxKey )
        {
            // Only indexes 0 to s_maxKey are checked; each of them was filled by the constructor.
            return GetHash()[key];
        }

        throw new BosMonNotFoundException();
    }


    /// <summary>
    /// Set a new POCSAG FUNCTION description.
    /// </summary>
    /// <param name="key">POCSAG function hash.</param>
    /// <param name="d">POCSAG FUNCTION description.</param>
    public void Set( uint key, PocsagFunctionDescription d )
    {
        if( d == null )
        {
            throw new BosMonArgumentNullException();
        }
        // Keys outside the preset range skip the update and are added as new entries. A duplicate
        // index there makes Add throw.
        key--;
        if( key <= s_maxKey )
        {
            // update existing entry
            if( GetHash().ContainsKey( key ) )
            {
                // An existing entry is updated in place, so holders of the stored object and its
                // event handlers stay valid.
                GetHash()[key].ReplaceBy( d );
                return;
            }
        }

        // add new one
        GetHash().Add( key, d );
        d.OnModified += Description_OnModified;
    }


    /// <summary>
    /// Set an POCSAG function description.
    /// </summary>
    /// <param name="d">POCSAG function description.</param>
    public override void Set( PocsagFunctionDescription d )
    {
        Set( ParseKey( d.Address ), d );
    }


    /// <summary>
    /// Add a new POCSAG FUNCTION description to the base class.
    /// </summary>
    /// <param name="d">POCSAG FUNCTION description.</param>
    public override void Append( PocsagFunctionDescription d )
    {
        AddEntry( d );
    }


    /// <summary>
    /// Remove a POCSAG FUNCTION description.
    /// </summary>
    /// <param name="key">POCSAG function hash.</param>
    public override void Remove( uint key )
    {
        key --;
        if( key > s_maxKey )
        {
            throw new BosMonNotFoundException();
        }

        // Removing only clears the entry's texts; the fixed set of function letters stays
        // complete.
        GetHash()[key].Clear();
    }


    // membervariables
    private static int s_maxKey;
    private RadioContext m_context;
}
