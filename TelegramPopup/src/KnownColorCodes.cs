/*
 * Translates between KnownColor values and compact integer codes, where a code is a colour's
 * position in ColorCodes. CodeToKnownColor and TryGetKnownColor index into the table directly.
 * KnownColorToCode scans it from the start and returns the first matching position.
 */
using System;
using System.Drawing;
using System.Linq;
using BosMon.Plugins;
using BosMon.Prefs;


internal static class KnownColorCodes
{
    // The table is not in the source: the named web colours, AliceBlue to YellowGreen, in KnownColor order.
    public static byte[] ColorCodes = Enumerable.Range( (int) KnownColor.AliceBlue, KnownColor.YellowGreen - KnownColor.AliceBlue + 1 ).Select( c => (byte) c ).ToArray();


    public static KnownColor CodeToKnownColor( int col )
    {
        if ( col >= ColorCodes.Length ) {
            throw new ArgumentOutOfRangeException();
        }

        return (KnownColor) ColorCodes[col];
    }


    public static bool TryGetKnownColor( int col, out KnownColor kn )
    {
        // Out-of-range codes return false with Black as a placeholder; callers pick their own
        // default.
        if ( col < 0 || col >= ColorCodes.Length ) {
            kn = KnownColor.Black;
            return false;
        }

        kn = (KnownColor) ColorCodes[col];
        return true;
    }


    public static int KnownColorToCode( KnownColor col )
    {
        // For example, KnownColor.AliceBlue returns 0. A colour that is absent from the table,
        // such as a system colour, reaches the throw below.
        for ( int i = 0; i < ColorCodes.Length; ++ i ) {
            if ( ( byte ) col == ColorCodes[i] ) {
                return i;
            }
        }
        throw new ArgumentOutOfRangeException();
    }
}
