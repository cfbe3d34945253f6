/*
 * A combo box listing KnownColor values stored as single bytes, owner-drawn so that each row shows
 * a colour swatch beside the colour's name. LoadColors and AddColor append items without clearing
 * existing ones. GetSelectedColor and SelectColor convert between the selected item and
 * KnownColor.
 */
#nullable enable

using System.Drawing;
using System.Windows.Forms;

internal sealed class KnownColorComboBox : ComboBox
{
	public struct ColorItem
	{
		public byte Value;

		public string Text;

		public ColorItem(byte color)
		{
			Value = color;
			// Text holds the numeric byte, not the colour name; the name is drawn only in
			// OnDrawItem.
			Text = color.ToString();
		}

		public override string ToString()
		{
			return Text;
		}
	}

	public KnownColorComboBox()
	{
		DrawItem += OnDrawItem;
		DrawMode = DrawMode.OwnerDrawFixed;
	}

	public void LoadColors(byte[] supportedColors)
	{
		BeginUpdate();
		// A null array leaves the list unchanged.
		if (supportedColors != null)
		{
			byte[] array = supportedColors;
			foreach (byte color in array)
			{
				Items.Add(new ColorItem(color));
			}
		}
		EndUpdate();
	}

	public void AddColor(byte color)
	{
		Items.Add(new ColorItem(color));
	}

	public KnownColor GetSelectedColor()
	{
		if (SelectedItem is ColorItem)
		{
			ColorItem val = (ColorItem)SelectedItem;
			return (KnownColor)val.Value;
		}
		// No selection yields default(KnownColor), which is 0.
		return default(KnownColor);
	}

	public void SelectColor(KnownColor color)
	{
		ColorItem current = default(ColorItem);
		byte b = (byte)color;
		foreach (ColorItem item in Items)
		{
			current = item;
			// Selects the first matching item; if none matches, the current selection is left
			// unchanged.
			if (current.Value == b)
			{
				SelectedItem = current;
				break;
			}
		}
	}

	private void OnDrawItem(object? _, DrawItemEventArgs o)
	{
		o.DrawBackground();
		o.DrawFocusRectangle();
		// Index is -1 when there is no item to paint, so only the background and focus are drawn.
		if (o.Index < 0)
		{
			return;
		}
		Color color = Color.FromKnownColor((KnownColor)((ColorItem)Items[o.Index]).Value);
		SolidBrush backBrush = new SolidBrush(color);
		using (backBrush)
		{
			using (SolidBrush frontBrush = new SolidBrush(o.ForeColor))
			{
				// Text starts 40 px in, leaving room for the 30 px swatch drawn at x+1.
				o.Graphics.DrawString(color.Name, o.Font, frontBrush, o.Bounds.X + 40f, o.Bounds.Y);
				o.Graphics.FillRectangle(backBrush, o.Bounds.X + 1, o.Bounds.Y + 1, 30, o.Bounds.Height - 3);
				o.Graphics.DrawRectangle(Pens.Black, o.Bounds.X + 1, o.Bounds.Y + 1, 30, o.Bounds.Height - 3);
			}
		}
	}
}
