using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Maps list positions to KnownColor values stored as bytes; the table lists every KnownColor.
/// </summary>
internal static class ColorNameTable
{
	public static byte[] ColorIndexTable = Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>().Select(c => (byte)c).ToArray();

	public static KnownColor GetKnownColorAt(int index)
	{
		if (index >= ColorNameTable.ColorIndexTable.Length)
		{
			throw new ArgumentOutOfRangeException();
		}
		return (KnownColor)ColorNameTable.ColorIndexTable[index];
	}

	public static int GetIndexOfColor(KnownColor color)
	{
		for (int i = 0; i < ColorNameTable.ColorIndexTable.Length; i++)
		{
			if ((byte)color == ColorNameTable.ColorIndexTable[i])
			{
				return i;
			}
		}
		// Colours absent from the table throw rather than returning a sentinel index.
		throw new ArgumentOutOfRangeException();
	}
}
