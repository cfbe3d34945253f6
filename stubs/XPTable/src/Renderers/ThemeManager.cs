// XPTable stand-in (see README, "XPTable"): no copy holds the theme manager; written from the linked renderers, its
// callers. It draws through ControlPaint; visual styles count as off (Mono draws no themed controls).
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace XPTable.Renderers
{
	public static class ThemeManager
	{
		public static bool VisualStylesEnabled => Application.RenderWithVisualStyles;

		public static void DrawCheck(Graphics g, Rectangle bounds, bool isChecked, bool enabled, bool pressed)
		{
			ControlPaint.DrawCheckBox(g, bounds, (isChecked ? ButtonState.Checked : ButtonState.Normal) | (enabled ? 0 : ButtonState.Inactive)
				| (pressed ? ButtonState.Pushed : ButtonState.Flat));
		}

		public static void DrawProgressTrack(Graphics g, Rectangle bounds)
		{
			if (System.Windows.Forms.ProgressBarRenderer.IsSupported)
				System.Windows.Forms.ProgressBarRenderer.DrawHorizontalBar(g, bounds);
			else
				ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.SunkenOuter);
		}

		public static void DrawProgressChunks(Graphics g, Rectangle bounds)
		{
			if (System.Windows.Forms.ProgressBarRenderer.IsSupported)
				System.Windows.Forms.ProgressBarRenderer.DrawHorizontalChunks(g, bounds);
			else
				g.FillRectangle(SystemBrushes.Highlight, bounds);
		}

		public static void DrawButton(Graphics g, Rectangle bounds, PushButtonState state, bool focused)
		{
			ButtonRenderer.DrawButton(g, bounds, focused, state);
		}
	}
}
