using System;
using System.ComponentModel;

[DesignTimeVisible(false)]
[ToolboxItem(false)]
internal sealed class TextColumn : Column
{
	/// <summary>
	/// Renderer and editor names come from the same table entry.
	/// </summary>
	public override string GetRendererName()
	{
		return StringTable.Get(1770929215);
	}

	public override ITableView CreateRenderer()
	{
		return new DefaultCellRenderer();
	}

	public override string GetEditorName()
	{
		return StringTable.Get(1770929215);
	}

	public override ICellRenderer CreateEditor()
	{
		return new DefaultCellEditorFactory();
	}

	public override Type EditorType
	{
		get
		{
			return typeof(ButtonEditor);
		}
	}
}
