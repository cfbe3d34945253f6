using System;
using BosMon.Data.Location;

namespace BosMon.Data.Processors {
	/// <summary>
	/// Last known positions by address; PositionModifiedEvent is raised when one changes.
	/// </summary>
	public interface IPositionEventProcessor : IEventProcessor {
		event EventHandler<PositionModifiedEventArgs> PositionModifiedEvent;

		bool TryGetPosition(string id, out Position position);
	}
}
