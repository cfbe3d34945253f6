/*
 * Tree column type, hidden from the designer and the toolbox. All three constructors share Init,
 * so every instance starts with text drawn, editing off and a light blue connector colour.
 * DrawText raises a property-change notification when its value changes, while ConnectorColor and
 * ClickToggles only store their values. Editing uses a DefaultCellEditor, values are of type
 * CellValue, and GetFormat and GetRenderer return null.
 */
using System;
using System.ComponentModel;
using System.Drawing;

[DesignTimeVisible(false)]
[ToolboxItem(false)]
internal sealed class TreeColumn : CellBase
{
    private bool drawText;
    private Color connectorColor;
    private bool clickToggles;



    public TreeColumn()
    {
        Init();
    }



    public TreeColumn(string text) : base(text)
    {
        Init();
    }



    public TreeColumn(string text, int width) : base(text, width)
    {
        Init();
    }



    /// <summary>
    /// Runs after the base constructor, so these values override whatever the base set.
    /// </summary>
    private void Init()
    {
        drawText = true;
        IsEditable = false;
        // RGB 195, 218, 249, matching no DefaultValue attribute on ConnectorColor.
        connectorColor = Color.FromArgb(195, 218, 249);
    }



    public override string GetColumnTypeName()
    {
        return StringTable.asa(549086459);
    }



    public override CellEditor CreateCellEditor()
    {
        return new DefaultCellEditor();
    }



    public override string GetFormat()
    {
        return null;
    }



    public override CellRenderer GetRenderer()
    {
        return null;
    }



    [Category("Appearance")]
    [DefaultValue(true)]
    [Description("Determines whether any text contained in the Column's Cells should be drawn")]
    public bool DrawText
    {
        get
        {
            return drawText;
        }
        set
        {
            // The notification goes out only on an actual change; setting the same value again
            // raises nothing.
            if (drawText != value)
            {
                drawText = value;
                JtvV04gPxsWsg(new ChangeEventArgs(this, ChangeType.PropertyChanged, null));
            }
        }
    }



    public override Type GetValueType()
    {
        return typeof(CellValue);
    }



    [Category("Appearance")]
    [DefaultValue(false)]
    [Description("Controls whether the column's cell contents are able to be changed by the user")]
    public bool IsEditable
    {
        // Backed by the inherited member, not by a field of this class.
        get
        {
            return base.dqc;
        }
        set
        {
            base.dqc = value;
        }
    }



    [Category("Appearance")]
    [Description("Specifies the colour of the box and connecting lines")]
    public Color ConnectorColor
    {
        get
        {
            return connectorColor;
        }
        // No change notification is raised, unlike DrawText.
        set
        {
            connectorColor = value;
        }
    }



    [Category("Behaviour")]
    [DefaultValue(false)]
    [Description("Controls whether the collapse/expand is performed on the Click event. If false then Double Click toggles the state")]
    public bool ClickToggles
    {
        get
        {
            return clickToggles;
        }
        // When false, a double click toggles instead, as the Description states.
        set
        {
            clickToggles = value;
        }
    }
}
