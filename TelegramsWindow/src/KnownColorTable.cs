/*
 * Maps between positions in ColorIndex and KnownColor values; ColorIndex must be assigned before
 * either lookup is used.
 */
using System.Drawing;
using BosMon.Exceptions;

internal static class KnownColorTable
{
	public static byte[] ColorIndex;

	public static KnownColor GetKnownColor(int index)
	{
		if (index >= ColorIndex.Length)
		{
			throw new BosMonArgumentException();
		}
		return (KnownColor)ColorIndex[index];
	}

	public static int GetColorIndex(KnownColor color)
	{
		for (int i = 0; i < ColorIndex.Length; i++)
		{
			if ((byte)color != ColorIndex[i])
			{
				continue;
			}
			// Returns the first position holding that colour's byte.
			return i;
		}
		throw new BosMonArgumentException();
	}
}
