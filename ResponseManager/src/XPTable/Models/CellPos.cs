/*
 * Value type holding a row/column position in a table, with (-1, -1) meaning empty. Equality
 * compares both coordinates, and the hash mixes them so that swapped pairs differ.
 */
using System;

namespace XPTable.Models
{
	[Serializable()]
	internal struct CellPos
	{
		private int row;
		private int column;


		public CellPos(int row, int column)
		{
			this.row = row;
			this.column = column;
		}


		/// <summary>
		/// Sentinel for no position. IsEmpty is true only when both values are -1, so (-1, 3) is
		/// not empty.
		/// </summary>
		public static readonly CellPos Empty = new CellPos(-1, -1);


		/// <summary>
		/// Changes this value in place; called on a copy taken from a property or readonly field,
		/// it changes only the temporary.
		/// </summary>
		public void Offset(int dRow, int dCol)
		{
			this.row += dRow;
			this.column += dCol;
		}


		public override bool Equals(object o)
		{
			if (!(o is CellPos))
			{
				return false;
			}

			CellPos otherPos = (CellPos)o;

			return otherPos.Row() == this.Row() && otherPos.Column() == this.Column();
		}


		public override int GetHashCode()
		{
			// Rotates column left by 13 bits before the XOR: (1,2) gives 1 ^ 16384 = 16385 and
			// (2,1) gives 2 ^ 8192 = 8194.
			return (this.Row() ^ ((this.Column() << 13) | (this.Column() >> 19)));
		}


		public override string ToString()
		{
			return "{Row=" + this.Row().ToString() + ",Column=" + this.Column().ToString() + "}";
		}


		public int Row()
		{
			return this.row;
		}


		public void SetRow(int value)
		{
			this.row = value;
		}


		public int Column()
		{
			return this.column;
		}


		public void SetColumn(int value)
		{
			this.column = value;
		}


		public bool IsEmpty()
		{
			return (this.Row() == -1 && this.Column() == -1);
		}


		public static bool operator ==(CellPos left, CellPos right)
		{
			return left.Row() == right.Row() && left.Column() == right.Column();
		}


		public static bool operator !=(CellPos left, CellPos right)
		{
			return !(left == right);
		}
	}
}
