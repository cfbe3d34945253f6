/*
 * Maps between positions in a byte table and KnownColor values, in both directions.
 */
using System;
using System.Drawing;

internal static class KnownColorMap {
    public static byte[] colorIndexTable;

    public static KnownColor ToKnownColor(int index) {
        if (index < colorIndexTable.Length) {
            return (KnownColor)colorIndexTable[index];
        }
        throw new ArgumentOutOfRangeException();
    }

    /// <summary>
    /// Linear search that returns the first matching position and throws when the color is absent.
    /// </summary>
    public static int IndexOfKnownColor(KnownColor color) {
        for (int i = 0; i < colorIndexTable.Length; i++) {
            if ((byte)color == colorIndexTable[i]) {
                return i;
            }
        }
        throw new ArgumentOutOfRangeException();
    }
}
