using System;
using System.ComponentModel;
using System.Drawing;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Renderers;
using XPTable.Sorting;

namespace XPTable.Models;

/// <summary>
/// Represents a column that contains ImageColorCells.
/// </summary>
[DesignTimeVisible(false)]
[ToolboxItem(false)]
public sealed class ProgressBarColumn : Column
{
    private bool bColorVisible;

    /// <summary>
    /// Creates a new PercentColumn with empty header text.
    /// </summary>
    public ProgressBarColumn()
        : base()
    {
        InitColor();
    }

    /// <summary>
    /// Creates a new PercentColumn with specified header text.
    /// </summary>
    /// <param name="headerText">The header text</param>
    public ProgressBarColumn(string headerText)
        : base(headerText)
    {
        InitColor();
    }

    /// <summary>
    /// Creates a new PercentColumn with specified header text and width.
    /// </summary>
    /// <param name="headerText">The header text</param>
    /// <param name="width">The width</param>
    public ProgressBarColumn(string headerText, int width)
        : base(headerText, width)
    {
        InitColor();
    }

    /// <summary>
    /// Creates a new PercentColumn with specified header text, width and visible state.
    /// </summary>
    /// <param name="headerText">The header text</param>
    /// <param name="width">The width</param>
    /// <param name="visible">The visible state</param>
    public ProgressBarColumn(string headerText, int width, bool visible)
        : base(headerText, width, visible)
    {
        InitColor();
    }

    /// <summary>
    /// Creates a new PercentColumn with specified header text and header image.
    /// </summary>
    /// <param name="headerText">The header text</param>
    /// <param name="headerImage">The header image</param>
    public ProgressBarColumn(string headerText, Image headerImage)
        : base(headerText, headerImage)
    {
        InitColor();
    }

    /// <summary>
    /// Creates a new PercentColumn with specified header text, header image and width.
    /// </summary>
    /// <param name="headerText">The header text</param>
    /// <param name="headerImage">The header image</param>
    /// <param name="width">The width</param>
    public ProgressBarColumn(string headerText, Image headerImage, int width)
        : base(headerText, headerImage, width)
    {
        InitColor();
    }

    /// <summary>
    /// Creates a new PercentColumn with specified header text, header image, width and visible state.
    /// </summary>
    /// <param name="headerText">The header text</param>
    /// <param name="headerImage">The header image</param>
    /// <param name="width">The width</param>
    /// <param name="visible">The visible state</param>
    public ProgressBarColumn(string headerText, Image headerImage, int width, bool visible)
        : base(headerText, headerImage, width, visible)
    {
        InitColor();
    }

    private void InitColor()
    {
        // Every constructor runs this, so the defaults match the DefaultValue attributes below:
        // DrawPercentageText true and IsEditable false. If the two disagree, the designer omits
        // values it should write.
        this.bColorVisible = true;
        this.IsEditable = false;
    }

    #region Public Methods

    /// <summary>
    /// Gets the name of the editor type
    /// </summary>
    /// <returns>The editor type name</returns>
    public override string GetTypeName()
    {
        // A fixed string, so renaming a type does not change it.
        return "WeatherInformation.Gui.ImageColorColumn";
    }

    /// <summary>
    /// Creates a default editor.
    /// </summary>
    /// <returns></returns>
    public override ICellRenderer CreateRenderer()
    {
        return new ProgressBarCellRenderer();
    }

    /// <summary>
    /// Gets the format pattern.
    /// </summary>
    /// <returns></returns>
    public override string GetFormatString()
    {
        return null;
    }

    /// <summary>
    /// Creates a default cell renderer.
    /// </summary>
    /// <returns></returns>
    public override ICellEditor CreateEditor()
    {
        return null;
    }

    #endregion

    #region Properties fo Designer

    /// <summary>
    /// Gets or sets whether to show color
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(true)]
    [Description("Indicates whether a Cell's percantage value is drawn as a string")]
    public bool DrawPercentageText
    {
        get
        {
            return this.bColorVisible;
        }
        set
        {
            // Notifies only on a real change, so setting the same value again raises no event.
            if (this.bColorVisible != value)
            {
                this.bColorVisible = value;
                this.OnPropertyChanged(new ColumnEventArgs(this, -1, ColumnEventType.RendererChanged, null));
            }
        }
    }

    /// <summary>
    /// Gets the type of cell that this column actually represents.
    /// </summary>
    /// <returns></returns>
    public override Type GetModelType()
    {
        // Cells in this column sort by their number (Data).
        return typeof(NumberComparer);
    }

    /// <summary>
    /// Gets and sets whether a Column is editable.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(false)]
    [Description("Controls whether the column's cell contents are able to be changed by the user")]
    public bool IsEditable
    {
        get
        {
            return base.Editable;
        }
        set
        {
            // No separate state: this reads and writes base.Editable, and exists here to carry the
            // designer attributes.
            base.Editable = value;
        }
    }

    #endregion
}
