/*
 * Shows TagControlItem objects as rounded boxes that flow in rows and wrap at the client width,
 * each with a close image at its right. Add, AddRange, Remove and Clear change the text-sorted
 * item list and then call UpdateItemLayout. That method recomputes every item's unscrolled
 * rectangle into m_bounds and sets the scroll height. Painting and hit testing read those
 * rectangles shifted by the scroll position. Mouse moves track the hot item and whether the
 * pointer is over its close button, and a left click on a close button raises ItemCloseClick and
 * the item's CloseClick before removing the item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Properties;

namespace BosMon.Gui
{
	/// <summary>
	/// Displays list of items as a flow with an remove-button for each item.
	/// </summary>
	public class TagsControl
		: UserControl
	{
		/// <summary>
		/// Each box is 19 pixels high; rows sit 25 pixels apart (height plus two margins), and
		/// boxes in a row sit 6 pixels apart.
		/// </summary>
		const int ITEM_HEIGHT = 19;
		const int ITEM_MARGIN = 3;
		const int ITEM_PADDING = 3;
		/// <summary>
		/// Added to the measured text width to give a box's width, so a 40 pixel text gives a 70
		/// pixel box.
		/// </summary>
		const int ITEM_EXTRA_WIDTH = 30; // Room for the close button and spaces
		const int CLOSE_WIDTH = 12;
		/// <summary>
		/// The close button ends 6 pixels left of the box's right edge and is 6 pixels shorter than
		/// the box: in a box at x 3 and 80 wide it spans x 65 to 77 and is 13 pixels high.
		/// </summary>
		const int CLOSE_RIGHT = 2 * ITEM_PADDING;
		const int BORDER_RADIUS = 5;
		const TextFormatFlags TEXT_FORMAT = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;

		// Assets:
		// Clearallrequests_8816.png
		// Clearallrequests_8816_bw.png
		static readonly Image s_closeImage = Properties.Resources.Clearallrequests_8816;
		static readonly Image s_closeImageInactive = Properties.Resources.Clearallrequests_8816_bw;

		/// <summary>
		/// Kept sorted by Text through AddItemToList; layout, painting and hit testing all walk it
		/// in this order.
		/// </summary>
		private readonly List<TagControlItem> m_items = new List<TagControlItem>();

		/// <summary>
		/// Key: Item; Value: Bounds of the list item in the list.
		/// </summary>
		private readonly Dictionary<TagControlItem,Rectangle> m_bounds = new Dictionary<TagControlItem,Rectangle>();
		
		/// <summary>
		/// The item under the mouse, or null; SetHot keeps m_hotCloseButton false whenever this is
		/// null.
		/// </summary>
		private TagControlItem m_hotItem = null;
		private bool m_hotCloseButton = false;

		/// <summary>
		/// Blocks re-entry, because changing AutoScrollMinSize inside UpdateItemLayout can change
		/// the client size, whose handler calls UpdateItemLayout again.
		/// </summary>
		private bool m_inLayout = false;

		/// <summary>
		/// Initializes a new instance of the TagsControl class.
		/// </summary>
		public TagsControl()
		{
			this.SetStyle( ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );

			this.AutoScroll = true;

			this.BackColor = SystemColors.Window;
		}

		[DefaultValue( typeof( Color ), "Window" )]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		[DefaultValue( FlowDirection.LeftToRight )]
		public FlowDirection FlowDirection { get; set; }

		/// <summary>
		/// Returns a copy, so later Add or Remove calls don't change a list a caller already holds.
		/// </summary>
		public IReadOnlyList<TagControlItem> Items => m_items.ToArray();

		internal TagControlItem HotItem => m_hotItem;
		internal bool HotCloseButton => m_hotCloseButton;

		public event EventHandler TagRemoved;

		public event EventHandler TagAdded;

		/// <summary>
		/// Occurs when the user clicks on an item's close button.
		/// </summary>
		public event EventHandler<TagControlItemEventArgs> ItemCloseClick;

		/// <summary>
		/// Clears the list of items.
		/// </summary>
		public void Clear()
		{
			// Raises neither TagRemoved nor any item's CloseClick; m_bounds is emptied by the
			// following layout pass.
			m_items.Clear();

			SetHot( null, false );

			UpdateItemLayout();
		}

		private void AddItemToList( TagControlItem item )
		{
			if( item == null ) throw new BosMonArgumentNullException( nameof( item ) );

			// Inserts before the first item whose Text sorts after the new one, so equal texts
			// keep their order of addition, and an empty list or no later text means appending.
			// string.CompareTo compares by the current culture.
			int index = m_items.Count;
			for( int a = 0 ; a < m_items.Count ; a++ ) {
				if( item.Text.CompareTo( m_items[a].Text ) < 0 ) {
					index = a;
					break;
				}
			}
			m_items.Insert( index, item );
			// Raised before the layout is updated, and once per item when called from AddRange.
			if( this.TagAdded != null ) {
				this.TagAdded( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Adds an item to the list.
		/// </summary>
		public void Add( TagControlItem item )
		{
			AddItemToList( item );
			UpdateItemLayout();
		}

		public void Remove( TagControlItem item )
		{
			// Items not in the list are ignored without raising TagRemoved.
			if( !m_items.Remove( item ) ) {
				return;
			}
			// Clearing the hot state keeps painting and clicks from referring to a removed item.
			if( item == m_hotItem ) {
				SetHot( null, false );
			}
			UpdateItemLayout();
			this.TagRemoved?.Invoke( this, EventArgs.Empty );
		}

		/// <summary>
		/// Adds a range of items to the list.
		/// </summary>
		public void AddRange( TagControlItem[] items )
		{
			foreach( TagControlItem item in items ) {
				AddItemToList( item );
			}
			UpdateItemLayout();
		}

		internal Rectangle GetItemBounds( TagControlItem item )
		{
			// Throws KeyNotFoundException for an item the last layout did not place; the stored
			// rectangle is unscrolled, and the offset moves it into client coordinates.
			Rectangle r  = m_bounds[item];
			r.Offset( this.AutoScrollPosition );
			return r;
		}

		internal Rectangle GetCloseButtonBounds( TagControlItem item )
		{
			Rectangle r  = GetItemBounds( item );
			return new Rectangle( r.Right - CLOSE_RIGHT - CLOSE_WIDTH, r.Y + ITEM_PADDING, CLOSE_WIDTH, r.Height - CLOSE_RIGHT );
		}

		/// <summary>
		/// Leaves room for two close-button widths at the right: a 70 pixel box gives text bounds 3
		/// pixels in, 43 wide and 13 high.
		/// </summary>
		private static Rectangle GetTextBounds( Rectangle itemBounds )
		{
			return new Rectangle(
				itemBounds.X + ITEM_PADDING,
				itemBounds.Y + ITEM_PADDING,
				itemBounds.Width - ITEM_PADDING - CLOSE_WIDTH - CLOSE_WIDTH,
				itemBounds.Height - 2 * ITEM_PADDING
			);
		}

		/// <summary>
		/// Returns the first item, in list order, whose box contains the point, and reports whether
		/// the point is also on that item's close button.
		/// </summary>
		private TagControlItem HitTest( Point point, out bool onCloseButton )
		{
			foreach( TagControlItem item in m_items ) {
				if( GetItemBounds( item ).Contains( point ) ) {
					onCloseButton = GetCloseButtonBounds( item ).Contains( point );
					return item;
				}
			}
			onCloseButton = false;
			return null;
		}

		/// <summary>
		/// Lays out the items in the list.
		/// </summary>
		private void UpdateItemLayout()
		{
			if( m_inLayout ) return;
			m_inLayout = true;
			try {
				// Runs a second pass only when setting AutoScrollMinSize changed the client width,
				// for example by showing a vertical scroll bar, so that the wrapping uses the new
				// width.
				for( int loop = 0 ; loop < 2 ; loop++ ) {
					int clientWidth = this.ClientSize.Width;
					m_bounds.Clear();
					int x = ITEM_MARGIN;
					int y = ITEM_MARGIN;
					foreach( TagControlItem item in m_items ) {
						int textWidth = TextRenderer.MeasureText( item.Text, this.Font, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine ).Width + ITEM_EXTRA_WIDTH;
						// Wraps only when the box isn't first in its row, so a box wider than the
						// control still gets a row of its own. Example at width 200: boxes 90 wide
						// sit at x 3 and x 99, and a third box 50 wide would reach 248, so it
						// moves to x 3, y 28.
						if( x > ITEM_MARGIN && x + textWidth + ITEM_MARGIN > clientWidth ) {
							x = ITEM_MARGIN;
							y += ITEM_HEIGHT + ITEM_MARGIN + ITEM_MARGIN;
						}
						m_bounds[item] = new Rectangle( x, y, textWidth, ITEM_HEIGHT );
						x += textWidth + 2 * ITEM_MARGIN;
					}
					// The scroll height is the last row's bottom plus a margin, 50 in the example
					// above, or zero with no items; the width stays zero, so there is no
					// horizontal scrolling.
					int height = m_items.Count > 0 ? y + ITEM_HEIGHT + ITEM_MARGIN : 0;
					this.AutoScrollMinSize = new Size( 0, height );
					if( this.ClientSize.Width == clientWidth ) {
						break;
					}
				}
			}
			finally {
				m_inLayout = false;
			}
			this.Invalidate();
		}

		private void SetHot( TagControlItem item, bool onCloseButton )
		{
			// No item means no hot close button, and repainting happens only when the hot state
			// actually changes.
			onCloseButton = item != null && onCloseButton;
			if( item == m_hotItem && onCloseButton == m_hotCloseButton ) {
				return;
			}
			m_hotItem = item;
			m_hotCloseButton = onCloseButton;
			this.Invalidate();
		}

		/// <summary>
		/// Handles the ClientSizeChanged event.
		/// </summary>
		protected override void OnClientSizeChanged( EventArgs e )
		{
			base.OnClientSizeChanged( e );
			UpdateItemLayout();
		}

		/// <summary>
		/// Handles the FontChanged event.
		/// </summary>
		protected override void OnFontChanged( EventArgs e )
		{
			base.OnFontChanged( e );
			UpdateItemLayout();
		}

		/// <summary>
		/// Handles the MouseMove event.
		/// </summary>
		protected override void OnMouseMove( MouseEventArgs e )
		{
			base.OnMouseMove( e );
			TagControlItem hit = this.HitTest( e.Location, out bool onCloseButton );
			SetHot( hit, onCloseButton );
		}

		protected override void OnMouseLeave( EventArgs e )
		{
			base.OnMouseLeave( e );
			SetHot( null, false );
		}

		protected override void OnMouseClick( MouseEventArgs e )
		{
			base.OnMouseClick( e );
			if( e.Button != MouseButtons.Left ) {
				return;
			}
			TagControlItem item = this.HitTest( e.Location, out bool hitCloseButton );
			if( item == null || !hitCloseButton ) {
				return;
			}
			// Both events fire while the item is still in Items; Remove then drops it and raises
			// TagRemoved.
			ItemCloseClick?.Invoke( this, new TagControlItemEventArgs( item ) );
			item.OnCloseClick();
			Remove( item );
		}

		/// <summary>
		/// Handles the Paint event.
		/// </summary>
		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
			Graphics g = e.Graphics;
			using( Brush brushItemSelected = new SolidBrush( SystemColors.Control ) ) {
				using( Brush brushItemHot = new SolidBrush( SystemColors.ControlLight ) ) {
					using( Pen pen = new Pen( this.ForeColor ) ) {
						foreach( TagControlItem item in m_items ) {
							Rectangle itemRect = this.GetItemBounds( item );
							// Skips boxes outside the area being repainted.
							if( !itemRect.IntersectsWith( e.ClipRectangle ) ) continue;

							bool isHot = ( item == m_hotItem );
							Rectangle borderRect = itemRect;
							// Shrinks the rectangle by one pixel so the outline stays inside the
							// box.
							borderRect.Inflate( -1, -1 );
							using( GraphicsPath path = RoundedRectangle( borderRect ) ) {
								g.SmoothingMode = SmoothingMode.HighQuality;
								g.FillPath( isHot ? brushItemHot : brushItemSelected, path );
								g.DrawPath( pen, path );
								g.SmoothingMode = SmoothingMode.Default;
							}

							TextRenderer.DrawText(
								g,
								item.Text,
								this.Font,
								GetTextBounds( itemRect ),
								this.ForeColor,
								TextFormatFlags.HorizontalCenter | TEXT_FORMAT | TextFormatFlags.VerticalCenter
							);

							// The coloured close image shows only while the pointer is over this
							// item's close button; otherwise the inactive image is drawn.
							DrawZoomed( g, ( isHot && m_hotCloseButton ) ? s_closeImage : s_closeImageInactive, GetCloseButtonBounds( item ) );
						}
					}
				}
			}
		}

		private static void DrawZoomed(Graphics g, Image image, Rectangle bounds)
		{
			// Scales by the smaller ratio to keep the aspect ratio, then centres the result: for
			// example, a 16x16 image in 12x13 bounds is drawn 12x12 with half a pixel above and
			// below.
			var zoom = Math.Min(( float )bounds.Width / image.Width, ( float )bounds.Height / image.Height);
			var size = new SizeF(image.Width * zoom, image.Height * zoom);
			var p = new RectangleF(
				bounds.X + ((bounds.Width - size.Width) / 2),
				bounds.Y + ((bounds.Height - size.Height) / 2),
				size.Width, size.Height
			);

			g.DrawImage(image, p);
		}

		private static GraphicsPath RoundedRectangle( Rectangle r )
		{
			// Corner arcs use a square of up to 5 pixels, clamped to the rectangle's smaller side;
			// a zero or negative side falls back to a plain rectangle.
			int size = Math.Min( BORDER_RADIUS, Math.Min( r.Width, r.Height ) );
			GraphicsPath path = new GraphicsPath();
			if( size <= 0 ) {
				path.AddRectangle( r );
			}
			else {
				path.AddArc( r.Left, r.Top, size, size, 180, 90 );
				path.AddArc( r.Right - size, r.Top, size, size, 270, 90 );
				path.AddArc( r.Right - size, r.Bottom - size, size, size, 0, 90 );
				path.AddArc( r.Left, r.Bottom - size, size, size, 90, 90 );
				path.CloseFigure();
			}
			return path;
		}
	}
}
