/*
 * Text column type: it supplies a TextCellRenderer for drawing and a TextCellEditor for editing,
 * and it reports TextComparer as its model type. The type name and the format string are read from
 * the same string-table entry.
 */
using System;
using System.ComponentModel;
using XPTable.Editors;
using XPTable.Renderers;
using XPTable.Sorting;

namespace XPTable.Models;

[DesignTimeVisible(false)]
[ToolboxItem(false)]
public sealed class TextColumn : Column
{
	public TextColumn() { }
	public TextColumn(string text) : base(text) { }

	public override string GetTypeName()
	{
		return StringTable.Get(1770929215);
	}

	public override ICellRenderer CreateRenderer()
	{
		return new TextCellRenderer();
	}

	public override string GetFormatString()
	{
		return StringTable.Get(1770929215);
	}

	public override ICellEditor CreateEditor()
	{
		return new TextCellEditor();
	}

	public override Type GetModelType()
	{
		return typeof(TextComparer);
	}
}
