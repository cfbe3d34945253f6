using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// A progress bar that fills from the bottom up; Value is a percentage (0 to 100).
	/// </summary>
	public class BosMonVerticalProgressBar : Control
	{
		private int m_value;

		public BosMonVerticalProgressBar()
		{
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
		}

		[DefaultValue(0)]
		public int Value
		{
			get => m_value;
			set { m_value = Math.Max(0, Math.Min(100, value)); this.Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle inner = new Rectangle(1, 1, this.ClientSize.Width - 2, this.ClientSize.Height - 2);
			e.Graphics.FillRectangle(SystemBrushes.Control, inner);
			int height = inner.Height * m_value / 100;
			e.Graphics.FillRectangle(SystemBrushes.Highlight, inner.X, inner.Bottom - height, inner.Width, height);
			ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
		}
	}
}
