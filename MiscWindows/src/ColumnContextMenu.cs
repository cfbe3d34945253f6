#pragma warning disable CS1591
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Displays a context menu allowing a user to select which columns in a given ColumnState are visible or not
/// </summary>
[System.ComponentModel.ToolboxItem( false )]
internal sealed class ColumnContextMenu : ContextMenu
{
    #region Fields

    /// <summary>
    /// Set by ShowForColumn; OnPopup and the click handlers dereference it, so the menu must be
    /// shown through ShowForColumn first.
    /// </summary>
    private ColumnState columnState;
    private bool showAll;
    // MenuItems
    private MenuItem filterItem;
    private MenuItem moreItem;

    #endregion

    #region Constructors / Finalizers

    public ColumnContextMenu()
    {
        columnState = null;
        this.showAll = true;

        // The filter dialog reads whichever column state is current when it is clicked, not the
        // one present when the menu was built.
        filterItem = new MenuItem( StringResources.GetString( 835316404 ), new EventHandler(
            ( sender, e ) =>
            {
                var dialog = new FilterDialog2();
                dialog.SetColumnState( columnState );
                dialog.ShowDialog( this.SourceControl );
            } ) );
        moreItem = new MenuItem( StringResources.GetString( 835316358 ) );
    }
    
	#endregion

	#region Methods

	/// <summary>
	/// Only a Pane with a non-null ColumnState is accepted. Items are cleared here because OnPopup
	/// adds a fresh set on every popup.
	/// </summary>
	public void ShowForColumn(Control control, Point point)
    {
        if( control == null )
            throw new ArgumentNullException( StringResources.GetString( 835316382 ), StringResources.GetString( 835316373 ) );
        if( !( control is Pane ) )
            throw new ArgumentException( StringResources.GetString( 835316470 ), StringResources.GetString( 835316522 ) );
        if( ( (Pane)control ).ColumnState == null )
            throw new InvalidOperationException( StringResources.GetString( 835316513 ) );

        columnState = ( (Pane)control ).ColumnState;

        // clear the current set of ColumnMenuItems
        MenuItems.Clear();

        this.Show( control, point );
    }

    internal bool GetShowAll()
    {
        return this.showAll;
    }
    
    internal void SetShowAll( bool value )
    {
        this.showAll = value;
    }

    protected override void OnPopup( EventArgs e )
    {
        /* Loop, create each column in the column model and check for visibility and then
	     * add it to the system control. */
        if( columnState.Columns.Count > 0 )
        {
            for( int i = 0; i < columnState.Columns.Count; i++ )
            {
                // At most ten column entries are listed. With an eleventh column, the "more" and
                // filter items are added and the loop stops.
                if( i == 10 )
                {
                    this.MenuItems.Add( moreItem );
                    this.MenuItems.Add( filterItem );
                    break;
                }
                else
                {
                    MenuItem item = new MenuItem( columnState.Columns[i].Text,
                        new EventHandler( ToggleColumnVisibility ) );

                    item.Checked = columnState.Columns[i].IsVisible;

                    this.MenuItems.Add( item );
                }
            }
        }

        base.OnPopup( e );
    }

    /// <summary>
    /// Event occurs when a MenuItem is clicked. Toggles/Inverts the Visiblity of the
    /// ColumnMenuItem
    /// </summary>
    private void ToggleColumnVisibility( object sender, EventArgs e )
    {
        MenuItem item = (MenuItem)sender;
        // The item index equals the column index, because column items are added first from index
        // 0. The new visibility is the inverse of the current check mark.
        columnState.Columns[item.Index].IsVisible = !( item.Checked );
    }		
	#endregion
}
#pragma warning restore CS1591
