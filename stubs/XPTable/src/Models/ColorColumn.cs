// XPTable stand-in (see README, "XPTable"): no copy holds the colour column (031's status table uses it); written from
// its callers, the colour renderer and editor: cells hold a Color as their Data.
using System;
using XPTable.Editors;
using XPTable.Renderers;
using XPTable.Sorting;

namespace XPTable.Models
{
	public sealed class ColorColumn : Column
	{
		public ColorColumn() { }
		public ColorColumn(string text) : base(text) { }

		/// <summary>Whether the cells show a swatch of their colour.</summary>
		public bool ColorVisible { get; set; } = true;
		/// <summary>Whether the cells show their colour's name or RGB values.</summary>
		public bool RGBVisible { get; set; } = true;
		public bool ShowDropDownButton { get; set; } = true;

		public override string GetTypeName() => "COLOR";
		public override ICellRenderer CreateRenderer() => new ColorCellRenderer();
		public override string GetFormatString() => "COLOR";
		public override ICellEditor CreateEditor() => new ColorCellEditor();
		public override Type GetModelType() => typeof(ColorComparer);
	}
}
