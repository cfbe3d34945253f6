#region Using Statements

using System;

#endregion Using Statements

internal sealed class ColumnSorter : SorterBase {
    public override void Sort() { // Public method, just wraps the private one with extra parms.
        // An empty row list gives hi = -1, which the base case returns on.
        Sort(0, this.xo().dkw.Count - 1);
    }

    /// <summary>
    /// In-place merge sort with no buffer. When the right element comes first, rows i..j-1 shift
    /// one place right through xn, and that element is written at i; mid and j advance with them.
    /// Moves can grow quadratically.
    /// </summary>
    private void Sort(int lo, int hi) { // Actual implementation.
        if (this.xo() == null) {
            return;
        }

        if (lo >= hi) {
            return; // Base Case: Nothing to do
        }

        int i;
        int j;
        int mid = (lo + hi) / 2; // Divide the interval in 2
        Sort(lo, mid); // Sort the lower half
        Sort(mid + 1, hi); // Sort the upper half

        // Merge both lists
        for (i = lo, j = mid + 1; i <= mid && j <= hi;) {
            if (this.xl(this.xo().dkw[i], this.xo().dkw[j]) < 0) {
                i++;
            } else {
                GridRow c = this.xo().dkw[j];
                for (int k = j - 1; k >= i; k--) {
                    this.xn(k + 1, this.xo().dkw[k]);
                }
                this.xn(i, c);
                i++;
                mid++;
                j++;
            }
        }
    }
}
