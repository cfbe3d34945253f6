/*
 * A table column whose cells are drawn as buttons. Each constructor passes its arguments to the
 * matching base Column constructor and then calls Initialize. Initialize centers the cell
 * contents, sets the image alignment to middle-center, and turns off editing and selection. The
 * column supplies a button cell renderer, no editor and no format string, and it reports a text
 * comparer as its model type. FlatButtons and ImageAlignment hold display settings, but only
 * ImageAlignment raises a RendererChanged property change, and only when its value actually
 * differs. The Alignment, Editable and Selectable overrides pass straight through to the base and
 * carry DefaultValue attributes that match what Initialize sets.
 */
using System;
using System.Drawing;

using XPTable.Editors;
using XPTable.Events;
using XPTable.Renderers;
using XPTable.Sorting;

namespace XPTable.Models;

/// <summary>
/// </summary>
[System.ComponentModel.DesignTimeVisible(false)]
[System.ComponentModel.ToolboxItem(false)]
public sealed class ButtonColumn : Column
{
    /// <summary></summary>
    private System.Drawing.ContentAlignment imageAlignment;

    /// <summary></summary>
    private bool flatButtons;

    #region Initialization

    /// <summary>
    /// </summary>
    public ButtonColumn()
        : base()
    {
        // Initialize runs after the base constructor, so its defaults replace whatever the base
        // set for alignment, editing and selection.
        Initialize();
    }

    /// <summary>
    /// </summary>
    public ButtonColumn(
        string text)
        : base(text)
    {
        Initialize();
    }

    /// <summary>
    /// </summary>
    public ButtonColumn(
        string text,
        int width)
        : base(text, width)
    {
        Initialize();
    }

    /// <summary>
    /// </summary>
    public ButtonColumn(
        string text,
        int width,
        bool visible)
        : base(text, width, visible)
    {
        Initialize();
    }

    /// <summary>
    /// </summary>
    public ButtonColumn(
        string text,
        System.Drawing.Image image)
        : base(text, image)
    {
        Initialize();
    }

    /// <summary>
    /// </summary>
    public ButtonColumn(
        string text,
        System.Drawing.Image image,
        int width)
        : base(text, image, width)
    {
        Initialize();
    }

    /// <summary>
    /// </summary>
    public ButtonColumn(
        string text,
        System.Drawing.Image image,
        int width,
        bool visible)
        : base(text, image, width, visible)
    {
        Initialize();
    }


    /// <summary>
    /// </summary>
    private void Initialize()
    {
        // These values must match the DefaultValue attributes on Alignment, ImageAlignment,
        // Editable and Selectable, or the designer will treat the defaults as changed values and
        // serialize them.
        Alignment = ColumnAlignment.Center;
        // This writes the field directly rather than the property, so no RendererChanged event
        // fires while the column is being built.
        imageAlignment = ContentAlignment.MiddleCenter;
        Editable = false;
        Selectable = false;
    }
    #endregion


    #region Methods

    /// <summary>
    /// </summary>
    public override string GetTypeName()
    {
        return "Command";
    }

    /// <summary>
    /// </summary>
    public override ICellRenderer CreateRenderer()
    {
        return new ButtonCellRenderer();
    }

    /// <summary>
    /// </summary>
    public override string GetFormatString()
    {
        // Returning null means no format string is offered for button cells.
        return null;
    }

    /// <summary>
    /// </summary>
    public override ICellEditor CreateEditor()
    {
        // No editor is created, which fits Editable being false by default.
        return null;
    }

    /// <summary>
    /// Gets the comparer type of this column.
    /// </summary>
    public override Type GetModelType()
    {
        // Despite the method name, the type returned is a comparer, TextComparer, and not the type
        // of the cell values.
        return typeof(TextComparer);
    }
    #endregion
    /// <summary></summary>
    [System.ComponentModel.Category("Appearance")]
    [System.ComponentModel.DefaultValue(XPTable.Models.ColumnAlignment.Center)]
    [System.ComponentModel.Description("The horizontal alignment of the column's cell contents.")]
    public override XPTable.Models.ColumnAlignment Alignment
    {
        get { return base.Alignment; }
        set { base.Alignment = value; }
    }

    /// <summary>
    /// </summary>
    [System.ComponentModel.Category("Appearance")]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Description("The display style for the buttons.")]
    public bool FlatButtons
    {
        get { return flatButtons; }
        // Unlike ImageAlignment, changing this raises no property-change event, so setting it does
        // not notify listeners.
        set { flatButtons = value; }
    }

    /// <summary>
    /// </summary>
    [System.ComponentModel.Category("Appearance")]
    [System.ComponentModel.DefaultValue(System.Drawing.ContentAlignment.MiddleCenter)]
    [System.ComponentModel.Description("The alignment of the Image displayed on the buttons")]
    public System.Drawing.ContentAlignment ImageAlignment
    {
        get { return imageAlignment; }
        set
        {
            // Enum.IsDefined accepts only exact named members. An integer cast such as
            // (ContentAlignment)3 matches none of them and throws here.
            if (!System.Enum.IsDefined(typeof(System.Drawing.ContentAlignment), value))
                throw new System.ComponentModel.InvalidEnumArgumentException("KUWu0xWaHyDrJTqUhVLvk", (int)value, typeof(System.Drawing.ContentAlignment));

            // Assigning the current value again is a no-op, so no redundant RendererChanged event
            // is raised.
            if (imageAlignment != value)
            {
                imageAlignment = value;
                OnPropertyChanged(new ColumnEventArgs(this, -1, ColumnEventType.RendererChanged, null));
            }
        }
    }

    /// <summary></summary>
    [System.ComponentModel.Category("Appearance")]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Description("Controls whether the column's cell contents are able to be changed by the user")]
    public override bool Editable
    {
        get { return base.Editable; }
        set { base.Editable = value; }
    }

    /// <summary></summary>
    [System.ComponentModel.Category("Appearance")]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Description("Indicates whether the column's cells can be selected")]
    public override bool Selectable
    {
        get { return base.Selectable; }
        set { base.Selectable = value; }
    }
}
