/*
 * Maps between a fixed table of KnownColor values, stored as bytes, and their positions in that
 * table, so a color can be kept as a small index and restored later. KnownColorFromIndex and
 * IndexOfKnownColor are inverses over the table, and KnownColorFromColor finds a table entry by
 * ARGB value; all three throw ArgumentOutOfRangeException when no entry fits.
 */
using System.Drawing;

internal static class ColorCodes
{
    /// <summary>
    /// Table order defines the index of every color, so inserting or reordering entries changes
    /// what stored indexes mean; each entry is cast straight to KnownColor.
    /// </summary>
    public static byte[] knownColorBytes = new byte[] {
            24,
            36,
            37,
            38,
            39,
            40,
            41,
            42,
            43,
            44,
            45,
            46,
            47,
            48,
            49,
            50,
            51,
            52,
            55,
            56,
            57,
            58,
            59,
            60,
            61,
            62,
            64,
            65,
            66,
            68,
            69,
            70,
            74,
            75,
            76,
            80,
            81,
            82,
            83,
            84,
            85,
            87,
            88,
            89,
            91,
            99,
            102,
            103,
            104,
            105,
            106,
            108,
            109,
            110,
            111,
            114,
            129,
            130,
            131,
            132,
            133,
            134,
            135,
            136,
            141,
            142,
            149,
            150,
            151,
            152,
            153,
            154,
            155,
            156,
            157,
            158,
            159,
            160,
            161,
DescriptionConstants.ColorIndexWindow,
            175,
            183,
            184,
            201,
            202,
            203 };

    public static KnownColor KnownColorFromIndex(int index)
    {
        // Only the upper bound is checked: a negative index reaches the array access, which throws
        // IndexOutOfRangeException instead. Index 0 yields (KnownColor)24.
        if (index < knownColorBytes.Length)
        {
            return (KnownColor)knownColorBytes[index];
        }
        else
        {
            throw new System.ArgumentOutOfRangeException();
        }
    }

    public static KnownColor KnownColorFromColor(Color color)
    {
        foreach (var c in knownColorBytes)
        {
            KnownColor knownColor = (KnownColor)c;
            // Colors are compared by ARGB, so an unnamed Color with the same value as a table
            // entry also matches, and the first such entry in table order wins.
            if (Color.FromKnownColor(knownColor).ToArgb() == color.ToArgb())
            {
                return knownColor;
            }
        }
        throw new System.ArgumentOutOfRangeException();
    }

    public static int IndexOfKnownColor(KnownColor color)
    {
        for (int i = 0; i < knownColorBytes.Length; i++)
        {
            // Returns the first position holding the value; for (KnownColor)24 this is 0, the
            // reverse of KnownColorFromIndex(0).
            if ((byte)color == knownColorBytes[i])
            {
                return i;
            }
        }
        throw new System.ArgumentOutOfRangeException();
    }
}
