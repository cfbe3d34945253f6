/*
 * Defines a cell type with no editor, tooltip or data type, whose display text comes from a fixed
 * string table entry and whose control size starts at the cell width by 13 pixels. Each
 * constructor calls Init after the base constructor, so Width is already set.
 */
using System;
using System.ComponentModel;
using System.Drawing;

[DesignTimeVisible(false), ToolboxItem(false)]
sealed class ControlCell : CellBase
{
    private Row owner;
    private Size controlSize;

    public ControlCell() { Init(); }

    public ControlCell(string text, int width)
        : base(text, width)
    { Init(); }

    public ControlCell(string text, Image image, int width)
        : base(text, image, width)
    { Init(); }

    public ControlCell(int width)
        : base(string.Empty, width)
    { Init(); }

    void Init()
    { controlSize = new Size(Width, 13); }

    public override string GetDisplayText()
    { return StringTable.asa(549084044); }

    public override CellRenderer CreateRenderer()
    { return new DefaultRenderer(); }

    public override string GetTooltipText()
    { return null; }

    public override CellEditor CreateEditor()
    { return null; }

    [Category("Appearance"), Description("Specifies the size of the controls")]
    public Size ControlSize
    {
        get
        {
            return controlSize;
        }
        set
        {
            // A negative width or height is replaced by 13 by 13 rather than rejected, and the
            // change call runs only when the size really differs.
            if (value.Width < 0 || value.Height < 0)
                value = new Size(13, 13);
            if (controlSize != value)
            {
                controlSize = value;
                JtvV04gPxsWsg(new ChangeEventArgs(this, ChangeType.RendererChanged, null));
            }
        }
    }

    bool ShouldSerializeControlSize()
    {
        // The size is serialized only when either dimension differs from 13.
        if (controlSize.Width != 13)
            return true;
        return controlSize.Height != 13;
    }

    public override System.Type GetDataType()
    { return null; }

    public Row GetOwner()
    {
        return owner;
    }

    public void SetOwner(Row row)
    { owner = row; }
}
