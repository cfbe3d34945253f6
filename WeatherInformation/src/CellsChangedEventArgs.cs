using System;
using System.Collections.Generic;

/// <summary>
/// A change of the poller's warning list. The poller names the kinds after its lists, the controller after
/// what they mean: warnings of newly observed cells (Add), new warnings (New), warnings of cells no longer
/// observed (Clear), warnings gone from the feed (Remove).
/// </summary>
internal sealed class CellsChangedEventArgs : EventArgs
{
	public enum CellChangeKind
	{
		Add = 0,
		New = 1,
		Clear = 2,
		Remove = 3,
		RemovedChangedObservedCells = Add,
		AddedChangedObservedCells = New,
		RemovedObservedCells = Clear,
		AddedObservedCells = Remove,
	}

	public CellsChangedEventArgs(CellChangeKind kind, List<WeatherWarning> warnings)
	{
		Kind = kind;
		Warnings = warnings;
	}

	public CellChangeKind Kind { get; }

	public List<WeatherWarning> Warnings { get; }
}
