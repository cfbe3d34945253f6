/*
 * Table column whose cells hold PercentageValue data and are edited through a
 * PercentageCellEditor. Every constructor passes its arguments to ColumnBase and then runs Init,
 * so each instance starts with percent text drawing on and user editing off. Changing
 * DrawPercentAsText notifies listeners that the renderer changed.
 */
using System.ComponentModel;
using System.Drawing;

[DesignTimeVisible(false)]
[ToolboxItem(false)]
internal sealed class PercentageColumn : ColumnBase
{
    private bool m_DrawPercentAsText;

    public PercentageColumn()
    {
        Init();
    }

    public PercentageColumn(string text) : base(text)
    {
        Init();
    }

    public PercentageColumn(string text, int width) : base(text, width)
    {
        Init();
    }

    public PercentageColumn(string text, int width, bool visible) : base(text, width, visible)
    {
        Init();
    }

    public PercentageColumn(string text, Image image) : base(text, image)
    {
        Init();
    }

    public PercentageColumn(string text, Image image, int width) : base(text, image, width)
    {
        Init();
    }

    public PercentageColumn(string text, Image image, int width, bool visible) : base(text, image, width, visible)
    {
        Init();
    }

    /// <summary>
    /// Shared by all constructors; these values match the DefaultValue attributes on the two
    /// properties.
    /// </summary>
    private void Init()
    {
        m_DrawPercentAsText = true;
        AllowUserEdit = false;
    }

    public override string GetTypeName()
    {
        return StringResources.Resolve(835316595);
    }

    public override CellEditor CreateCellTemplate()
    {
        return new PercentageCellEditor();
    }

    /// <summary>
    /// No default text and no formatter cell are supplied; both overrides return null.
    /// </summary>
    public override string GetDefaultText()
    {
        return null;
    }

    public override Cell GetFormatter()
    {
        return null;
    }

    [Category("Appearance")]
    [DefaultValue(true)]
    [Description("Indicates whether a Cell's percantage value is drawn as a string")]
    public bool DrawPercentAsText
    {
        get { return m_DrawPercentAsText; }
        set
        {
            // Only a real change raises the event, with -1 as the index and RendererChanged as the
            // kind.
            if (m_DrawPercentAsText != value)
            {
                m_DrawPercentAsText = value;
                OnPropertyChanged(new ColumnChangedArgs(this, -1, ChangeKind.RendererChanged, null));
            }
        }
    }

    public override System.Type GetValueType()
    {
        return typeof(PercentageValue);
    }

    /// <summary>
    /// Alias for the base Editable flag, shown in the designer under the Appearance category.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(false)]
    [Description("Controls whether the column's cell contents are able to be changed by the user")]
    public bool AllowUserEdit
    {
        get { return base.Editable; }
        set { base.Editable = value; }
    }
}
