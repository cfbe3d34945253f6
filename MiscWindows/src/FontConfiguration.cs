/*
 * Stores a font as three configuration strings for family, size and style. Each part is replaced
 * by a shared resource marker when it equals the corresponding part of the system default font.
 * ReadConfiguration reads the three strings and rebuilds the font against SystemFonts.DefaultFont.
 * SetFont writes the values at once through WriteIfNotNull, while WriteConfiguration writes the
 * same three keys through Storage.Write. StringVariables lists the same keys, each paired with the
 * marker.
 */
#pragma warning disable CS1591
using System.Drawing;
using BosMon.Prefs;

internal sealed class FontConfiguration : BosMonConfiguration
{
    #region Fields

    /// <summary>
    /// Null until SetFont or ReadConfiguration assigns it. WriteConfiguration reads its members, so
    /// one of those two must run first.
    /// </summary>
    private Font font;

    #endregion

    public FontConfiguration()
    {
    }

    public FontConfiguration(IBosMonConfigurationStorage storage) : base(storage)
    {
    }

    #region Methods

    public Font GetFont()
    {
        return this.font;
    }

    public void SetFont( Font value )
    {
        this.font = value;

        string familyKey = StringResources.GetString( 835311819 );
        // For a font in the default family but at a larger size, family is stored as the marker
        // and size as the formatted point size.
        string family = this.font.FontFamily == SystemFonts.DefaultFont.FontFamily
            ? StringResources.GetString( 835311814 ) : this.font.FontFamily.Name;
        base.WriteIfNotNull( familyKey, family );

        string sizeKey = StringResources.GetString( 835311824 );
        string size = this.font.Size == SystemFonts.DefaultFont.Size
            ? StringResources.GetString( 835311814 ) : BosMonConfigurationTools.FontSizeToString( this.font.SizeInPoints );
        base.WriteIfNotNull( sizeKey, size );

        string styleKey = StringResources.GetString( 835311907 );
        string style = this.font.Style == SystemFonts.DefaultFont.Style
            ? StringResources.GetString( 835311814 ) : this.font.Style.ToString();
        base.WriteIfNotNull( styleKey, style );
    }

    public override void ReadConfiguration()
    {
        // The base configuration is read before the font keys are read from Storage.
        base.ReadConfiguration();

        string family = Storage.ReadString( StringResources.GetString( 835311819 ) );
        string size = Storage.ReadString( StringResources.GetString( 835311824 ) );
        string style = Storage.ReadString( StringResources.GetString( 835311907 ) );

        this.font = BosMonConfigurationTools.GetFont( SystemFonts.DefaultFont, family, style, size );
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();

        Storage.Write( StringResources.GetString( 835311819 ), this.font.FontFamily == SystemFonts.DefaultFont.FontFamily
            ? StringResources.GetString( 835311814 ) : this.font.FontFamily.Name );
        Storage.Write( StringResources.GetString( 835311824 ), this.font.Size == SystemFonts.DefaultFont.Size
            ? StringResources.GetString( 835311814 ) : BosMonConfigurationTools.FontSizeToString( this.font.SizeInPoints ) );
        // The comparison is written negated here, but it picks the same value as the style line in
        // SetFont.
        Storage.Write( StringResources.GetString( 835311907 ), this.font.Style != SystemFonts.DefaultFont.Style
            ? this.font.Style.ToString() : StringResources.GetString( 835311814 ) );
    }

    #endregion

    #region Properties

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            return new TKeyVal<string>[]
            {
                new TKeyVal<string>( StringResources.GetString( 835311819 ), StringResources.GetString( 835311814 ) ),
                new TKeyVal<string>( StringResources.GetString( 835311907 ), StringResources.GetString( 835311814 ) ),
                new TKeyVal<string>( StringResources.GetString( 835311824 ), StringResources.GetString( 835311814 ) )
            };
        }
    }

    #endregion
}
#pragma warning restore CS1591
