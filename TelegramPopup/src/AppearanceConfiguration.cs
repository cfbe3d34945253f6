/*
 * Holds the popup's message font and its foreground and background colours, backed by a
 * configuration storage. ReadConfiguration loads all three from storage, and the setters update
 * the cached value and write it straight through. Colours are stored as positions in
 * KnownColorCodes' table, not as KnownColor values. The defaults declared in StringVariables and
 * IntVariables match the fallbacks ReadConfiguration uses.
 */
using System.Drawing;
using System.Windows.Forms;
using BosMon.Gui;
using BosMon.Prefs;


internal sealed class AppearanceConfiguration : BosMonConfiguration
{
    private Color m_fgcolor;
    private Color m_bgcolor;
    /// <summary>
    /// Starts as the default control font, so GetMessageFont returns a font even before
    /// ReadConfiguration runs. The two colours stay Color.Empty until ReadConfiguration or a setter
    /// assigns them.
    /// </summary>
    private Font m_font = Control.DefaultFont;


    public AppearanceConfiguration( IBosMonConfigurationStorage storage )
        : base( storage )
    {
    }


    public Font GetMessageFont()
    {
        return m_font;
    }


    /// <summary>
    /// Family, size and style are written under separate keys. A part equal to the default control
    /// font's part is stored as one shared marker string, which StringVariables also registers as
    /// the default for all three keys. Any other part is stored as its own value. Size is compared
    /// through Size but written from SizeInPoints.
    /// </summary>
    public void SetMessageFont( Font font )
    {
        m_font = font;

        if ( font.FontFamily == Control.DefaultFont.FontFamily )
        {
            Storage.Write( StringTable.GetString( -275997696 ), StringTable.GetString( -275997648 ) );
        }
        else
        {
            Storage.Write( StringTable.GetString( -275997696 ), font.FontFamily.Name );
        }

        if ( font.Size == Control.DefaultFont.Size )
        {
            Storage.Write( StringTable.GetString( -275997662 ), StringTable.GetString( -275997648 ) );
        }
        else
        {
            Storage.Write( StringTable.GetString( -275997662 ), BosMonConfigurationTools.FontSizeToString( font.SizeInPoints ) );
        }

        if ( font.Style == Control.DefaultFont.Style )
        {
            Storage.Write( StringTable.GetString( -275997618 ), StringTable.GetString( -275997648 ) );
        }
        else
        {
            Storage.Write( StringTable.GetString( -275997618 ), font.Style.ToString() );
        }
    }


    public Color GetForeColor()
    {
        return m_fgcolor;
    }


    public void SetForeColor( Color col )
    {
        m_fgcolor = col;

        // Stores the colour's table position. A colour that is not in the table, such as a system
        // colour, makes KnownColorToCode throw before anything is written.
        WriteIfNotNull( StringTable.GetString( -275997282 ), KnownColorCodes.KnownColorToCode( col.ToKnownColor() ) );
    }


    public Color GetBackColor()
    {
        return m_bgcolor;
    }


    public void SetBackColor( Color col )
    {
        m_bgcolor = col;

        WriteIfNotNull( StringTable.GetString( -275997573 ), KnownColorCodes.KnownColorToCode( col.ToKnownColor() ) );
    }


    public override void ReadConfiguration()
    {
        base.ReadConfiguration();

        // The three keys SetMessageFont writes are read back and handed to GetFont together with
        // the default control font, in family, style, size order.
        m_font = BosMonConfigurationTools.GetFont( Control.DefaultFont,
                                                   Storage.ReadString( StringTable.GetString( -275997696 ) ),
                                                   Storage.ReadString( StringTable.GetString( -275997618 ) ),
                                                   Storage.ReadString( StringTable.GetString( -275997662 ) ) );

        KnownColor col;

        // A stored code outside the table, including a negative one, gives LightGray. For example,
        // code 0 yields AliceBlue, the table's first entry.
        if ( !KnownColorCodes.TryGetKnownColor( Storage.ReadInteger( StringTable.GetString( -275997573 ) ), out col ) )
        {
            m_bgcolor = Color.FromKnownColor( KnownColor.LightGray );
        }
        else
        {
            m_bgcolor = Color.FromKnownColor( col );
        }

        // The foreground uses the same lookup and falls back to Black.
        if ( !KnownColorCodes.TryGetKnownColor( Storage.ReadInteger( StringTable.GetString( -275997282 ) ), out col ) )
        {
            m_fgcolor = Color.FromKnownColor( KnownColor.Black );
        }
        else
        {
            m_fgcolor = Color.FromKnownColor( col );
        }
    }


    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            TKeyVal<string>[] local_config = new TKeyVal<string>[]
            {
                new TKeyVal<string>( StringTable.GetString( -275997696 ), StringTable.GetString( -275997648 ) ),
                new TKeyVal<string>( StringTable.GetString( -275997618 ), StringTable.GetString( -275997648 ) ),
                new TKeyVal<string>( StringTable.GetString( -275997662 ), StringTable.GetString( -275997648 ) ),
            };

            // Each font part defaults to the marker string that SetMessageFont writes for a part
            // matching the default font. Merge combines these entries with the base class's
            // variables.
            return Merge( base.StringVariables, local_config );
        }
    }


    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            // These defaults are table positions, so they equal the codes of the colours
            // ReadConfiguration falls back to when a lookup fails.
            TKeyVal<int>[] local_config = new TKeyVal<int>[]
            {
                new TKeyVal<int>( StringTable.GetString( -275997573 ), KnownColorCodes.KnownColorToCode( KnownColor.LightGray ) ),
                new TKeyVal<int>( StringTable.GetString( -275997282 ), KnownColorCodes.KnownColorToCode( KnownColor.Black ) ),
            };

            return Merge( base.IntVariables, local_config );
        }
    }
}
