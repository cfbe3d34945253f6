/*
 * Defines a table column whose cells are centred and which starts out neither editable nor
 * selectable, and which carries button display options for flat style and image alignment. Each
 * constructor forwards to the matching base constructor and then runs Initialize, so every
 * instance starts with the same defaults. Those defaults match the DefaultValue attributes on the
 * overridden properties. Changing ImageAlignment raises a renderer-changed notification, whereas
 * FlatButtons only stores its value. Cells get a DefaultCellEditor, and GetCellFormat and
 * CreateRenderer both return null.
 */
#pragma warning disable CS1591
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Summary description for ButtonColumn.
/// </summary>
[SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Is complex by design" )]
[DesignTimeVisible( false )]
[ToolboxItem( false )]
internal sealed class ButtonColumn : ColumnBase
{
    /// <summary>
    /// Holds MiddleCenter after Initialize. Later changes go through the ImageAlignment setter,
    /// which validates the value.
    /// </summary>
    System.Drawing.ContentAlignment imageAlignment;
    #region Fields

    /// <summary>
    /// Starts false, matching the DefaultValue(false) on FlatButtons.
    /// </summary>
    bool flatButtons;

    #endregion

    #region Constructors / Finalizers

    public ButtonColumn()
        : base()
    {
        this.Initialize();
    }
    
    public ButtonColumn( string header )
        : base( header )
    {
        this.Initialize();
    }

    public ButtonColumn( string header, int width )
        : base( header, width )
    {
        this.Initialize();
    }

    public ButtonColumn( string header, int width, bool headerIsEditable )
        : base( header, width, headerIsEditable )
    {
        this.Initialize();
    }
	
    public ButtonColumn( string header, Image headerImage )
        : base( header, headerImage )
    {
        this.Initialize();
    }

    public ButtonColumn( string header, Image headerImage, int width )
        : base( header, headerImage, width )
    {
        this.Initialize();
    }

    public ButtonColumn( string header, Image headerImage, int width, bool headerIsEditable )
        : base( header, headerImage, width, headerIsEditable )
    {
        this.Initialize();
    }

    #endregion

    #region Methods

    private void Initialize()
    {
        // Goes through the overridden Alignment property, which passes the value to the base
        // unchanged.
        this.Alignment = XPTable.Models.ColumnAlignment.Center;
        // Assigns the field directly rather than the property, so no RendererChanged notification
        // is raised during construction.
        imageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
        this.IsEditable = false;
        this.IsSelectable = false;
    }

    public override string GetColumnTypeName()
    {
        return StringResources.GetString( 835317722 );
    }

    public override CellEditor CreateCellEditor()
    {
        return new DefaultCellEditor();
    }

    public override string GetCellFormat()
    {
        return null;
    }

    public override Cell CreateRenderer()
    {
        return null;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Overridden only so the designer attributes apply; get and set forward to the base, and the
    /// Center default matches Initialize.
    /// </summary>
    [Category( "Appearance" )]
    [DefaultValue( XPTable.Models.ColumnAlignment.Center )]
    [Description( "The horizontal alignment of the column's cell contents." )]
    public override XPTable.Models.ColumnAlignment Alignment
    {
        get { return base.Alignment; }
        set { base.Alignment = value; }
    }
    
    [Category( "Appearance" )]
    [DefaultValue( false )]
    [Description( "The display style for the buttons." )]
    public bool FlatButtons
    {
        get { return flatButtons; }
        set { flatButtons = value; }
    }

    [Category( "Appearance" )]
    [DefaultValue( System.Drawing.ContentAlignment.MiddleCenter )]
    [Description( "The alignment of the Image displayed on the buttons" )]
    public System.Drawing.ContentAlignment ImageAlignment
    {
        get { return imageAlignment; }
        set 
        {
            // Enum.IsDefined rejects any value that is not a single named member. For example,
            // (ContentAlignment)3 combines TopLeft and TopCenter, so it throws
            // InvalidEnumArgumentException.
            if ( !Enum.IsDefined( typeof( System.Drawing.ContentAlignment ), value ) )
                throw new System.ComponentModel.InvalidEnumArgumentException( StringResources.GetString( 835317055 ), (int)value, typeof( System.Drawing.ContentAlignment ) );

            // Only a real change notifies listeners; assigning the current value again raises
            // nothing.
            if ( imageAlignment != value )
            {
                imageAlignment = value;
                this.OnPropertyChanged( new ColumnChangedArgs( this, ChangeKind.RendererChanged, null ) );
            }
        }
    }

    /// <summary>
    /// This override and IsSelectable below exist only to carry designer attributes. Both forward
    /// to the base, and their false defaults match what Initialize sets.
    /// </summary>
    [Category ("Appearance")]
    [DefaultValue (false)]
    [Description ("Controls whether the column's cell contents are able to be changed by the user")]
    public override bool IsEditable
    {
        get { return base.IsEditable; }
        set { base.IsEditable = value; }
    }

    [Category( "Appearance" )]
    [DefaultValue( false )]
    [Description( "Indicates whether the column's cells can be selected" )]
    public override bool IsSelectable
    {
        get { return base.IsSelectable; }
        set { base.IsSelectable = value; }
    }
    #endregion

    #region Column Kind

    public override System.Type GetColumnKind()
    {
        return typeof( ColumnKind );
    }

    #endregion
}
#pragma warning restore CS1591
