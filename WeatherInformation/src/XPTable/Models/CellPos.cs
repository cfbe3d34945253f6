namespace XPTable.Models
{
	/// <summary>
	/// Identifies a cell within a <see cref="XPTable.Models.Table"/> control.
	/// </summary>
	[System.Serializable]
	public struct CellPos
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
		public static readonly CellPos Empty = new CellPos(-1, -1);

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
			// (-1, 4), which IsEmpty then reports as invalid.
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

			return (c.Row == this.Row && c.Column == this.Column);
		}

		/// <summary>
		/// Returns the hash code for this instace.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			// The column is shifted by 13 bits before the XOR, so (1, 0) and (0, 1) hash as 1 and
			// 8192 rather than colliding.
			return (this.Row ^ ((this.Column << 13) | (this.Column >> 19)));
		}

		/// <summary>
		/// Converts this <see cref="CellPos"/> to a human readable string.
		/// </summary>
		/// <returns>A string that represents this <see cref="CellPos"/>.</returns>
		public override string ToString()
		{
			// For row 2 and column 3 this gives "{Row = 2, Column = 3}".
			return "{Row = " + this.Row.ToString() + ", Column = " + this.Column.ToString() + "}";
		}

		/// <summary>
		/// Gets or sets the index of the row of the cell.
		/// </summary>
		public int Row
		{
			get { return this.row; }
			set { this.row = value; }
		}

		/// <summary>
		/// Gets or sets the index of the column of the cell.
		/// </summary>
		public int Column
		{
			get { return this.column; }
			set { this.column = value; }
		}

		/// <summary>
		/// Returns whether this <see cref="CellPos"/> has not been initialized to any of its valid values.
		/// </summary>
		/// <returns><c>true</c> if the row or the column of this <see cref="CellPos"/> is -1; otherwise <c>false</c>.</returns>
		public bool IsEmpty
		{
			get
		{
                // Either index at -1 makes the position invalid, e.g. (5, -1). Other negative
                // values such as -2 still count as valid here.
                if (Row == -1 ||
                    Column == -1)
                {
                    return true;
                }

                return false;
		}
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
			return (cp1.Row == cp2.Row && cp1.Column == cp2.Column);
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
