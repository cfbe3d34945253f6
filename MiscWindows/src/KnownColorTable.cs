/*
 * Maps between a small integer id and a KnownColor through indexTable. The id is a position in the
 * table, and the byte stored there is cast to the KnownColor value.
 */
using System;
using System.Drawing;

static class KnownColorTable
{
    public static KnownColor ToKnownColor(int id)
    {
        if (id >= indexTable.Length) throw new ArgumentOutOfRangeException();
        return (KnownColor)indexTable[id];
    }

    /// <summary>
    /// Returns the first position whose byte equals the color; a color not in the table throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static int GetColorIndex(KnownColor color)
    {
        for (int i = 0; i < indexTable.Length; i++)
        {
            if ((byte)color == indexTable[i])
            {
                return i;
            }
        }

        throw new ArgumentOutOfRangeException();
    }

    public static byte[] indexTable = new byte[]
    {
        170,
        26,
        159,
        145,
        156,
        136,
        158,
        90,
        103,
        140,
        164,
        149,
        5, // Control and ControlText: the settings' defaults, which the table lacked (the defaults failed)
        10,
    };
}
