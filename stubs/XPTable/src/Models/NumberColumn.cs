// XPTable stand-in (see README, "XPTable"): no copy holds the number or date columns; written from the data-source
// column binder, their one caller (it makes them for number and date properties), with the members it uses. Their
// cells show their text; they have no editor.
using System;
using XPTable.Editors;
using XPTable.Renderers;
using XPTable.Sorting;

namespace XPTable.Models
{
	public sealed class NumberColumn : Column
	{
		public NumberColumn(string text) : base(text) { }

		public double Minimum { get; set; }
		public double Maximum { get; set; } = 100;

		public override string GetTypeName() => "NUMBER";
		public override ICellRenderer CreateRenderer() => new TextCellRenderer();
		public override string GetFormatString() => null;
		public override ICellEditor CreateEditor() => null;
		public override Type GetModelType() => typeof(NumberComparer);
	}

	public sealed class DateTimeColumn : Column
	{
		public DateTimeColumn(string text) : base(text) { }

		public override string GetTypeName() => "DATETIME";
		public override ICellRenderer CreateRenderer() => new TextCellRenderer();
		public override string GetFormatString() => null;
		public override ICellEditor CreateEditor() => null;
		public override Type GetModelType() => typeof(NumberComparer);   // compares the cells' values
	}
}
