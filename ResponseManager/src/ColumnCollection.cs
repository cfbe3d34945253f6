/// <summary>
/// Column list of one ColumnModel. The preferred width, visible width and visible count are cached
/// and recalculated after every add, remove or clear, so the accessors never scan the list.
/// </summary>
internal sealed class ColumnCollection : System.Collections.CollectionBase {

    private ColumnModel columnModel;
    private int preferredWidth;
    private int visibleWidth;
    private int visibleCount;
    private int hoverIndex;

    #region Public Constructors

    /// <summary>
    /// The owner is required. A hover index of -1 means no column is hovered.
    /// </summary>
    public ColumnCollection(ColumnModel owner) {
        if (owner == null) {
            throw new System.ArgumentNullException(StringTable.bhu(1770930088));
        }
        columnModel = owner;
        preferredWidth = 0;
        visibleWidth = 0;
        visibleCount = 0;
        hoverIndex = -1;
    }

    #endregion Public Constructors
    #region Public Methods

    /// <summary>
    /// Widths are recalculated before the owner is notified, so handlers already see the new X
    /// positions. The returned list index is passed as both indices of the ColumnModelEventArgs.
    /// </summary>
    public int AddColumn(Column c) {
        if (c == null) {
            throw new System.ArgumentNullException(StringTable.bhu(1770930109));
        }

        int i = List.Add(c);
        RecalculateWidths(); // Recalculate Positions
        OnColumnAdded(new ColumnModelEventArgs(columnModel, c, i, i));

        return i;
    }

    public void AddColumns(Column[] columns) {
        if (columns == null) {
            throw new System.ArgumentNullException(StringTable.bhu(1770930120));
        }
        for (int i = 0; i < columns.Length; i++) {
            this.AddColumn(columns[i]);
        }
    }

    /// <summary>
    /// A column that is not in the collection is ignored.
    /// </summary>
    public void RemoveColumn(Column c) {
        int i = IndexOf(c); // Find the index of the column
        if (i != -1) {
            this.RemoveColumnAt(i);
        }
    }

    public void RemoveColumns(Column[] columns) {
        if (columns == null) {
            throw new System.ArgumentNullException(StringTable.bhu(1770930120));
        }
        for (int i = 0; i < columns.Length; i++) {
            this.RemoveColumn(columns[i]);
        }
    }

    /// <summary>
    /// An out-of-range index is ignored. The column is captured before RemoveAt because afterwards
    /// this[i] is the next column or null. Cell controls go first, while i still addresses this
    /// column in every row.
    /// </summary>
    public void RemoveColumnAt(int i) {
        if (i >= 0 && i < Count) {
            Column c = this[i]; // ColumnRemovedEventArgs needs reference

            RemoveCellControls(i); // Remove controls from row cells

            List.RemoveAt(i);
            RecalculateWidths(); // Recalculate Positions
            OnColumnRemoved(new ColumnModelEventArgs(columnModel, c, i, i)); // Notify parent ColumnModel and Table
        }
    }

    /// <summary>
    /// An empty collection returns without raising an event. A full clear raises one removal event
    /// with a null column and -1 indices.
    /// </summary>
    public void ClearColumns() {
        if (Count == 0) {
            return;
        }

        // Remove controls from row cells
        for (int i = 0; i < Count; i++) {
            RemoveCellControls(i);
            this[i].bjz(null);
        }

        Clear();

        // Explicitly set the InnerList's capacity to zero
        this.InnerList.Capacity = 0;
        RecalculateWidths(); // Recalculate Positions
        OnColumnRemoved(new ColumnModelEventArgs(columnModel, null, -1, -1));
    }

    /// <summary>
    /// For every row, takes the control held by the cell at column i and removes it from the
    /// Controls of the control reached through that cell. Cells without a ControlHolder, or with no
    /// control, are skipped.
    /// </summary>
    private void RemoveCellControls(int i) { // Remove the controls from the row cells
        for (int j = 0; j < columnModel.aosg8cNGREiVTqtdDu().csy(); j++) { // Iterate through the Rows
            GridCell cell = columnModel.aosg8cNGREiVTqtdDu().dph.dkw[j].dlc[i];
            if (cell.bnn() is ControlHolder) {
                // Remove the cell's control if applicable
                if ((cell.bnn() as ControlHolder).GetControl() != null) {
                    cell.bnp().akq().kswCVBoIOMkmbcwNKfu().Controls.Remove((cell.bnn() as ControlHolder).GetControl());
                }
            }
        }
    }

    /// <summary>
    /// Compares by reference and returns the first match, or -1.
    /// </summary>
    public int IndexOf(Column cm) { // Return the column index by ColumnModel object
        for (int i = 0; i < Count; i++) {
            if (this[i] == cm) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Exact, case-sensitive text match; the first match wins, or -1.
    /// </summary>
    public int IndexOf(string text) { // Return the column index by column text
        for (int i = 0; i < Count; i++) {
            if (this[i].Text == text) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Example with widths 50, 80 and 30, the middle one hidden: preferred width 160, X positions 0
    /// and 50, visible width 80, count 2. A hidden column keeps its previous X position.
    /// </summary>
    protected internal void RecalculateWidths() { // Recalculate Column widths and X positions
        int totalWidth = 0, currentXPos = 0, numColumns = 0;

        for (int i = 0; i < Count; i++) {
            totalWidth += this[i].Width; // Get total preferred width

            if (this[i].dmc == true) {
                this[i].bjx(currentXPos); // Set X position
                currentXPos += this[i].Width; // Update current X position
                numColumns++; // Keep track of the number of visible columns
            }
        }

        // Assign fields
        preferredWidth = totalWidth; // Preferred total width
        visibleWidth = currentXPos; // Total viewable width, current x position
        visibleCount = numColumns; // Number of visible columns
    }

    #endregion Public Methods
    #region Public Indexers

    /// <summary>
    /// Returns null instead of throwing when out of range; the text indexer depends on this when
    /// IndexOf gives -1.
    /// </summary>
    public Column this[int i] {
        get {
            if (i < 0 || i >= Count) {
                return null;
            }

            return List[i] as Column;
        }
    }

    public Column this[string text] {
        get {
            int i = this.IndexOf(text);
            return this[i];
        }
    }

    #endregion Public Indexers
    #region Accessors

    public ColumnModel Owner() { return columnModel; }
    internal int TotalWidth() { return preferredWidth; }
    internal int CheckedWidth() { return visibleWidth; }
    internal int CheckedCount() { return visibleCount; }
    internal int HoverIndex() { return hoverIndex; }

    #endregion Accessors
    #region Events

    protected void OnColumnAdded(ColumnModelEventArgs cme) {
        columnModel.__nbd6583da9e645dee3e6b5d5e(cme);
    }

    protected void OnColumnRemoved(ColumnModelEventArgs cme) {
        columnModel.__na97737c56a751b30bfeedb1b(cme);
    }

    #endregion Events

}
