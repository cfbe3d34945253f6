using System;

namespace XPTable.Models
{
    /// <summary>
    /// Specifies the position of a cell.
    /// </summary>
    [Serializable()]
    internal struct CellPos 
    {
        /// <summary>
        /// Initializes a new instance of the CellPos class.
        /// </summary>
        /// <param name="row">The row index of the cell.</param>
        /// <param name="column">The column index of the cell.</param>
        public CellPos(int row, int column)
        {
            this.row = row;
            this.column = column;
        }

        /// <summary>
        /// Gets the cell position of an invalid cell.
        /// </summary>
        public static readonly CellPos Empty = new CellPos(-1, -1);

        /// <summary>
        /// Specifies a new relative position to the cell position.
        /// </summary>
        /// <param name="dr">The delta by which the row index should be incremented.</param>
        /// <param name="dc">The delta by which the column index should be incremented.</param>
        public void Offset(int dr, int dc) 
        {
            // There is no range check. (2,3).Offset(-3,0) gives row -1, which IsUnset then reports
            // as unset. Large deltas wrap silently under default unchecked arithmetic.
            this.row += dr;
            this.column += dc;
        }

        /// <summary>
        /// Determines whether an object is equal to the current CellPos instance.
        /// </summary>
        /// <param name="obj">The value to compare with the current CellPos instance.</param>
        /// <returns>true if the specified value is equal to the current instance; 
        /// otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Null and boxed values of any other type compare unequal.
            if (!(obj is CellPos))
                return false;

            CellPos cp = (CellPos) obj;

            return (cp.GetRow() == GetRow() && cp.GetColumn() == GetColumn());
        }

        /// <summary>
        /// Returns the hash code for the current CellPos instance.
        /// </summary>
        /// <returns>An integer representing the hash code for the current instance.</returns>
        public override int GetHashCode()
        {
            // The column is rotated left 13 bits, so swapped indices differ: (1,0) hashes to 1 and
            // (0,1) to 8192. Empty (-1,-1) hashes to -1 ^ -1 = 0.
            return (GetRow() ^ ((GetColumn() << 13) | (int) ((uint) GetColumn() >> 19)));
        }

        /// <summary>
        /// Gets a string representation of this cell position.
        /// </summary>
        /// <returns>String representing the current cell position.</returns>
        public override string ToString()
        {
            // For row 2 and column 3 this yields "CellPos { Row = 2, Column = 3 }".
            return "CellPos { Row = " + GetRow().ToString() + ", Column = " + GetColumn().ToString() + " }";
        }

        /// <summary>
        /// Gets the row index of the cell.
        /// </summary>
        public int GetRow()
        {
            return row; 
        }

        /// <summary>
        /// Sets the row index of the cell.
        /// </summary>
        public void SetRow(int value)
        {
            this.row = value; 
        }
    
        /// <summary>
        /// Gets the column index of the cell.
        /// </summary>
        public int GetColumn()
        {
            return column; 
        }

        /// <summary>
        /// Sets the column index of the cell.
        /// </summary>
        public void SetColumn(int value)
        {
            this.column = value; 
        }

        /// <summary>
        /// Indicates whether this CellPos instance has no valid row or column.
        /// </summary>
        public bool IsUnset()
        {
            // Either coordinate being exactly -1 is enough, so (3,-1) counts as unset. Other
            // negatives such as -2 do not.
            return GetRow() == -1 || GetColumn() == -1;
        }

        /// <summary>
        /// Determines whether two specified instances of CellPos are equal.
        /// </summary>
        /// <param name="cp1">The first CellPos instance to compare.</param>
        /// <param name="cp2">The second CellPos instance to compare.</param>
        /// <returns>true if the row and column indexes of cp1 and cp2 are equal; 
        /// otherwise, false.</returns>
        public static bool operator ==(CellPos cp1, CellPos cp2) 
        {
            // Compares both fields exactly, so (3,-1) != Empty even though both report IsUnset.
            // Use IsUnset to test validity.
            return (cp1.GetRow() == cp2.GetRow() && cp1.GetColumn() == cp2.GetColumn());
        }

        /// <summary>
        /// Determines whether two specified instances of CellPos are not equal.
        /// </summary>
        /// <param name="cp1">The first CellPos instance to compare.</param>
        /// <param name="cp2">The second CellPos instance to compare.</param>
        /// <returns>true if the row and column indexes of cp1 and cp2 are not equal; 
        /// otherwise, false.</returns>
        public static bool operator !=(CellPos cp1, CellPos cp2) 
        {
            return !(cp1 == cp2);
        }

        /// <summary>
        /// This is a mutable struct. A mutating call such as Offset on the static readonly Empty
        /// acts on a defensive copy, so Empty always stays (-1,-1).
        /// </summary>
        private int row;
        private int column;
    }
}
