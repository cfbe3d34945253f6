/*
 * Shows a horizontal etched line as a native child window. Its height stays at FixedHeight, or,
 * when that is -1, follows layout but never drops below 2; the setter and SetBoundsCore both apply
 * this.
 */
namespace BosMon.Gui
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using Ralvalio.Win32;

	[Description("A horizontal rule.")]
	sealed public class HorizRule : RuleControlBase
	{
		int fixedHeight = 2; // at least this...
		public HorizRule()
		{
		}

		[Description("Set to a fixed height >= 2, or -1 to allow rule to expand.")]
		[Category("Layout")]
		[DefaultValue(2)]
		public int FixedHeight
		{
			get{ return fixedHeight; }
			set
			{
				// Only 2 or more, or -1, pass; 0 or 1 throws before the field changes.
				if ( value < 2 && value != -1 )
					throw new InvalidOperationException(v.fc(-230133865)+2+v.fc(-230133825));
				fixedHeight = value;
				if ( fixedHeight != -1 )
					this.Height = fixedHeight;
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ClassName = v.fc(-230133849);
				cp.Style = User.WS_CHILD | User.WS_VISIBLE | User.SS_ETCHEDHORZ;
				return cp;
			}
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// With FixedHeight 4, a requested height of 30 becomes 4; with -1, a height of 1
			// becomes 2.
			if ( fixedHeight != -1 )
				height = fixedHeight;
			else if ( height < 2 && height < 2 )
				height = 2;
			base.SetBoundsCore(x, y, width, height, specified);
		}
	}
}
