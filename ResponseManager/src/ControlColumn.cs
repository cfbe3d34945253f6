/*
 * Table column meant to host controls in its cells, drawn by a ControlCellRenderer. It holds a
 * control size and a ControlFactory that callers set and read through the get/set pair. No editor
 * or model type is provided.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Renderers;

namespace XPTable.Models;

[ToolboxItem(false), DesignTimeVisible(false)]
public sealed class ControlColumn : Column
{
	private ControlFactory resolver;
	private Size controlSize;
	public ControlColumn()
	{
		Init();
	}
	public ControlColumn(string text, int width) : base(text, width)
	{
		Init();
	}
	public ControlColumn(string text, Image image, int width) : base(text, image, width)
	{
		Init();
	}
	public ControlColumn(int width) : base(string.Empty, width)
	{
		Init();
	}
	private void Init()
	{
		// The initial control height is 13, and the width copies the column width at the time Init
		// runs.
		controlSize = new Size(base.Width, 13);
	}
	public override string GetTypeName()
	{
		return StringTable.GetString(1770929237);
	}
	public override ICellRenderer CreateRenderer()
	{
		return new ControlCellRenderer();
	}
	public override string GetFormatString()
	{
		return null;
	}
	public override ICellEditor CreateEditor()
	{
		return null;
	}
	[Category("Appearance"), Description("Specifies the size of the controls")]
	public Size ControlSize
	{
		get
		{
			return controlSize;
		}
		set
		{
			// A negative width or height replaces the whole size with 13 by 13 rather than
			// clamping the one bad part, so (-1, 20) becomes (13, 13).
			if (value.Width < 0 || value.Height < 0)
			{
				value = new Size(13, 13);
			}
			// A RendererChanged event is raised only when the size actually changes.
			if (controlSize != value)
			{
				controlSize = value;
				OnPropertyChanged(new ColumnEventArgs(this, -1, ColumnEventType.RendererChanged, null));
			}
		}
	}
	/// <summary>
	/// Found by the designer's ShouldSerialize naming convention, so the size is persisted only
	/// when it differs from 13 by 13.
	/// </summary>
	private bool ShouldSerializeControlSize()
	{
		return controlSize.Width != 13 || controlSize.Height != 13;
	}
	public override Type GetModelType()
	{
		return null;
	}
	public ControlFactory GetControlFactory()
	{
		return resolver;
	}
	public void SetControlFactory(ControlFactory value)
	{
		resolver = value;
	}
}
