/*
 * Vertical counterpart of HorizRule: a native etched-vertical line whose width stays at
 * FixedWidth, or follows layout with a floor of 2 when FixedWidth is -1.
 */
namespace BosMon.Gui
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using Ralvalio.Win32;

	[Description("A vertical rule.")]
	public class VertRule : RuleControlBase
	{
		int fixedWidth = 2; // at least this...

		public VertRule()
		{
		}

		[Description("Set to a fixed width >= 2, or -1 to allow rule to expand.")]
		[Category("Layout")]
		[DefaultValue(2)]
		public int FixedWidth
		{
			get{ return fixedWidth; }
			set
			{
				// Values below 2 other than -1 throw and leave fixedWidth unchanged.
				if ( value < 2 && value != -1 )
					throw new InvalidOperationException(v.fc(-230133806)+2+v.fc(-230133825));
				fixedWidth = value;
				if ( fixedWidth != -1 )
					this.Width = fixedWidth;
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;

				// Same window class as HorizRule; only the style bit differs.
				cp.ClassName = v.fc(-230133849);
				cp.Style = User.WS_CHILD | User.WS_VISIBLE | User.SS_ETCHEDVERT;
				return cp;
			}
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// With FixedWidth 3, a requested width of 50 becomes 3; with -1, a width of 0 becomes
			// 2.
			if ( fixedWidth != -1 )
				width = fixedWidth;
			else if ( width < 2 && width < 2 )
				width = 2;
			base.SetBoundsCore(x, y, width, height, specified);
		}
	}
}
