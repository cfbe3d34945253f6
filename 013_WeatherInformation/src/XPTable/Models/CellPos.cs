namespace XPTable.Models
{
	/// <summary>
	/// Identifies a cell within a <see cref="XPTable.Models.Table"/> control.
	/// </summary>
	[System.Serializable]
	internal struct CellPos
	{
		#region Class Data

		/// <summary>
		/// This is a mutable struct, so Offset and the setters change only this copy. A position
		/// stored elsewhere must be reassigned to pick up the change.
		/// </summary>
		private int row;
		private int column;

		/// <summary>
		/// Represents an invalid CellPos.
		/// </summary>
		public static readonly CellPos Invalid = new CellPos(-1, -1);

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the CellPos structure with the 
		/// specified row and column indexes.
		/// </summary>
		/// <param name="row">The zero-based index of the row of the specified cell.</param>
		/// <param name="column">The zero-based index of the column of the specified cell.</param>
		public CellPos(int row, int column)
		{
			// No range check is made here, so any negative value is stored as given.
			this.row = row;
			this.column = column;
		}

		#endregion
		
		/// <summary>
		/// Offsets this <see cref="CellPos"/> by the given amount.
		/// </summary>
		/// <param name="rowOffset">The number to offset the row value by.</param>
		/// <param name="columnOffset">The number to offset the column value by.</param>
		public void Offset(int rowOffset, int columnOffset)
		{
			// Offsets are added without bounds checks. For example, (2, 3) offset by (-3, 1) gives
			// (-1, 4), which IsInvalid then reports as invalid.
			this.row += rowOffset;
			this.column += columnOffset;
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is a <see cref="CellPos"/> and is equal to this <see cref="CellPos"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
		/// <returns><c>true</c> if the specified <see cref="System.Object"/> is a <see cref="CellPos"/> and is equal to this instance; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is CellPos))
				return false;

			CellPos c = (CellPos)obj;

			return (c.GetRow() == this.GetRow() && c.GetColumn() == this.GetColumn());
		}

		/// <summary>
		/// Returns the hash code for this instace.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			// The column is shifted by 13 bits before the XOR, so (1, 0) and (0, 1) hash as 1 and
			// 8192 rather than colliding.
			return (this.GetRow() ^ ((this.GetColumn() << 13) | (this.GetColumn() >> 19)));
		}

		/// <summary>
		/// Converts this <see cref="CellPos"/> to a human readable string.
		/// </summary>
		/// <returns>A string that represents this <see cref="CellPos"/>.</returns>
		public override string ToString()
		{
			// For row 2 and column 3 this gives "{Row = 2, Column = 3}".
			return "{Row = " + this.GetRow().ToString() + ", Column = " + this.GetColumn().ToString() + "}";
		}

		/// <summary>
		/// Gets the index of the row of the cell.
		/// </summary>
		/// <returns>The index or the row.</returns>
		public int GetRow()
		{
			return this.row;
		}

		/// <summary>
		/// Sets the index of the row of the cell.
		/// </summary>
		/// <param name="row">The index or the row.</param>
		public void SetRow(int row)
		{
			this.row = row;
		}

		/// <summary>
		/// Gets the index of the column of the cell.
		/// </summary>
		/// <returns>The index or the column.</returns>
		public int GetColumn()
		{
			return this.column;
		}

		/// <summary>
		/// Sets the index of the column of the cell.
		/// </summary>
		/// <param name="column">The index or the column.</param>
		public void SetColumn(int column)
		{
			this.column = column;
		}

		/// <summary>
		/// Returns whether this <see cref="CellPos"/> has not been initialized to any of its valid values.
		/// </summary>
		/// <returns><c>true</c> if the row or the column of this <see cref="CellPos"/> is -1; otherwise <c>false</c>.</returns>
		public bool IsInvalid()
		{
                // Either index at -1 makes the position invalid, e.g. (5, -1). Other negative
                // values such as -2 still count as valid here.
                if (GetRow() == -1 ||
                    GetColumn() == -1)
                {
                    return true;
                }

                return false;
		}

		/// <summary>
		/// Compares two <see cref="CellPos"/> structures.
		/// The result specifies whether the row and column indexes 
		/// of the two CellPos structures are equal.
		/// </summary>
		/// <param name="cp1">A <see cref="CellPos"/> structure.</param>
		/// <param name="cp2">A <see cref="CellPos"/> structure.</param>
		/// <returns><c>true</c> if the row and column member variables are equal; otherwise <c>false</c>.</returns>
		public static bool operator ==(CellPos cp1, CellPos cp2)
		{
			// This checks the same two fields as Equals, so == and Equals always agree.
			return (cp1.GetRow() == cp2.GetRow() && cp1.GetColumn() == cp2.GetColumn());
		}

		/// <summary>
		/// Compares two <see cref="CellPos"/> structures.
		/// The result specifies whether the row and column indexes 
		/// of the two CellPos structures are unequal.
		/// </summary>
		/// <param name="cp1">A <see cref="CellPos"/> structure.</param>
		/// <param name="cp2">A <see cref="CellPos"/> structure.</param>
		/// <returns><c>true</c> if the row and column member variables are unequal; otherwise <c>false</c>.</returns>
		public static bool operator !=(CellPos cp1, CellPos cp2)
		{
			return !(cp1 == cp2);
		}
	}
}
