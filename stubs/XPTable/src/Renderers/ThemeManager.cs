// XPTable stand-in (see README, "XPTable"): no copy holds the theme manager; written from the linked renderers, its
// callers. It draws through ControlPaint; visual styles count as off (Mono draws no themed controls).
using System.Drawing;
using System.Windows.Forms;

namespace XPTable.Renderers
{
	public static class ThemeManager
	{
		public static bool VisualStylesEnabled => Application.RenderWithVisualStyles;

		public static void DrawCheck(Graphics g, Rectangle bounds, bool isChecked, bool enabled)
		{
			ControlPaint.DrawCheckBox(g, bounds, (isChecked ? ButtonState.Checked : ButtonState.Normal) | (enabled ? 0 : ButtonState.Inactive) | ButtonState.Flat);
		}

		public static void DrawButton(Graphics g, Rectangle bounds, ButtonState state)
		{
			ControlPaint.DrawButton(g, bounds, state);
		}
	}
}
