/*
 * Shows colors as owner-drawn combo box items, each a ColorItem holding a KnownColor value as a
 * byte. Drawing turns the byte back into a KnownColor to paint a swatch and its name. Callers fill
 * the list with AddColorItems or AddColorItem, then read or set the selection as a KnownColor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class ColorComboBox : ComboBox
{
	public ColorComboBox()
	{
		base.DrawItem += this.OnDrawColorItem;
		base.DrawMode = DrawMode.OwnerDrawFixed;
	}

	/// <summary>
	/// BeginUpdate and EndUpdate wrap the adds so the list repaints once; a null array adds
	/// nothing.
	/// </summary>
	public void AddColorItems(byte[] colors)
	{
		base.BeginUpdate();
		if (colors != null)
		{
			foreach (byte color in colors)
			{
				base.Items.Add(new ColorComboBox.ColorItem(color));
			}
		}
		base.EndUpdate();
	}

	public void AddColorItem(byte color)
	{
		base.Items.Add(new ColorComboBox.ColorItem(color));
	}

	/// <summary>
	/// Returns default(KnownColor), the enum's zero value, when nothing is selected.
	/// </summary>
	public KnownColor GetSelectedColor()
	{
		object selectedItem = base.SelectedItem;
		bool flag = selectedItem is ColorComboBox.ColorItem;
		KnownColor result;
		if (flag)
		{
			result = (KnownColor)((ColorComboBox.ColorItem)selectedItem).ColorValue;
		}
		else
		{
			result = default(KnownColor);
		}
		return result;
	}

	/// <summary>
	/// Compares the byte form of color with each item and selects the first match; with no match
	/// the selection is left unchanged.
	/// </summary>
	public void SelectColor(KnownColor color)
	{
		byte x = (byte)color;
		foreach (object obj in base.Items)
		{
			ColorComboBox.ColorItem item = (ColorComboBox.ColorItem)obj;
			if (item.ColorValue == x)
			{
				base.SelectedItem = item;
				break;
			}
		}
	}

	private void OnDrawColorItem(object sender, DrawItemEventArgs e)
	{
		e.DrawBackground();
		e.DrawFocusRectangle();
		bool flag = e.Index < 0;
		if (!flag)
		{
			Color color = Color.FromKnownColor((KnownColor)((ColorComboBox.ColorItem)base.Items[e.Index]).ColorValue);
			SolidBrush brush = new SolidBrush(color);
			e.Graphics.DrawString(color.Name, e.Font, new SolidBrush(e.ForeColor), (float)(e.Bounds.X + 40), (float)e.Bounds.Y);
			e.Graphics.FillRectangle(brush, e.Bounds.X + 1, e.Bounds.Y + 1, 30, e.Bounds.Height - 3);
			e.Graphics.DrawRectangle(Pens.Black, e.Bounds.X + 1, e.Bounds.Y + 1, 30, e.Bounds.Height - 3);
		}
	}

	public struct ColorItem
	{
		public ColorItem(byte value)
		{
			this.ColorValue = value;
			this.DisplayName = value.ToString();
		}

		public override string ToString()
		{
			return this.DisplayName;
		}

		public byte ColorValue;

		public string DisplayName;
	}
}
