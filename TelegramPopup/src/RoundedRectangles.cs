using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using TelegramPopup.Gui;

/// <summary>
/// Tiny Class to allow the drawing of rounded corner rectangles.
/// </summary>
internal static class RoundedRectangles
{
	/// <summary>
	/// Creates a rounded corner rectangle <see cref="System.Drawing.Drawing2D.GraphicsPath"/>.
	/// </summary>
	/// <param name="graphics">The Graphics object used to create the rectangle.</param>
	/// <param name="bounds">Bounding <see cref="System.Drawing.Rectangle"/></param>
	/// <param name="slope">Corners slope.</param>
	/// <param name="corners">Corners</param>
	/// <returns>Rounded corner rectangle</returns>
	public static GraphicsPath CreateRoundedPath(Graphics graphics, RectangleF bounds, float slope, RectangleEdgeFilter corners)
	{
		// The caller owns the returned path and the draw and fill helpers here never dispose it.
		var path = new GraphicsPath();
		// A zero or negative slope, or no corner selected, gives a plain rectangle with no arcs.
		if (slope <= 0.0F || corners == RectangleEdgeFilter.None)
		{
			path.AddRectangle(bounds);
			path.CloseFigure();
			return path;
		}

		// A radius of half the shorter side or more would make opposite arcs overlap, so the shape
		// becomes a capsule; e.g. a 100 x 40 box with slope 20 or more.
		if (slope >= (Math.Min(bounds.Width, bounds.Height))/2.0)
		{
			return CreateCapsulePath(graphics, bounds); // capsule
		}

		// slope > 0 && slope < min(r.w, r.h) / 2
		var diameter = slope*2.0F;
		// Each corner arc lives in a square of side twice the slope, moved from corner to corner
		// below; e.g. slope 6 gives 12 x 12 squares.
		var arcSize = new SizeF(diameter, diameter);
		var arc = new RectangleF(bounds.Location, arcSize);

		// Corners are added clockwise from top left so that GDI+ joins each segment to the last
		// one and the outline stays a single figure.
		if ((corners & RectangleEdgeFilter.TopLeft) == RectangleEdgeFilter.TopLeft)
		{
			path.AddArc(arc, 180, 90);
		}
		else
		{
			// A square corner is drawn as two lines along the edges of the arc square, up the left
			// side and then along the top.
			path.AddLine(arc.X, arc.Y + arc.Height, arc.X, arc.Y);
			path.AddLine(arc.X, arc.Y, arc.X + arc.Width, arc.Y);
		}

		// top right
		arc.X = bounds.Right - diameter;
		if ((corners & RectangleEdgeFilter.TopRight) == RectangleEdgeFilter.TopRight)
		{
			path.AddArc(arc, 270, 90);
		}
		else
		{
			// Both lines end on the corner point, so the connecting segments GDI+ adds give the
			// square corner.
			path.AddLine(arc.X, arc.Y, arc.X + arc.Width, arc.Y);
			path.AddLine(arc.X + arc.Width, arc.Y + arc.Height, arc.X + arc.Width, arc.Y);
		}

		// bottom right
		arc.Y = bounds.Bottom - diameter;
		if ((corners & RectangleEdgeFilter.BottomRight) == RectangleEdgeFilter.BottomRight)
		{
			path.AddArc(arc, 0, 90);
		}
		else
		{
			path.AddLine(arc.X + arc.Width, arc.Y, arc.X + arc.Width, arc.Y + arc.Height);
			path.AddLine(arc.X, arc.Y + arc.Height, arc.X + arc.Width, arc.Y + arc.Height);
		}

		// bottom left
		arc.X = bounds.Left;
		if ((corners & RectangleEdgeFilter.BottomLeft) == RectangleEdgeFilter.BottomLeft)
		{
			path.AddArc(arc, 90, 90);
		}
		else
		{
			path.AddLine(arc.X + arc.Width, arc.Y + arc.Height, arc.X, arc.Y + arc.Height);
			path.AddLine(arc.X, arc.Y + arc.Height, arc.X, arc.Y);
		}

		// Closing the figure adds the last left edge back to the top left start.
		path.CloseFigure();
		return path;
	}

	/// <summary>
	/// Draws two half circles joined by straight sides along the longer axis, or a circle when the
	/// box is square; the corner filter is ignored.
	/// </summary>
	private static GraphicsPath CreateCapsulePath(Graphics graphics, RectangleF bounds)
	{
		var path = new GraphicsPath();

		// If an arc cannot be added, the path falls back to an ellipse in the same bounds, and the
		// figure is always closed.
		try
		{
			if (bounds.Width > bounds.Height)
			{
				// Horizontal capsule
				var diameter = bounds.Height;
				var sizeF = new SizeF(diameter, diameter);
				var arc = new RectangleF(bounds.Location, sizeF);

				// left arc
				path.AddArc(arc, 90, 180);

				// right arc
				arc.X = bounds.Right - diameter;
				// The right half runs from the top back down, and closing the figure adds the
				// bottom edge.
				path.AddArc(arc, 270, 180);
			}
			else if (bounds.Width < bounds.Height)
			{
				// Vertical capsule
				var diameter = bounds.Width;
				var sizeF = new SizeF(diameter, diameter);
				var arc = new RectangleF(bounds.Location, sizeF);

				// top arc
				path.AddArc(arc, 180, 180);

				// bottom arc
				arc.Y = bounds.Bottom - diameter;
				path.AddArc(arc, 0, 180);
			}
			else
			{
				// circle
				path.AddEllipse(bounds);
			}
		}
		catch
		{
			path.AddEllipse(bounds);
		}
		finally
		{
			path.CloseFigure();
		}
		return path;
	}

	/// <summary>
	/// Draws a rounded-corner rectangle specify the slope and which corners to round.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="pen">The Pen that specifies the color, stroke, thickness of the rectangle's outline.</param>
	/// <param name="x">Left.</param>
	/// <param name="y">Top.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="slope">The slope of the corners.</param>
	/// <param name="corners">The corners that need to be rounded.</param>
	public static void DrawRoundedRectangle(Graphics graphics, Pen pen, float x, float y, float width, float height, float slope, RectangleEdgeFilter corners)
	{
		var rect = new RectangleF(x, y, width, height);
		var path = CreateRoundedPath(graphics, rect, slope, corners);

		// Graphics state
		var oldMode = graphics.SmoothingMode;
		// Anti-aliasing is switched on only for this draw and the caller's smoothing mode is put
		// back afterwards.
		graphics.SmoothingMode = SmoothingMode.AntiAlias;
		graphics.DrawPath(pen, path);
		graphics.SmoothingMode = oldMode;
	}

	/// <summary>
	/// Draws a rounded-corner rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="pen">The Pen that specifies the color, stroke, thickness of the rectangle's outline.</param>
	/// <param name="x">Left.</param>
	/// <param name="y">Top.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="slope">The slope of the corners.</param>
	public static void DrawRoundedRectangle(Graphics graphics, Pen pen, float x, float y, float width, float height, float slope)
	{
		DrawRoundedRectangle(graphics, pen, x, y, width, height, slope, RectangleEdgeFilter.All);
	}


	/// <summary>
	/// Draws a rounded-corner rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="pen">The Pen that specifies the color, stroke, thickness of the rectangle's outline.</param>
	/// <param name="x">Left.</param>
	/// <param name="y">Top.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="slope">The slope of the corners.</param>
	public static void DrawRoundedRectangle(Graphics graphics, Pen pen, int x, int y, int width, int height, int slope)
	{
		DrawRoundedRectangle(graphics, pen,
			Convert.ToSingle(x),
			Convert.ToSingle(y),
			Convert.ToSingle(width),
			Convert.ToSingle(height),
			Convert.ToSingle(slope));
	}


	/// <summary>
	/// Draws a rounded-corner rectangle specify the slope and which corners to round.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="pen">The Pen that specifies the color, stroke, thickness of the rectangle's outline.</param>
	/// <param name="rect">The rectangle to draw.</param>
	/// <param name="slope">The slope of the corners.</param>
	/// <param name="corners">The corners that need to be rounded.</param>
	public static void DrawRoundedRectangle(Graphics graphics, Pen pen, Rectangle rect, int slope, RectangleEdgeFilter corners)
	{
		// The int slope becomes a float through the float overload, so the rounding rules stay the
		// same for every overload.
		DrawRoundedRectangle(graphics, pen, rect.X, rect.Y, rect.Width, rect.Height, slope, corners);
	}

	/// <summary>
	/// Draws a rounded-corner rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="pen">The Pen that specifies the color, stroke, thickness of the rectangle's outline.</param>
	/// <param name="rect">The rectangle to draw.</param>
	/// <param name="slope">The slope of the corners.</param>
	public static void DrawRoundedRectangle(Graphics graphics, Pen pen, Rectangle rect, int slope)
	{
		DrawRoundedRectangle(graphics, pen, rect.X, rect.Y, rect.Width, rect.Height, slope);
	}


	/// <summary>
	/// Draws a rounded-corner rectangle specify the slope and which corners to round.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="pen">The Pen that specifies the color, stroke, thickness of the rectangle's outline.</param>
	/// <param name="rect">The rectangle to draw.</param>
	/// <param name="slope">The slope of the corners.</param>
	/// <param name="corners">The corners that need to be rounded.</param>
	public static void DrawRoundedRectangle(Graphics graphics, Pen pen, RectangleF rect, int slope, RectangleEdgeFilter corners)
	{
		DrawRoundedRectangle(graphics, pen, rect.X, rect.Y, rect.Width, rect.Height, slope, corners);
	}

	/// <summary>
	/// Draws a rounded-corner rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="pen">The Pen that specifies the color, stroke, thickness of the rectangle's outline.</param>
	/// <param name="rect">The rectangle to draw.</param>
	/// <param name="slope">The slope of the corners.</param>
	public static void DrawRoundedRectangle(Graphics graphics, Pen pen, RectangleF rect, int slope)
	{
		DrawRoundedRectangle(graphics, pen, rect.X, rect.Y, rect.Width, rect.Height, slope);
	}

	/// <summary>
	/// Fills a rounded rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="brush">The <see cref="System.Drawing.Brush"/> that specifies the color to shade the interior of the rectangle.</param>
	/// <param name="x">Left.</param>
	/// <param name="y">Top.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="slope">Corners slope.</param>
	/// <param name="corners">Rectangle corners</param>
	public static void FillRoundedRectangle(Graphics graphics, Brush brush, float x, float y, float width, float height, float slope, RectangleEdgeFilter corners)
	{
		var rect = new RectangleF(x, y, width, height);
		var path = CreateRoundedPath(graphics, rect, slope, corners);

		var oldMode = graphics.SmoothingMode;
		// Same as drawing: the caller's smoothing mode is put back after the fill.
		graphics.SmoothingMode = SmoothingMode.AntiAlias;
		graphics.FillPath(brush, path);
		graphics.SmoothingMode = oldMode;
	}

	/// <summary>
	/// Fills a rounded rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="brush">The <see cref="System.Drawing.Brush"/> that specifies the color to shade the interior of the rectangle.</param>
	/// <param name="x">Left.</param>
	/// <param name="y">Top.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="slope">Corners slope.</param>
	public static void FillRoundedRectangle(Graphics graphics, Brush brush, float x, float y, float width, float height, float slope)
	{
		FillRoundedRectangle(graphics, brush, x, y, width, height, slope, RectangleEdgeFilter.All);
	}

	/// <summary>
	/// Fills a rounded rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="brush">The <see cref="System.Drawing.Brush"/> that specifies the color to shade the interior of the rectangle.</param>
	/// <param name="x">Left.</param>
	/// <param name="y">Top.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="slope">Corners slope.</param>
	public static void FillRoundedRectangle(Graphics graphics, Brush brush, int x, int y, int width, int height, int slope)
	{
		FillRoundedRectangle(graphics, brush,
			Convert.ToSingle(x),
			Convert.ToSingle(y),
			Convert.ToSingle(width),
			Convert.ToSingle(height),
			Convert.ToSingle(slope));
	}

	/// <summary>
	/// Fills a rounded rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="brush">The <see cref="System.Drawing.Brush"/> that specifies the color to shade the interior of the rectangle.</param>
	/// <param name="rect">The rectangle to draw.</param>
	/// <param name="slope">Corners slope.</param>
	/// <param name="corners">Rectangle corners</param>
	public static void FillRoundedRectangle(Graphics graphics, Brush brush, Rectangle rect, int slope, RectangleEdgeFilter corners)
	{
		FillRoundedRectangle(graphics, brush, rect.X, rect.Y, rect.Width, rect.Height, slope, corners);

	}

	/// <summary>
	/// Fills a rounded rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="brush">The <see cref="System.Drawing.Brush"/> that specifies the color to shade the interior of the rectangle.</param>
	/// <param name="rect">The rectangle to draw.</param>
	/// <param name="slope">Corners slope.</param>
	public static void FillRoundedRectangle(Graphics graphics, Brush brush, Rectangle rect, int slope)
	{
		FillRoundedRectangle(graphics, brush, rect.X, rect.Y, rect.Width, rect.Height, slope);
	}


	/// <summary>
	/// Fills a rounded rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="brush">The <see cref="System.Drawing.Brush"/> that specifies the color to shade the interior of the rectangle.</param>
	/// <param name="rect">The rectangle to draw.</param>
	/// <param name="slope">Corners slope.</param>
	/// <param name="corners">Rectangle corners</param>
	public static void FillRoundedRectangle(Graphics graphics, Brush brush, RectangleF rect, int slope, RectangleEdgeFilter corners)
	{
		FillRoundedRectangle(graphics, brush, rect.X, rect.Y, rect.Width, rect.Height, slope, corners);
	}

	/// <summary>
	/// Fills a rounded rectangle.
	/// </summary>
	/// <param name="graphics">The Graphics object to draw to.</param>
	/// <param name="brush">The <see cref="System.Drawing.Brush"/> that specifies the color to shade the interior of the rectangle.</param>
	/// <param name="rect">The rectangle to draw.</param>
	/// <param name="slope">Corners slope.</param>
	public static void FillRoundedRectangle(Graphics graphics, Brush brush, RectangleF rect, int slope)
	{
		FillRoundedRectangle(graphics, brush, rect.X, rect.Y, rect.Width, rect.Height, slope);
	}


	/// <summary>Gets the metrics for a specified font of a specified device context.</summary>
	/// <returns>Font metrics.</returns>
	/// <param name="font">The font for the information.</param>
	/// <param name="graphics">Graphics object of the device context.</param>
	public static FontMetrics GetFontMetrics(Graphics graphics, Font font)
	{
		return NativeFontMetrics.Create(graphics, font);
	}

	/// <summary>
	/// Font metrics read from the GDI text metrics.
	/// </summary>
	private sealed class NativeFontMetrics : FontMetrics
	{
		/// <summary>
		/// Read once when the object is built; later changes to the font or the device context do
		/// not show here.
		/// </summary>
		private TextMetrics _metrics;

		[DllImport("Gdi32.dll", EntryPoint = "SelectObject", CharSet = CharSet.Unicode)]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("Gdi32.dll", EntryPoint = "GetTextMetrics", CharSet = CharSet.Unicode)]
		public static extern bool GetTextMetrics(IntPtr hdc, out TextMetrics lptm);

		[DllImport("Gdi32.dll", EntryPoint = "DeleteObject", CharSet = CharSet.Unicode)]
		public static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// Private so instances come only from Create.
		/// </summary>
		private NativeFontMetrics(Graphics graphics, Font font)
		{
			_metrics = ReadTextMetrics(graphics, font);
		}

		private TextMetrics ReadTextMetrics(Graphics graphics, Font font)
		{
			var hdc = IntPtr.Zero;
			var hFont = IntPtr.Zero;
			TextMetrics metrics;

			try
			{
				// The HDC locks the Graphics object until ReleaseHdc; no other Graphics calls may
				// run in between.
				hdc = graphics.GetHdc();
				// ToHfont makes a new GDI font handle owned by this method, so it has to be freed
				// with DeleteObject.
				hFont = font.ToHfont();

				// Select font, read metrics and restore previous font
				var oldFont = SelectObject(hdc, hFont);
				// The return value is not checked; if the call fails, the metrics fields are not
				// filled.
				GetTextMetrics(hdc, out metrics);
				SelectObject(hdc, oldFont);
			}
			finally
			{
				// Cleanup runs even if reading fails, so neither the font handle nor the HDC
				// leaks.
				if (hFont != IntPtr.Zero)
				{
					DeleteObject(hFont);
				}

				if (hdc != IntPtr.Zero)
				{
					graphics.ReleaseHdc(hdc);
				}
			}

			return metrics;
		}

		public override int Height => _metrics.Height2;

		public override int Ascent => _metrics.Ascent2;

		public override int Descent => _metrics.Descent2;

		public override int InternalLeading => _metrics.InternalLeading2;

		public override int ExternalLeading => _metrics.ExternalLeading2;

		public override int AverageCharacterWidth => _metrics.AverageCharacterWidth2;

		public override int MaximumCharacterWidth => _metrics.MaximumCharacterWidth2;

		public override int Weight => _metrics.Weight2;

		public override int Overhang => _metrics.Overhang2;

		public override int DigitizedAspectX => _metrics.DigitizedAspectX2;

		public override int DigitizedAspectY => _metrics.DigitizedAspectY2;

		/// <summary>
		/// Creates the font metrics.
		/// </summary>
		/// <param name="graphics">The Graphics object of the device context.</param>
		/// <param name="font">The font for the information.</param>
		/// <returns>Font metrics.</returns>
		public static FontMetrics Create(Graphics graphics, Font font)
		{
			return new NativeFontMetrics(graphics, font);
		}

		/// <summary>
		/// Native text metrics structure.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public struct TextMetrics
		{
			public int Height2;
			public int Ascent2;
			public int Descent2;
			public int InternalLeading2;
			public int ExternalLeading2;
			public int AverageCharacterWidth2;
			public int MaximumCharacterWidth2;
			public int Weight2;
			public int Overhang2;
			public int DigitizedAspectX2;
			public int DigitizedAspectY2;
			public char FirstChar;
			public char LastChar;
			public char DefaultChar;
			public char BreakChar;
			public byte Italic;
			public byte Underlined;
			public byte StruckOut;
			public byte PitchAndFamily;
			public byte CharSet;
		}
	}
}
