using System;
using System.Drawing;

/// <summary>
/// Colour helper of the alarm-monitor window (missing in the source).
/// </summary>
internal static class ColorTools
{
	/// <summary>
	/// The colour with each channel scaled by the factor (below 1 darker, above 1 lighter), kept within 0..255.
	/// </summary>
	public static Color ChangeBrightness(Color color, double factor)
	{
		Func<int, int> scale = c => (int)Math.Max(0, Math.Min(255, c * factor));
		return Color.FromArgb(color.A, scale(color.R), scale(color.G), scale(color.B));
	}
}
