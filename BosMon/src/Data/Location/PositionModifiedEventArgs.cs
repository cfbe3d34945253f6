using System;

namespace BosMon.Data.Location {
	/// <summary>
	/// A position was modified; OldPosition is the one it replaced, or null.
	/// </summary>
	public class PositionModifiedEventArgs : EventArgs {
		public readonly Position OldPosition;
		public readonly Position Position;

		public PositionModifiedEventArgs(Position oldPosition, Position position) {
			OldPosition = oldPosition;
			Position = position;
		}
	}
}
