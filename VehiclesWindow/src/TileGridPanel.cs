/*
 * Lays out SlidingTogglePanel items as equal-width tiles in a TableLayoutPanel grid. Above the
 * grid is an optional caption bar with a title and a clear button, and a bottom-right grip lets
 * the user drag the panel to a new size. The panel and its ItemCollection share one list; every
 * edit through the collection asks the panel to re-lay out the grid, which fills the table column
 * by column. The column count comes from the width and the tile width, and width changes raise the
 * needRearrange flag, which callers clear once they have rearranged. SuspendLayoutUpdates holds
 * rearrangements back in pendingArrangement until ResumeLayoutUpdates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BosMon.Exceptions;

sealed internal class TileGridPanel : UserControl
{
    /// <summary>
    /// The single item list, shared by reference with the ItemCollection; its order decides which
    /// cell each item takes.
    /// </summary>
    private readonly List<SlidingTogglePanel> portItems;
    private readonly TileGridPanel.ItemCollection items;
    private bool m_showCaption;
    private string m_caption;
    private Label m_labelCaption;
    private PictureBox m_clearButton;
    /// <summary>
    /// Smallest height the grip drag may shrink the panel to; set from MinimumSize and recomputed
    /// by InternalRefreshMinimumHeight.
    /// </summary>
    private int m_titleHeight;
    private bool m_dragging;
    private bool m_resizeHorizontal;
    private bool m_resizeVertical;
    private bool m_isLocked;
    private bool m_hideCaption;
    private bool m_captionMouseOver;
    /// <summary>
    /// While true, each layout path sets pendingArrangement instead of touching the table.
    /// </summary>
    private bool suspendArrangement;
    private bool pendingArrangement;
    private int m_tileWidth;
    private int m_fixedWidth;
    /// <summary>
    /// Raised by RefreshMinimumWidth when the column count changes; whoever changed the width
    /// rearranges and then clears it.
    /// </summary>
    private bool needRearrange;

    private IComparer<SlidingTogglePanel> m_pcBoxControlCompare;

    private IContainer components;
    private PictureBox PicRedim;
    private TableLayoutPanel pnl_Container;
    private Panel pnl_main;
    private PictureBox btn_Clear;
    private Panel panel1;
    private Label lbl_Titre;
    private ImageList ImageListMenu;

    private int m_rowHeight = 25;
    private int m_savedWidth = 100;
    private int m_margin = 10;
    private Color m_borderColor = Color.Black;
    private Color m_captionBackColor = Color.White;
    private Color m_captionForeColor = Color.FromKnownColor(KnownColor.ControlText);
    private int m_borderLine = 1;
    /// <summary>
    /// Number of grid columns, never below 1, so the row count division in RearrangeItems cannot
    /// divide by zero.
    /// </summary>
    private int maximumColumnCount = 1;

    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check even
    /// when nobody has subscribed.
    /// </summary>
    private event MouseEventHandler ItemMouseClick = (sender, e) => { };

    private event EventHandler ToggleClick = (sender, e) => { };

    /// <summary>
    /// InitializeComponent must run first because it creates the child controls used below, and the
    /// list must exist before the collection that wraps it.
    /// </summary>
    public TileGridPanel()
    {
        this.InitializeComponent();
        this.portItems = new List<SlidingTogglePanel>();
        this.items = new TileGridPanel.ItemCollection(this, this.portItems);
        this.btn_Clear.Image = this.ImageListMenu.Images[0];
        // Shrinks the grip to 10 by 4 pixels and pins it to the bottom-right corner, where its
        // Bottom and Right anchors keep it during resizes.
        this.PicRedim.Size = new Size(10, 4);
        this.PicRedim.Location = new Point(this.Width - this.PicRedim.Width, this.Height - this.PicRedim.Height);
    }

    public TileGridPanel.ItemCollection GetItemCollection()
    {
        return this.items;
    }

    public int GetRowHeight()
    {
        return this.m_rowHeight;
    }

    /// <summary>
    /// Before the handle exists only the value is stored; the next RearrangeItems sees that the
    /// first row's height differs from it and rewrites every row.
    /// </summary>
    public void SetRowHeight(int value)
    {
        if (this.m_rowHeight == value)
            return;
        this.m_rowHeight = value;
        if (!this.IsHandleCreated)
            return;
        this.InternalRefreshRowHeight();
    }

    public Color GetBorderColor()
    {
        return this.m_borderColor;
    }

    public void SetBorderColor(Color value)
    {
        this.m_borderColor = value;
    }

    public int GetBorderWidth()
    {
        return this.m_borderLine;
    }

    /// <summary>
    /// Negative widths are rejected and zero is accepted; the new width only shows on the next
    /// paint, since nothing here invalidates the control.
    /// </summary>
    public void SetBorderWidth(int value)
    {
        if (value < 0)
            throw new BosMonArgumentException();
        this.m_borderLine = value;
    }

    public bool GetResizeHorizontal()
    {
        return this.m_resizeHorizontal;
    }

    public void SetResizeHorizontal(bool value)
    {
        if (this.m_resizeHorizontal == value)
            return;
        this.m_resizeHorizontal = value;
        if (!this.IsHandleCreated)
            return;
        this.RefreshResizeGripVisibility();
    }

    /// <summary>
    /// Setting the minimum size also resets the title height and the fixed width (the width taken
    /// by one column), then re-derives both when the handle exists.
    /// </summary>
    public override Size MinimumSize {
        get
        {
            return base.MinimumSize;
        }
        set
        {
            base.MinimumSize = value;
            var heightM = this.MinimumSize.Height;
            this.m_titleHeight = heightM;
            var widthM = this.MinimumSize.Width;
            this.m_fixedWidth = widthM;
            // The MinimumSize assignment inside InitializeComponent happens before a handle
            // exists, so it stops here and only the two fields are stored.
            if (!this.IsHandleCreated)
                return;
            this.InternalRefreshMinimumHeight();
            this.InternalRefreshMinimumWidth();
            if (!this.needRearrange)
                return;
            this.RearrangeItems();
            this.needRearrange = false;
        }
    }

    public int GetTileWidth()
    {
        return this.m_tileWidth;
    }

    /// <summary>
    /// Changing the tile width can change the column count; the grid is rebuilt only if
    /// RefreshMinimumWidth raised needRearrange.
    /// </summary>
    public void SetTileWidth(int value)
    {
        this.m_tileWidth = value;
        if (!this.IsHandleCreated)
            return;
        this.InternalRefreshMinimumWidth();
        if (!this.needRearrange)
            return;
        this.RearrangeItems();
        this.needRearrange = false;
    }

    public bool GetResizeVertical()
    {
        return this.m_resizeVertical;
    }

    public void SetResizeVertical(bool value)
    {
        if (this.m_resizeVertical == value)
            return;
        this.m_resizeVertical = value;
        if (!this.IsHandleCreated)
            return;
        this.RefreshResizeGripVisibility();
    }

    public bool GetIsLocked()
    {
        return this.m_isLocked;
    }

    public void SetIsLocked(bool value)
    {
        this.m_isLocked = value;
    }

    public string GetHeaderText()
    {
        return this.m_caption;
    }

    /// <summary>
    /// A new caption can show or hide the caption bar, which moves the grid and changes the minimum
    /// height, so both are refreshed in that order.
    /// </summary>
    public void SetHeaderText(string value)
    {
        if (this.m_caption == value)
            return;
        this.m_caption = value;
        this.InternalCaptionButtonArrangement();
        this.InternalRefreshMinimumHeight();
    }

    public bool GetShowHeader()
    {
        return this.m_showCaption;
    }

    public void SetShowHeader(bool value)
    {
        if (this.m_showCaption == value)
            return;
        this.m_showCaption = value;
        this.InternalCaptionButtonArrangement();
    }

    public bool GetHideHeaderWhenHovered()
    {
        return this.m_hideCaption;
    }

    public void SetHideHeaderWhenHovered(bool value)
    {
        if (this.m_hideCaption == value)
            return;
        this.m_hideCaption = value;
        this.InternalCaptionButtonArrangement();
    }

    public Font GetHeaderFont()
    {
        return this.lbl_Titre.Font;
    }

    public void SetHeaderFont(Font value)
    {
        if (this.lbl_Titre.Font == value)
            return;
        this.lbl_Titre.Font = value;
    }

    public Color GetTextColor()
    {
        return this.m_captionForeColor;
    }

    public void SetTextColor(Color value)
    {
        if (this.m_captionForeColor == value)
            return;
        this.m_captionForeColor = value;
        this.lbl_Titre.ForeColor = value;
    }

    public Color GetBackgroundColor()
    {
        return this.m_captionBackColor;
    }

    public void SetBackgroundColor(Color value)
    {
        if (this.m_captionBackColor == value)
            return;
        this.m_captionBackColor = value;
        this.lbl_Titre.BackColor = value;
        this.panel1.BackColor = value;
        this.btn_Clear.BackColor = value;
    }

    /// <summary>
    /// The menu is also given to the title label, which covers the caption bar, so a right-click on
    /// the caption opens the same menu.
    /// </summary>
    public override ContextMenu ContextMenu {
        get
        {
            return base.ContextMenu;
        }
        set
        {
            this.lbl_Titre.ContextMenu = value;
            base.ContextMenu = value;
        }
    }

    /// <summary>
    /// Pair with ResumeLayoutUpdates to batch many collection edits into a single rearrangement.
    /// </summary>
    public void SuspendLayoutUpdates() => this.suspendArrangement = true;

    /// <summary>
    /// Rearranges only if a layout request arrived while suspended; otherwise resuming does
    /// nothing.
    /// </summary>
    public void ResumeLayoutUpdates()
    {
        this.suspendArrangement = false;
        if (!this.pendingArrangement)
            return;
        this.RearrangeItems();
        this.pendingArrangement = false;
    }

    public void AddMouseClickListener(MouseEventHandler a) => this.ItemMouseClick += a;

    public void RemoveMouseClickListener(MouseEventHandler a) => this.ItemMouseClick -= a;

    public void AddToggleListener(EventHandler a) => this.ToggleClick += a;

    public void RemoveToggleListener(EventHandler a) => this.ToggleClick -= a;

    /// <summary>
    /// Returns the first item whose bounds hold the cursor, or null when none does.
    /// </summary>
    public SlidingTogglePanel FindItemUnderMouse()
    {
        // Item bounds are relative to the table that holds them, so the screen cursor position is
        // converted into the table's coordinates.
        Point point = this.pnl_Container.PointToClient(Control.MousePosition);
        foreach (SlidingTogglePanel boxControl in this.GetItemCollection())
        {
            if (boxControl.Bounds.Contains(point) && boxControl != null)
                return boxControl;
        }
        return null;
    }

    public IComparer<SlidingTogglePanel> GetSorter()
    {
        return this.m_pcBoxControlCompare;
    }

    public void SetSorter(IComparer<SlidingTogglePanel> value)
    {
        this.m_pcBoxControlCompare = value;
    }

    /// <summary>
    /// Only reorders the list, and does nothing without a sorter; table cells follow the new order
    /// on the next rearrangement.
    /// </summary>
    public void SortItems()
    {
        IComparer<SlidingTogglePanel> comparer = this.GetSorter();
        if (comparer == null)
            return;
        this.portItems.Sort(comparer);
    }

    /// <summary>
    /// Shows the caption bar when a title is set or the clear button should show, and places the
    /// grid panel just below the bar, down to the grip's top.
    /// </summary>
    private void InternalCaptionButtonArrangement()
    {
        int y = this.PicRedim.Location.Y;
        int margin = 0;
        // With hide-when-hovered set, the clear button appears only while the mouse is over the
        // panel.
        bool showClearButton = this.m_showCaption && (!this.m_hideCaption || this.m_captionMouseOver);
        bool showTitle = !string.IsNullOrEmpty(this.m_caption);
        if (showClearButton || showTitle)
        {
            this.panel1.Visible = true;
            margin = margin + this.panel1.Height;
            // Example: with the grip at Y 115 and a 20-pixel bar, the grid panel starts at Y 20
            // and is 95 pixels tall; without the bar it starts at 0 and is 115 tall.
            y = y - this.panel1.Height;
            this.lbl_Titre.Text = this.m_caption;
            this.lbl_Titre.ForeColor = this.m_captionForeColor;
            this.lbl_Titre.BackColor = this.m_captionBackColor;
            this.panel1.BackColor = this.m_captionBackColor;
            this.btn_Clear.BackColor = this.m_captionBackColor;
        }
        else
            this.panel1.Visible = false;
        this.btn_Clear.Visible = showClearButton;
        this.lbl_Titre.Visible = showTitle;
        this.pnl_main.Location = new Point(0, margin);
        this.pnl_main.Size = new Size(this.Width, y);
    }

    /// <summary>
    /// Rewrites every row's height and sizes the table to exactly its rows, for example 4 rows of
    /// 25 give 100 pixels; while suspended the full rearrangement is deferred instead.
    /// </summary>
    private void InternalRefreshRowHeight()
    {
        if (this.suspendArrangement)
        {
            this.pendingArrangement = true;
        }
        else
        {
            this.pnl_Container.SuspendLayout();
            try
            {
                foreach (RowStyle rowStyle in this.pnl_Container.RowStyles)
                    rowStyle.Height = (float)this.m_rowHeight;
                this.pnl_Container.Height = this.m_rowHeight * this.pnl_Container.RowCount;
            }
            finally
            {
                this.pnl_Container.ResumeLayout();
            }
        }
    }

    private void InternalRefreshDimensions()
    {
        if (this.suspendArrangement)
        {
            this.pendingArrangement = true;
        }
        else
        {
            this.RearrangeItems();
        }
    }

    /// <summary>
    /// Like the other refresh paths, a removal made during suspension is flagged as pending and laid
    /// out when updates resume.
    /// </summary>
    private void InternalRefreshArrangement()
    {
        if (this.suspendArrangement)
            this.pendingArrangement = true;
        else
            this.RearrangeItems();
    }

    /// <summary>
    /// Rebuilds the table's column and row styles only when their counts or the row height differ
    /// from what they should be, drops controls whose items have left the list, and then places
    /// each item in its cell.
    /// </summary>
    private void RearrangeItems()
    {
        if (this.suspendArrangement)
        {
            this.pendingArrangement = true;
        }
        else
        {
            this.pnl_Container.SuspendLayout();
            try
            {
                int count = this.portItems.Count;
                // Rows are rounded up: 5 items in 2 columns give 3 rows, and an empty list gives 0
                // rows, so all row styles are removed.
                int rowCount = (int)Math.Ceiling((double)count / (double)this.maximumColumnCount);
                float firstRowHeight = this.pnl_Container.RowStyles.Count == 0 ? 0f : this.pnl_Container.RowStyles[0].Height;
                // Integer division, so 3 columns get 33 percent each.
                float columnWidth = (float)(100 / this.maximumColumnCount);
                // The first row's height stands for all rows, since every row is written with the
                // same height.
                if (this.pnl_Container.ColumnCount != this.maximumColumnCount || this.pnl_Container.RowCount != rowCount || firstRowHeight != this.m_rowHeight)
                {
                    if (this.pnl_Container.ColumnCount != this.maximumColumnCount)
                    {
                        while (this.pnl_Container.ColumnStyles.Count > this.maximumColumnCount)
                            this.pnl_Container.ColumnStyles.RemoveAt(this.pnl_Container.ColumnStyles.Count - 1);
                        int index = 0;
                        while (index < this.pnl_Container.ColumnStyles.Count)
                        {
                            this.pnl_Container.ColumnStyles[index].Width = columnWidth;
                            ++index;
                        }
                        while (this.pnl_Container.ColumnStyles.Count < this.maximumColumnCount)
                            this.pnl_Container.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, columnWidth));
                        this.pnl_Container.ColumnCount = this.maximumColumnCount;
                    }
                    if (this.pnl_Container.RowCount != rowCount || firstRowHeight != this.m_rowHeight)
                    {
                        // Extra styles are trimmed from the end, the rest get the current height
                        // and missing ones are appended, so the styles match rowCount exactly.
                        while (this.pnl_Container.RowStyles.Count > rowCount)
                            this.pnl_Container.RowStyles.RemoveAt(this.pnl_Container.RowStyles.Count - 1);
                        int index = 0;
                        while (index < this.pnl_Container.RowStyles.Count)
                        {
                            this.pnl_Container.RowStyles[index].Height = (float)this.m_rowHeight;
                            ++index;
                        }
                        while (this.pnl_Container.RowStyles.Count < rowCount)
                            this.pnl_Container.RowStyles.Add(new RowStyle(SizeType.Absolute, (float)this.m_rowHeight));
                        this.pnl_Container.RowCount = rowCount;
                        // The table gets exactly its rows' height; the scrolling grid panel around
                        // it shows whatever does not fit.
                        this.pnl_Container.Height = this.m_rowHeight * this.pnl_Container.RowCount;
                    }
                }
                // Child controls whose items have left the list are dropped, so the table never holds
                // more controls than there are items.
                while (this.portItems.Count < this.pnl_Container.Controls.Count)
                    this.pnl_Container.Controls.Remove(this.pnl_Container.Controls.Cast<Control>().First(child => !this.portItems.Contains((SlidingTogglePanel)child)));
                // Items fill column by column: with 5 items in 3 rows and 2 columns, column 0
                // takes items 0 to 2 and column 1 takes items 3 and 4.
                int itemIndex = 0;
                for (int column = 0; column < this.maximumColumnCount; ++column)
                {
                    for (int row = 0; row < rowCount && itemIndex < count; ++itemIndex)
                    {
                        this.pnl_Container.GetControlFromPosition(99, row);
                        Control child = this.pnl_Container.GetControlFromPosition(column, row);
                        // A control is added only when the cell holds something else, so items
                        // already in place are left alone and do not flicker.
                        if (child != this.portItems[itemIndex])
                        {
                            this.pnl_Container.Controls.Add(this.portItems[itemIndex], column, row);
                            this.portItems[itemIndex].Dock = DockStyle.Fill;
                        }
                        ++row;
                    }
                }
            }
            finally
            {
                this.pnl_Container.ResumeLayout();
            }
        }
    }

    /// <summary>
    /// The minimum height is the grip height plus the visible title's height, never less than 10; a
    /// 4-pixel grip and a 20-pixel title give 24, and the panel grows if it is shorter.
    /// </summary>
    private void InternalRefreshMinimumHeight()
    {
        int height = 0;
        if (this.PicRedim.Visible)
            height = this.PicRedim.Height;
        if (this.lbl_Titre.Visible)
            height += this.lbl_Titre.Height;
        if (height < 10)
            height = 10;
        this.m_titleHeight = height;
        if (this.Height < height)
            this.Height = height;
    }

    private void InternalRefreshMinimumWidth()
    {
        this.RefreshMinimumWidth(this.Width);
    }

    /// <summary>
    /// Snaps a requested width to the fixed width plus a whole number of tiles and derives the
    /// column count from it.
    /// </summary>
    private void RefreshMinimumWidth(int width)
    {
        int width1 = width;
        // Below the fixed width the panel is clamped to that width and falls back to a single
        // column; a changed column count raises the flag to rearrange, as below.
        if (width1 < this.m_fixedWidth)
        {
            width1 = this.m_fixedWidth;
            if (this.maximumColumnCount != 1)
                this.needRearrange = true;
            this.maximumColumnCount = 1;
        }
        else if (this.m_tileWidth > 0)
        {
            // The 20-pixel slack rounds up widths close to the next tile. With fixed width 50 and
            // tile 100, a request of 230 gives (230-50+20)/100 = 2 extra tiles, so 3 columns and a
            // width of 250; a request of 229 gives 1 extra tile, so 2 columns and a width of 150.
            int wholeTiles = (width1 - this.m_fixedWidth + 20) / this.m_tileWidth;
            int columnCount = 1 + wholeTiles;
            width1 = this.m_fixedWidth + wholeTiles * this.m_tileWidth;
            if (columnCount != this.maximumColumnCount)
            {
                this.needRearrange = true;
                this.maximumColumnCount = columnCount;
            }
        }
        this.Width = width1;
    }

    protected void HandleItemMouse(object sender, MouseEventArgs e)
    {
    }

    protected override void OnHandleCreated(EventArgs a)
    {
        base.OnHandleCreated(a);
    }

    protected override void OnHandleDestroyed(EventArgs a)
    {
        base.OnHandleDestroyed(a);
    }

    /// <summary>
    /// The border is inset by its own width so its right and bottom edges fall inside the client
    /// area: at a width of 171 and a border of 1, the rectangle spans 0 to 170.
    /// </summary>
    protected override void OnPaint(PaintEventArgs a)
    {
        this.SetStyle(ControlStyles.UserPaint, true);
        base.OnPaint(a);
        // The border is drawn over the client area after the base paint (the Win32 window DC that
        // reached the non-client border is missing under Mono: its call threw on every paint).
        using (Graphics graphics = this.CreateGraphics())
        {
            Rectangle rect = new Rectangle(0, 0, this.ClientSize.Width - this.m_borderLine, this.ClientSize.Height - this.m_borderLine);
            Pen pen = new Pen(m_borderColor, (float)this.m_borderLine);
            graphics.DrawRectangle(pen, rect);
        }
    }

    private void this_VisibleChanged(object sender, EventArgs e)
    {
    }

    private void RefreshResizeGripVisibility()
    {
        this.PicRedim.Visible = this.m_resizeVertical || this.m_resizeHorizontal;
    }

    private void CaptionMouseUp(object a, MouseEventArgs e)
    {
    }

    private void CaptionMouseDown(object a, MouseEventArgs e)
    {
        this.ItemMouseClick(this, e);
    }

    private void ControlMouseDown(object a, MouseEventArgs e)
    {
        MouseButtons button = e.Button;
    }

    /// <summary>
    /// Dragging starts only if at least one resize direction is enabled.
    /// </summary>
    private void PicRedim_MouseDown(object sender, MouseEventArgs e)
    {
        this.m_dragging = this.m_resizeHorizontal || this.m_resizeVertical;
    }

    /// <summary>
    /// Applies any column change left over from the drag once the mouse button is released.
    /// </summary>
    private void PicRedim_MouseUp(object a, MouseEventArgs e)
    {
        this.m_dragging = false;
        if (!this.needRearrange)
            return;
        this.RearrangeItems();
        this.needRearrange = false;
    }

    /// <summary>
    /// The grip moves with the panel's bottom-right corner, so its Top or Left plus the mouse
    /// offset gives the new height or width in panel coordinates.
    /// </summary>
    private void PicRedim_MouseMove(object sender, MouseEventArgs e)
    {
        if (!this.m_dragging)
            return;
        if (this.m_resizeVertical)
        {
            // The new height is never below m_titleHeight, so the caption and grip stay visible.
            int num = this.PicRedim.Top + e.Y;
            if (num < this.m_titleHeight)
                num = this.m_titleHeight;
            this.Height = num;
        }
        if (!this.m_resizeHorizontal)
            return;
        // Horizontal dragging goes through the width snapping, so the panel jumps in tile steps
        // and re-lays out as soon as the column count changes.
        this.RefreshMinimumWidth(this.PicRedim.Left + e.X);
        if (!this.needRearrange)
            return;
        this.RearrangeItems();
        this.needRearrange = false;
    }

    private void StoreCurrentWidth(object a, EventArgs e) => this.m_savedWidth = this.Width;

    private void MyControl_Load(object a, EventArgs e)
    {
        this.RefreshResizeGripVisibility();
        this.InternalRefreshMinimumHeight();
    }

    /// <summary>
    /// Marks the mouse as over the panel; the caption is redrawn only when it is both shown and set
    /// to appear on hover.
    /// </summary>
    private void InteractiveComponent_MouseEnter(object a, EventArgs e)
    {
        this.m_captionMouseOver = true;
        if (!this.m_hideCaption || !this.m_showCaption)
            return;
        this.InternalCaptionButtonArrangement();
    }

    /// <summary>
    /// The two image list entries act as the clear button's normal and hover images; MouseLeave
    /// restores entry 0.
    /// </summary>
    private void cmdPortImport_MouseEnter(object a, EventArgs e) => this.btn_Clear.Image = this.ImageListMenu.Images[1];

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the caption bar, grid, grip and image list and wires their events. The MouseLeave
    /// handler rechecks whether the cursor is still inside the client area, because moving onto a
    /// child control also raises MouseLeave.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager componentResourceManager = new MissingResourceManager(typeof(TileGridPanel));
        this.pnl_Container = new TableLayoutPanel();
        this.pnl_main = new Panel();
        this.panel1 = new Panel();
        this.btn_Clear = new PictureBox();
        this.lbl_Titre = new Label();
        this.PicRedim = new PictureBox();
        this.ImageListMenu = new ImageList(this.components);
        this.pnl_main.SuspendLayout();
        this.panel1.SuspendLayout();
        ((ISupportInitialize)this.btn_Clear).BeginInit();
        ((ISupportInitialize)this.PicRedim).BeginInit();
        this.SuspendLayout();
        this.pnl_Container.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.pnl_Container.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.pnl_Container.ColumnCount = 1;
        this.pnl_Container.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        this.pnl_Container.Location = new Point(0, 0);
        this.pnl_Container.Name = "pnl_Container";
        this.pnl_Container.RowCount = 1;
        this.pnl_Container.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        this.pnl_Container.Size = new Size(171, 36);
        this.pnl_Container.TabIndex = 1;
        this.pnl_main.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.pnl_main.AutoScroll = true;
        this.pnl_main.Controls.Add(this.pnl_Container);
        this.pnl_main.Location = new Point(0, 20);
        this.pnl_main.Name = "Pnl_main";
        this.pnl_main.Size = new Size(172, 104);
        this.pnl_main.TabIndex = 2;
        this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.panel1.BackColor = Color.White;
        this.panel1.Controls.Add(this.btn_Clear);
        this.panel1.Controls.Add(this.lbl_Titre);
        this.panel1.Location = new Point(0, 0);
        this.panel1.Name = "panel1";
        this.panel1.Size = new Size(169, 20);
        this.panel1.TabIndex = 3;
        this.btn_Clear.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.btn_Clear.Cursor = Cursors.Hand;
        this.btn_Clear.Image = ImageResources2.GetBitmap02();
        this.btn_Clear.Location = new Point(155, 0);
        this.btn_Clear.Margin = new Padding(0);
        this.btn_Clear.Name = "cmdPortImport";
        this.btn_Clear.Size = new Size(13, 20);
        this.btn_Clear.SizeMode = PictureBoxSizeMode.CenterImage;
        this.btn_Clear.TabIndex = 0;
        this.btn_Clear.TabStop = false;
        this.btn_Clear.Click += (sender, e) => this.ToggleClick(this, e);
        this.btn_Clear.MouseEnter += new EventHandler(this.cmdPortImport_MouseEnter);
        this.btn_Clear.MouseLeave += (sender, e) => this.btn_Clear.Image = this.ImageListMenu.Images[0];
        this.lbl_Titre.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.lbl_Titre.BackColor = Color.White;
        this.lbl_Titre.Location = new Point(0, 0);
        this.lbl_Titre.Name = "lbl_Titre";
        this.lbl_Titre.Size = new Size(152, 20);
        this.lbl_Titre.TabIndex = 1;
        this.lbl_Titre.Text = string.Empty;
        this.lbl_Titre.TextAlign = ContentAlignment.MiddleCenter;
        this.lbl_Titre.MouseDown += new MouseEventHandler(this.CaptionMouseDown);
        this.lbl_Titre.MouseMove += (sender, e) => { };
        this.lbl_Titre.MouseUp += new MouseEventHandler(CaptionMouseUp);
        this.PicRedim.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.PicRedim.BackColor = Color.Transparent;
        this.PicRedim.Cursor = Cursors.SizeNWSE;
        this.PicRedim.Location = new Point(158, 115);
        this.PicRedim.Margin = new Padding(0);
        this.PicRedim.Name = "PicRedim";
        this.PicRedim.Size = new Size(12, 12);
        this.PicRedim.SizeMode = PictureBoxSizeMode.AutoSize;
        this.PicRedim.TabIndex = 0;
        this.PicRedim.TabStop = false;
        this.PicRedim.MouseDown += new MouseEventHandler(PicRedim_MouseDown);
        this.PicRedim.MouseMove += new MouseEventHandler(PicRedim_MouseMove);
        this.PicRedim.MouseUp += new MouseEventHandler(PicRedim_MouseUp);
        // the image stream's resource is not in the source: two blank images stand in for it
        this.ImageListMenu.Images.AddRange(new Image[] { new Bitmap(16, 16), new Bitmap(16, 16) });
        this.ImageListMenu.TransparentColor = Color.Transparent;
        this.ImageListMenu.Images.SetKeyName(0, "close.png");
        this.ImageListMenu.Images.SetKeyName(1, "closeblack.png");
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BorderStyle = BorderStyle.FixedSingle;
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.pnl_main);
        this.Controls.Add(this.PicRedim);
        this.DoubleBuffered = true;
        this.ForeColor = SystemColors.ControlText;
        this.MinimumSize = new Size(15, 15);
        this.Name = "BoxControlContainer";
        this.Size = new Size(171, 127);
        this.Load += new EventHandler(MyControl_Load);
        this.MouseDown += new MouseEventHandler(this.ControlMouseDown);
        this.MouseEnter += new EventHandler(this.InteractiveComponent_MouseEnter);
        this.MouseLeave += (sender, e) =>
        {
            Point pt = this.PointToClient(Control.MousePosition);
            Rectangle bounds = this.ClientRectangle;
            this.m_captionMouseOver = bounds.Contains(pt);
            if (!this.m_hideCaption || !this.m_showCaption)
                return;
            this.InternalCaptionButtonArrangement();
        };
        this.pnl_main.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        ((ISupportInitialize)this.btn_Clear).EndInit();
        ((ISupportInitialize)this.PicRedim).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// A list view over the panel's item list; adding or removing through it attaches or detaches
    /// the panel's label click handler and requests a layout refresh.
    /// </summary>
    public sealed class ItemCollection : IList<SlidingTogglePanel>, ICollection<SlidingTogglePanel>, IEnumerable<SlidingTogglePanel>, IEnumerable
    {
        private readonly TileGridPanel owner;
        private readonly List<SlidingTogglePanel> portItems;

        public ItemCollection(TileGridPanel a, List<SlidingTogglePanel> e)
        {
            this.owner = a;
            this.portItems = e;
        }

        public int Count {
            get
            {
                return this.portItems.Count;
            }
        }

        /// <summary>
        /// The setter replaces the entry directly: no click handler is attached or removed and no
        /// layout refresh runs.
        /// </summary>
        public SlidingTogglePanel this[int index] {
            get
            {
                return this.portItems[index];
            }
            set
            {
                this.portItems[index] = value;
            }
        }

        public SlidingTogglePanel GetByName(string a) => throw new InvalidOperationException("This method should not be called");

        /// <summary>
        /// With a sorter, the item goes before the first entry that compares greater, so equal
        /// items keep their order of arrival: adding 3 to [1,3,3,5] gives [1,3,3,3,5]. Null items
        /// are rejected.
        /// </summary>
        public void Add(SlidingTogglePanel item)
        {
            if (item == null)
                throw new ArgumentNullException();
            bool flag = false;
            if (this.owner.GetSorter() != null)
            {
                for (int index = 0; index < this.portItems.Count; ++index)
                {
                    if (this.owner.GetSorter().Compare(item, this.portItems[index]) < 0)
                    {
                        this.portItems.Insert(index, item);
                        flag = true;
                        break;
                    }
                }
            }
            if (!flag)
                this.portItems.Add(item);
            item.AddLabelMouseClick(new MouseEventHandler(this.owner.HandleItemMouse));
            this.owner.InternalRefreshDimensions();
        }

        /// <summary>
        /// The items are copied into an array first and then appended in their given order; the
        /// sorter is not consulted.
        /// </summary>
        public void AddRange(TileGridPanel.ItemCollection a)
        {
            if (a == null)
                throw new ArgumentNullException();
            SlidingTogglePanel[] controlArray = new SlidingTogglePanel[a.Count];
            a.CopyTo(controlArray, 0);
            foreach (SlidingTogglePanel portItem in a)
                portItem.AddLabelMouseClick(new MouseEventHandler(this.owner.HandleItemMouse));
            this.portItems.AddRange(controlArray);
            this.owner.InternalRefreshDimensions();
        }

        public void AddRange(SlidingTogglePanel[] a)
        {
            if (a == null)
                throw new ArgumentNullException();
            foreach (SlidingTogglePanel boxControl in a)
                boxControl.AddLabelMouseClick(new MouseEventHandler(this.owner.HandleItemMouse));
            this.portItems.AddRange(a);
            this.owner.InternalRefreshDimensions();
        }

        /// <summary>
        /// Every item's click handler is detached before the list is emptied, after which the
        /// arrangement refresh drops all table controls.
        /// </summary>
        public void Clear()
        {
            foreach (SlidingTogglePanel portItem in this.portItems)
                portItem.RemoveLabelMouseClick(new MouseEventHandler(this.owner.HandleItemMouse));
            this.portItems.Clear();
            this.owner.InternalRefreshArrangement();
        }

        public bool Contains(SlidingTogglePanel item)
        {
            if (item == null)
                throw new ArgumentNullException();
            return this.portItems.Contains(item);
        }

        public bool HasName(string a) => throw new InvalidOperationException("This method should not be called");

        public void CopyTo(SlidingTogglePanel[] controls, int index) => this.portItems.CopyTo(controls, index);

        public SlidingTogglePanel[] FindAllByName(string a, bool e) => throw new InvalidOperationException("This method should not be called");

        public int IndexOf(SlidingTogglePanel item)
        {
            if (item == null)
                throw new ArgumentNullException();
            return this.portItems.IndexOf(item);
        }

        public int IndexOfName(string a) => throw new InvalidOperationException("This method should not be called");

        public void Insert(int index, SlidingTogglePanel item)
        {
            if (item == null)
                throw new ArgumentNullException();
            this.portItems.Insert(index, item);
            item.AddLabelMouseClick(new MouseEventHandler(this.owner.HandleItemMouse));
            this.owner.InternalRefreshDimensions();
        }

        public void InsertNew(int index, string text, int value)
        {
            SlidingTogglePanel boxControl = new SlidingTogglePanel();
            this.portItems.Insert(index, boxControl);
            boxControl.AddLabelMouseClick(new MouseEventHandler(this.owner.HandleItemMouse));
            this.owner.InternalRefreshDimensions();
        }

        /// <summary>
        /// A new delegate for the same method and target compares equal to the one added, so the
        /// earlier subscription is found and removed; the handler is detached even when the item
        /// was not in the list.
        /// </summary>
        public bool Remove(SlidingTogglePanel item)
        {
            if (item == null)
                throw new ArgumentNullException();
            bool flag = this.portItems.Remove(item);
            item.RemoveLabelMouseClick(new MouseEventHandler(this.owner.HandleItemMouse));
            this.owner.InternalRefreshArrangement();
            return flag;
        }

        /// <summary>
        /// The handler is detached before removal because the index no longer refers to the item
        /// afterwards.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.portItems[index].RemoveLabelMouseClick(new MouseEventHandler(this.owner.HandleItemMouse));
            this.portItems.RemoveAt(index);
            this.owner.InternalRefreshArrangement();
        }

        public void ClearByName(string a) => throw new InvalidOperationException("This method should not be called");

        public bool IsReadOnly {
            get
            {
                return false;
            }
        }

        public bool IsFixedSize() => true;

        public object SyncRoot() => this;

        public bool IsSynchronized() => false;

        IEnumerator<SlidingTogglePanel> IEnumerable<SlidingTogglePanel>.GetEnumerator() => this.portItems.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.portItems.GetEnumerator();
    }
}
