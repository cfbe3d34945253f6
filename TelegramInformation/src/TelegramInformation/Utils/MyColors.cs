/*
 * Maps small integer indices to a fixed palette of System.Drawing known colors and back. Each
 * KnownColor value is stored as a byte, and a color's index is its position in KnownColors.
 */
using System;
using System.Drawing;

namespace TelegramInformation.Utils
{
	internal static class MyColors
	{
		public static byte[] KnownColors = new byte[] {
			(byte)KnownColor.Red, (byte)KnownColor.Blue, (byte)KnownColor.Yellow,
			(byte)KnownColor.Orange, (byte)KnownColor.Purple, (byte)KnownColor.Brown,
			(byte)KnownColor.Yellow, (byte)KnownColor.Magenta, (byte)KnownColor.Aqua,
			(byte)KnownColor.Silver, (byte)KnownColor.Honeydew, (byte)KnownColor.Lavender,
			(byte)KnownColor.Teal, (byte)KnownColor.Blue, (byte)KnownColor.Aqua,
			(byte)KnownColor.Silver, (byte)KnownColor.Peru, (byte)KnownColor.Thistle,
			(byte)KnownColor.Violet, (byte)KnownColor.Tomato, (byte)KnownColor.WhiteSmoke,
			(byte)KnownColor.White, (byte)KnownColor.SteelBlue, (byte)KnownColor.Tan,
			(byte)KnownColor.Snow, (byte)KnownColor.Plum, (byte)KnownColor.CornflowerBlue
		};

		public static KnownColor GetKnownColor(int idx)
		{
			if (idx < KnownColors.Length) {
				return (KnownColor)KnownColors[idx];
			} else {
				throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Searches linearly and returns the first position. Colors listed twice (Yellow, Blue,
		/// Aqua, Silver) map to their earlier index, and a color not in the table throws.
		/// </summary>
		public static int GetIdx(KnownColor c)
		{
			for (int i = 0; i < KnownColors.Length; i++) {
				if ((byte)c == KnownColors[i]) {
					return i;
				}
			}
			throw new ArgumentOutOfRangeException();
		}
	}
}
