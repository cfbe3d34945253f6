/*
 * A disposable telegram source that also exposes its SDS, device and cell-information handlers.
 */
using System;
using BosMon.Collections;
using BosMon.Data;

namespace TetraInput;

public interface ITetraPort : ITelegramSource, ISourceObservableItem, IObservableItem, IDisposable
{
	ITetraSdsHandler Sds { get; }

	ITetraDevice Device { get; }

	ICellsInformationHandler CellsInformation { get; }
}
