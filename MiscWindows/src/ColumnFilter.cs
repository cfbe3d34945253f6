/*
 * Per-column value filter driven from a table header. ShowFilterDialog opens a dialog under the
 * clicked header and lists each distinct cell text of that column, with the currently allowed
 * values checked. On confirmation it stores the chosen values and tells the pane the filter
 * changed. IsCellIncluded then answers, for each cell, whether its text is among the stored
 * values; a null value list means no filter is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

sealed class ColumnFilter : FilterBase
{
    private List<string> filterValues;
    private ColumnBase table;

    public ColumnFilter(ColumnBase table)
    {
        SetTable(table);
        filterValues = null;
    }

    public ColumnBase Table()
    {
        return table;
    }

    public void SetTable(ColumnBase value)
    {
        table = value;
    }

    public bool HasFilter()
    {
        return filterValues != null;
    }

    /// <summary>
    /// No filter or no cell both count as included; otherwise the test is an exact, case-sensitive
    /// match on cell.Text.
    /// </summary>
    public bool IsCellIncluded(Cell2 cell)
    {
        if (filterValues == null)
            return true;

        if (cell == null)
            return true;

        return filterValues.Contains(cell.Text);
    }

    public void ShowFilterDialog(HeaderMouseEventArgs e)
    {
        FilterDialog dialog = CreateFilterDialog(e);
        FillFilterDialog(dialog, e.Column(), e.ColumnIndex());

        // Cancel leaves the existing filter untouched; any other result applies the dialog's
        // choice.
        if (dialog.ShowDialog() == DialogResult.Cancel)
            return;

        ApplyFilter(e, dialog);
    }

    private FilterDialog CreateFilterDialog(HeaderMouseEventArgs e)
    {
        FilterDialog result = new FilterDialog();

        Pane pane = e.Column();
        Rectangle rect = e.Bounds();

        // The header's bottom-left corner in screen coordinates, so the dialog opens just below
        // the clicked header.
        Point location = pane.PointToScreen(new Point(rect.Left, rect.Bottom));

        result.StartPosition = FormStartPosition.Manual;
        result.Location = location;

        return result;
    }

    private void FillFilterDialog(FilterDialog dialog, Pane pane, int columnIndex)
    {
        foreach (string value in GetDistinctValues(pane, columnIndex))
        {
            dialog.AddValue(value, IsValueChecked(value));
        }
    }

    public string[] GetDistinctValues(Pane pane, int columnIndex)
    {
        // Returns null, not an empty array, when the pane or its model is missing.
        if (pane?.Model == null) return null;

        List<string> values = new List<string>();

        foreach (object item in pane.Model.Rows)
        {
            Cell2 cell = ((ListRow)item).Cells[columnIndex];

            if (cell == null) continue;

            string text = cell.Text;
            // Keeps values in the order they first appear and drops repeats; rows with texts A, B,
            // A give [A, B].
            if (!values.Contains(text))
                values.Add(text);
        }

        return values.ToArray();
    }

    private bool IsValueChecked(string value)
    {
        // With no filter set, every value starts checked.
        if (filterValues == null)
            return true;

        return filterValues.Contains(value);
    }

    private void ApplyFilter(HeaderMouseEventArgs e, FilterDialog dialog)
    {
        // An inactive dialog clears the filter rather than storing a list of values.
        if (dialog.IsFilterActive())
            SetFilterValues(dialog.GetSelectedValues());
        else
            SetFilterValues(null);

        e.Column().OnFilterChanged(e);
    }

    public void SetFilterValues(IEnumerable<string> values)
    {
        if (values == null)
        {
            filterValues = null;
            return;
        }

        // Copies the values into a new list, so later changes to the source do not affect the
        // filter. An empty sequence gives an active filter that excludes every non-null cell.
        filterValues = new List<string>(values);
    }
}
