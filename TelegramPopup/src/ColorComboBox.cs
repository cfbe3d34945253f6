/*
 * Owner-drawn combo box listing colors, each item a ColorItem holding a byte that is cast to
 * KnownColor. AddColors or AddColor fill the list, the DrawItem handler paints a swatch and a name
 * for each row, and GetSelectedColor and SelectColor map between KnownColor and the stored byte.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Combo box listing known colors.
/// </summary>
sealed class ColorComboBox : ComboBox
{
	/// <summary>
	/// Combo box listing known colors
	/// </summary>
	public ColorComboBox()
	{
		DrawItem += delegate(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			e.DrawFocusRectangle();

			// Drew items
			if (e.Index >= 0)
			{
				var color = Color.FromKnownColor((KnownColor)((ColorItem)Items[e.Index]).ColorIndex);
				using (var brush = new SolidBrush(color))
				using (var fontBrush = new SolidBrush(e.ForeColor))
				{
					// The text starts 40 pixels in so it clears the 30-pixel swatch drawn from
					// X+1.
					e.Graphics.DrawString(color.Name, e.Font, fontBrush, e.Bounds.X + 40, e.Bounds.Y);
					e.Graphics.FillRectangle(brush, e.Bounds.X + 1, e.Bounds.Y + 1, 30, e.Bounds.Height - 3);
					e.Graphics.DrawRectangle(Pens.Black, e.Bounds.X + 1, e.Bounds.Y + 1, 30, e.Bounds.Height - 3);
				}
			}
		};

		DrawMode = DrawMode.OwnerDrawFixed;
	}

	/// <summary>
	/// Add colors from array
	/// </summary>
	/// <param name="colors">Known color values</param>
	public void AddColors(byte[] colors)
	{
		// BeginUpdate and EndUpdate make the list redraw once rather than once per added item.
		BeginUpdate();
		if (colors != null)
		{
			foreach (byte knownColorValue in colors)
			{
				Items.Add(new ColorItem(knownColorValue));
			}
		}
		EndUpdate();
	}

	/// <summary>
	/// Add color
	/// </summary>
	/// <param name="knownColorValue">Known color value</param>
	public void AddColor(byte knownColorValue)
	{
		// Add Color at end
		Items.Add(new ColorItem(knownColorValue));
	}

	public KnownColor GetSelectedColor()
	{
		var selectedItem = SelectedItem;
		if (selectedItem is ColorItem)
		{
			return (KnownColor)((ColorItem)selectedItem).ColorIndex;
		}
		// With nothing selected, the default KnownColor value 0 is returned.
		return default(KnownColor);
	}

	public void SelectColor(KnownColor knownColor)
	{
		var knownColorValue = (byte)knownColor;
		foreach (var item in Items)
		{
			var colorItem = (ColorItem)item;
			// The first matching item is selected; with no match the selection stays unchanged.
			if (colorItem.ColorIndex == knownColorValue)
			{
				SelectedItem = colorItem;
				return;
			}
		}
	}

	public struct ColorItem
	{
		public byte ColorIndex;
		public string Label;

		public ColorItem(byte knownColor)
		{
			// Set Color
			ColorIndex = knownColor;
			// Label is the byte in decimal, so 35 gives "35", but the drawn rows show the color
			// name.
			Label = knownColor.ToString();
		}

		public override string ToString()
		{
			return Label;
		}
	}
}
