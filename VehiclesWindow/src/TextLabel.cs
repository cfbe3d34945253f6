/*
 * A Label that paints its own image and text: OnPaint shrinks the client rectangle by the padding,
 * draws any image, then draws the text with TextRenderer. The flags come from the alignment, the
 * right-to-left setting, AutoEllipsis and UseMnemonic. The alignment is turned into flags
 * separately for each axis, and the two results are combined. The Text setter also keeps the text
 * split into non-empty lines.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

internal sealed class TextLabel : System.Windows.Forms.Label
{
	private string[] label_lines;
	private System.ComponentModel.IContainer components;

	public TextLabel()
	{
		InitializeComponent();
		this.UseCompatibleTextRendering = true;
	}

	/// <summary>
	/// Shrinks r by the padding on each side, so a 100x40 rectangle at 0,0 with padding 5 all round
	/// becomes 90x30 at 5,5.
	/// </summary>
	private static System.Drawing.Rectangle ApplyPadding(System.Drawing.Rectangle r, System.Windows.Forms.Padding p)
	{
		r.X += p.Left;
		r.Y += p.Top;
		r.Width -= p.Horizontal;
		r.Height -= p.Vertical;
		return r;
	}

	/// <summary>
	/// Right alignments are checked before centered ones, and left alignments match neither mask,
	/// so they give Default, which draws at the left.
	/// </summary>
	internal static System.Windows.Forms.TextFormatFlags GetHorizontalFlags(System.Drawing.ContentAlignment textAlign)
	{
		ContentAlignment MiddleHorizontal = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;
		ContentAlignment Right = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;

		if ((textAlign & Right) != 0)
		{
			return TextFormatFlags.Right;
		}
		else if ((textAlign & MiddleHorizontal) != 0)
		{
			return TextFormatFlags.HorizontalCenter;
		}
		else
		{
			return TextFormatFlags.Default;
		}
	}

	/// <summary>
	/// Same scheme for the vertical axis: Bottom, else VerticalCenter, else Default, which draws at
	/// the top.
	/// </summary>
	private static System.Windows.Forms.TextFormatFlags TranslateAlignmentToTextFormatFlagsV(System.Drawing.ContentAlignment textAlign)
	{
		ContentAlignment Bottom = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;
		ContentAlignment MiddleVertical = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;

		if ((textAlign & Bottom) != 0)
		{
			return TextFormatFlags.Bottom;
		}
		else if ((textAlign & MiddleVertical) != 0)
		{
			return TextFormatFlags.VerticalCenter;
		}
		else
		{
			return TextFormatFlags.Default;
		}
	}

	private static System.Windows.Forms.TextFormatFlags TranslateAlignmentToTextFormatFlags(System.Drawing.ContentAlignment textAlign)
	{
		return TranslateAlignmentToTextFormatFlagsV(textAlign) | GetHorizontalFlags(textAlign);
	}

	/// <summary>
	/// c must be a TextLabel, since it is cast to one to mirror the alignment for right-to-left
	/// layouts before the flags are built.
	/// </summary>
	private static System.Windows.Forms.TextFormatFlags GetEllipsisFlags(System.Windows.Forms.Control c, System.Drawing.ContentAlignment a, bool EndEllipsis, bool EnablePrefix)
	{
		a = ((TextLabel)c).RtlTranslateAlignment(a);
		TextFormatFlags tff;
		tff = TranslateAlignmentToTextFormatFlags(a) | (TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);

		if (EndEllipsis)
		{
			tff |= TextFormatFlags.EndEllipsis;
		}

		// Reading order
		if (c.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
		{
			tff |= TextFormatFlags.RightToLeft;
		}

		// NoPrefix makes an ampersand draw as itself instead of underlining the next character as
		// a mnemonic.
		if ((!EnablePrefix))
		{
			return tff | TextFormatFlags.NoPrefix;
		}
		else
		{
			return tff;
		}
	}

	/// <summary>
	/// With compatible rendering, which the constructor turns on, fixed pixels are added: a
	/// bordered label with zero padding gives 2 wide and 6 high.
	/// </summary>
	private System.Drawing.Size GetBordersAndPadding()
	{
		Padding p = this.Padding;
		Size bordersAndPadding = p.Size;
		if (this.UseCompatibleTextRendering)
		{
			if (this.BorderStyle != System.Windows.Forms.BorderStyle.None)
			{
				bordersAndPadding.Height += 6;
				bordersAndPadding.Width += 2;
			}
			else
			{
				bordersAndPadding.Height += 3;
			}
		}
		else
		{
			bordersAndPadding += this.SizeFromClientSize(Size.Empty);
			if (this.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D)
			{
				bordersAndPadding += new System.Drawing.Size(2, 2);
			}
		}
		return bordersAndPadding;
	}

	private System.Windows.Forms.TextFormatFlags GetEllipsisFlags()
	{
		return GetEllipsisFlags(this.Size - GetBordersAndPadding());
	}

	/// <summary>
	/// Starts from the shared flags, then drops TextBoxControl and WordBreak so text no longer
	/// wraps at the width. It adds WordEllipsis, which cuts text at a word end and adds an
	/// ellipsis.
	/// </summary>
	internal System.Windows.Forms.TextFormatFlags GetEllipsisFlags(System.Drawing.Size s)
	{
		TextFormatFlags flags;
		flags = GetEllipsisFlags(this, this.TextAlign, this.AutoEllipsis, this.UseMnemonic);
		flags &= ~(TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
		flags |= TextFormatFlags.WordEllipsis;
		return flags;
	}

	protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
	{
		System.Drawing.Color c

			= base.Enabled ? this.ForeColor : base.ForeColor;
		System.Drawing.Rectangle r = ApplyPadding(this.ClientRectangle, this.Padding);

		// Advances any animated image to its current frame before it is drawn.
		System.Drawing.ImageAnimator.UpdateFrames();
		System.Drawing.Image i = Image;
		if (i != null)
		{
			DrawImage(e.Graphics, i, r, this.RtlTranslateAlignment(base.ImageAlign));
		}

		if (base.AutoEllipsis)
		{
			System.Drawing.Rectangle rcls = this.ClientRectangle;
			this.GetPreferredSize(new System.Drawing.Size(rcls.Width, rcls.Height));
		}

		System.Windows.Forms.TextFormatFlags flags = GetEllipsisFlags();
		System.Windows.Forms.TextRenderer.DrawText(e.Graphics, Text, Font, r, c, flags);
	}

	public override string Text
	{
		get { return base.Text; }
		set
		{
			// Splits on CR and LF with empty entries removed, so "a\r\nb" gives two lines, not
			// three; null gives an empty array.
			label_lines = (value ?? string.Empty).Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			base.Text = value;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
	}
}
