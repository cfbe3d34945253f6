/*
 * Base for the line controls that keeps inherited Control properties with no use on a plain etched
 * line out of the designer's property grid. Each is redeclared with new and Browsable(false) and
 * passes straight through to the Control value.
 */
namespace BosMon.Gui
{
	using System.Windows.Forms;
	using System.Drawing;
	using System.ComponentModel;

	[Description("Base class for rule controls (like HorizRule and VertRule).")]
	abstract public class RuleControlBase : Control
	{
		#region Browsable(false)
		/// <summary>
		/// Hiding affects only design-time browsing; code can still read and set each of these.
		/// </summary>
		[Browsable(false)]
		public new string Text
		{
			get{ return base.Text; }
			set{ base.Text = value; }
		}

		[Browsable(false)]
		public new bool TabStop
		{
			get{ return base.TabStop; }
			set{ base.TabStop = value; }
		}

		[Browsable(false)]
		public new Color BackColor // ironically
		{
			get{ return base.BackColor; }
			set{ base.BackColor = value; }
		}

		[Browsable(false)]
		public new Image BackgroundImage
		{
			get{ return base.BackgroundImage; }
			set{ base.BackgroundImage = value; }
		}

		[Browsable(false)]
		public new System.Windows.Forms.RightToLeft RightToLeft
		{
			get{ return base.RightToLeft; }
			set{ base.RightToLeft = value; }
		}

		[Browsable(false)]
		public new bool Enabled
		{
			get{ return base.Enabled; }
			set{ base.Enabled = value; }
		}

		[Browsable(false)]
		public new ImeMode ImeMode
		{
			get{ return base.ImeMode; }
			set{ base.ImeMode = value; }
		}
		#endregion
	}
}
