using System;

namespace XPTable.Models
{
    /// <summary>
    /// Specifies the gaps between a cell's content and its borders.
    /// </summary>
    [Serializable(), System.ComponentModel.TypeConverter(typeof(CellPaddingConverter))]
    internal struct CellPadding 
    {
        /// <summary>
        /// Gets the cell padding where each side is 0 pixels wide.
        /// </summary>
        public static readonly CellPadding Empty = new CellPadding(0, 0, 0, 0);

        /// <summary>
        /// Initializes a new instance of the CellPadding class.
        /// </summary>
        /// <param name="left">The width of the left side of the cell.</param>
        /// <param name="top">The width of the top side of the cell.</param>
        /// <param name="right">The width of the right side of the cell.</param>
        /// <param name="bottom">The width of the bottom side of the cell.</param>
        public CellPadding(int left, int top, int right, int bottom)
        {
            // Values are stored exactly as given. The non-negative check exists only in the
            // setters, so the constructor accepts negatives.
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        /// <summary>
        /// Determines whether an object is equal to the current CellPadding instance.
        /// </summary>
        /// <param name="obj">The value to compare with the current CellPadding instance.</param>
        /// <returns>true if the specified value is equal to the current instance; 
        /// otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Null and boxed values of any other type compare unequal.
            if (!(obj is CellPadding))
                return false;

            // The is-check above guarantees this unboxing cast does not throw.
            CellPadding cp = (CellPadding) obj;

            return (cp.GetLeft() == GetLeft() && cp.GetTop() == GetTop() && cp.GetRight() == GetRight() && cp.GetBottom() == GetBottom());
        }

        /// <summary>
        /// Returns the hash code for the current CellPadding instance.
        /// </summary>
        /// <returns>An integer representing the hash code for the current instance.</returns>
        public override int GetHashCode()
        {
            // Top, right and bottom are rotated left by 13, 26 and 7 bits before the XOR. The uint
            // shift keeps the sign bit from smearing. Without rotation, (1,1,0,0) would hash to
            // 1^1 = 0, the same as Empty; with it the hash is 1 ^ 8192 = 8193. Equal paddings
            // always give equal hashes, as Equals requires.
            return (GetLeft() ^ ((GetTop() << 13) | (int) ((uint) GetTop() >> 19)) ^ ((GetRight() << 26) | (int) ((uint) GetRight() >> 6)) ^ ((GetBottom() << 7) | (int) ((uint) GetBottom() >> 25)));
        }

        /// <summary>
        /// Gets the left side width in pixels.
        /// </summary>
        public int GetLeft()
        {
            return left;
        }

        /// <summary>
        /// Sets the left side width in pixels.
        /// </summary>
        public void SetLeft(int value)
        {
            // Zero is accepted; any negative width throws ArgumentException and leaves the field
            // unchanged.
            if (value < 0)
                throw new ArgumentException("The specified value is negative.");
            left = value; 
        }

        /// <summary>
        /// Gets the right side width in pixels.
        /// </summary>
        public int GetRight()
        {
            return right;
        }

        /// <summary>
        /// Sets the right side width in pixels.
        /// </summary>
        public void SetRight(int value)
        {
            if (value < 0)
                throw new ArgumentException("The specified value is negative.");
            right = value; 
        }

        /// <summary>
        /// Gets the top side height in pixels.
        /// </summary>
        public int GetTop()
        {
            return top;
        }

        /// <summary>
        /// Sets the top side height in pixels.
        /// </summary>
        public void SetTop(int value)
        {
            if (value < 0)
                throw new ArgumentException("The specified value is negative.");
            top = value; 
        }

        /// <summary>
        /// Gets the bottom side height in pixels.
        /// </summary>
        public int GetBottom()
        {
            return bottom;
        }

        /// <summary>
        /// Sets the bottom side height in pixels.
        /// </summary>
        public void SetBottom(int value)
        {
            if (value < 0)
                throw new ArgumentException("The specified value is negative.");
            bottom = value; 
        }

        /// <summary>
        /// Indicates whether the value of this CellPadding instance is Empty.
        /// </summary>
        public bool IsEmpty()
        {
            // This is equivalent to comparing with CellPadding.Empty, because all four sides must
            // be 0.
            return GetLeft() == 0 && GetTop() == 0 && GetRight() == 0 && GetBottom() == 0;
        }

        /// <summary>
        /// Determines whether two specified instances of CellPadding are equal.
        /// </summary>
        /// <param name="cp1">The first CellPadding instance to compare.</param>
        /// <param name="cp2">The second CellPadding instance to compare.</param>
        /// <returns>true if the left, right, top and bottom dimensions of cp1 and cp2 
        /// are equal; otherwise, false.</returns>
        public static bool operator ==(CellPadding cp1, CellPadding cp2) 
        {
            // Compares the same four sides as Equals. Change both together, and GetHashCode with
            // them.
            return (cp1.GetLeft() == cp2.GetLeft() && cp1.GetTop() == cp2.GetTop() && cp1.GetRight() == cp2.GetRight() && cp1.GetBottom() == cp2.GetBottom());
        }

        /// <summary>
        /// Determines whether two specified instances of CellPadding are not equal.
        /// </summary>
        /// <param name="cp1">The first CellPadding instance to compare.</param>
        /// <param name="cp2">The second CellPadding instance to compare.</param>
        /// <returns>true if the left, right, top and bottom dimensions of cp1 and cp2 
        /// are not equal; otherwise, false.</returns>
        public static bool operator !=(CellPadding cp1, CellPadding cp2) 
        {
            return !(cp1 == cp2);
        }

        /// <summary>
        /// These are mutable fields in a struct. Calling a setter on a copy, such as a value
        /// returned from a property, does not change the original.
        /// </summary>
        private int left;
        private int right;
        private int top;
        private int bottom;
    }
}
