using System;
using System.ComponentModel;

namespace XPTable.Models
{
	/// <summary>
	/// Represents the padding around a <see cref="Cell"/>.
	/// </summary>
	[TypeConverter(typeof(CellPaddingConverter))]
	[Serializable]
	public struct CellPadding
	{
		#region Class Data

		/// <summary>
		/// This is a mutable struct, so a setter changes only the copy it is called on. A padding
		/// read from elsewhere must be assigned back. Only the setters reject negative values; the
		/// constructor stores whatever it is given.
		/// </summary>
		private int left;
		private int right;
		private int top;
		private int bottom;

		/// <summary>
		/// Represents a CellPadding where all edges have no padding.
		/// </summary>
		public static readonly CellPadding Empty = new CellPadding(0, 0, 0, 0);
		
		#endregion

		#region Constructors
		
		/// <summary>
		/// Initializes a new instance of the CellPadding strucy.
		/// </summary>
		/// <param name="left">The cell padding of the left edge of the cell.</param>
		/// <param name="top">The cell padding of the top edge of the cell.</param>
		/// <param name="right">The cell padding of the right edge of the cell.</param>
		/// <param name="bottom">The cell padding of the bottom edge of the cell.</param>
		public CellPadding(int left, int top, int right, int bottom)
		{
			// Parameters arrive as left, top, right, bottom, which differs from the field order.
			// Callers must pass them in that order.
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
		
		#endregion

		/// <summary>
		/// Determines whether the specified <see cref="Object"/> is equal to this <see cref="CellPadding"/>.
		/// </summary>
		/// <param name="obj">The <see cref="Object"/> to compare with this <see cref="CellPadding"/>.</param>
		/// <returns><b>true</b> if all the member variables in the <see cref="Object"/> and the <see cref="CellPadding"/> are equal, otherwise <b>false</b>.</returns>
		public override bool Equals(object obj)
		{
			// Null, and boxed values of any other type, compare unequal.
			if (!(obj is CellPadding))
				return false;
            
			CellPadding c = (CellPadding)obj;

			if (c.GetLeft() == GetLeft() &&
				c.GetTop() == GetTop() &&
				c.GetRight() == GetRight() &&
				c.GetBottom() == GetBottom())
				return true;
            
			return false;
		}

		/// <summary>
		/// Returns a hash code based on the four Int32 member variables of this <see cref="CellPadding"/>.
		/// </summary>
		/// <returns>A hash code.</returns>
		public override int GetHashCode()
		{
			// Top, right and bottom are shifted by 13, 26 and 7 bits before the XOR, so equal
			// values on different edges do not cancel out. For example, all edges at 1 give 1 ^
			// 8192 ^ 67108864 ^ 128 = 67117185.
			return (GetLeft() ^ ((GetTop() << 13) | (GetTop() >> 19)) ^ ((GetRight() << 26) | (GetRight() >> 6)) ^ ((GetBottom() << 7) | (GetBottom() >> 25)));
		}

		/// <summary>
		/// Retrieves the cell padding of the left edge of the cell.
		/// </summary>
		/// <returns>The left cell padding.</returns>
		public int GetLeft()
		{
			return this.left;
		}

		/// <summary>
		/// Sets the cell padding of the left edge of the cell.
		/// </summary>
		/// <param name="left">The left cell padding.</param>
		public void SetLeft(int left)
		{
            // Zero is accepted. A negative value throws and leaves the field unchanged.
            if (left < 0)
            {
                throw new System.ArgumentException("The argument was out of the range of valid values.");
            }

			this.left = left;
		}

		/// <summary>
		/// Retrieves the cell padding of the right edge of the cell.
		/// </summary>
		/// <returns>The right cell padding.</returns>
		public int GetRight()
		{
			return this.right;
		}

		/// <summary>
		/// Sets the cell padding of the right edge of the cell.
		/// </summary>
		/// <param name="right">The right cell padding.</param>
		public void SetRight(int right)
		{
            if (right < 0)
            {
                throw new System.ArgumentException("The argument was out of the range of valid values.");
            }

			this.right = right;
		}

		/// <summary>
		/// Retrieves the cell padding of the top edge of the cell.
		/// </summary>
		/// <returns>The top cell padding.</returns>
		public int GetTop()
		{
			return this.top;
		}

		/// <summary>
		/// Sets the cell padding of the top edge of the cell.
		/// </summary>
		/// <param name="top">The top cell padding.</param>
		public void SetTop(int top)
		{
            if (top < 0)
            {
                throw new System.ArgumentException("The argument was out of the range of valid values.");
            }

			this.top = top;
		}

		/// <summary>
		/// Retrieves the cell padding of the bottom edge of the cell.
		/// </summary>
		/// <returns>The bottom cell padding.</returns>
		public int GetBottom()
		{
			return this.bottom;
		}

		/// <summary>
		/// Sets the cell padding of the bottom edge of the cell.
		/// </summary>
		/// <param name="bottom">The bottom cell padding.</param>
		public void SetBottom(int bottom)
		{
            if (bottom < 0)
            {
                throw new System.ArgumentException("The argument was out of the range of valid values.");
            }

			this.bottom = bottom;
		}

		/// <summary>
		/// Specifies whether this <see cref="CellPadding"/> empty, ie. if all the member variables return zero values.
		/// </summary>
		/// <returns><b>true</b> if all the member variables return zero value, otherwise <b>false</b>.</returns>
		public bool IsEmpty()
		{
                // This gives the same result as comparing with Empty.
                if (GetLeft() == 0 && 
                    GetTop() == 0 && 
                    GetRight() == 0 && 
                    GetBottom() == 0)
                {
                    return true;
                }

				return false;
		}

		/// <summary>
		/// Compares the same four edges as Equals, so == and Equals always agree.
		/// </summary>
		public static bool operator ==(CellPadding cp1, CellPadding cp2)
		{
			return (cp1.GetLeft() == cp2.GetLeft() &&
					cp1.GetTop() == cp2.GetTop() &&
					cp1.GetRight() == cp2.GetRight() &&
					cp1.GetBottom() == cp2.GetBottom());
		}

		public static bool operator !=(CellPadding cp1, CellPadding cp2)
		{
			return !(cp1 == cp2);
		}
	}
}
