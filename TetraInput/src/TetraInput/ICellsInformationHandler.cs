/*
 * Contract with Start and Stop calls and an update event carrying ids.
 */
namespace TetraInput;

public interface ICellsInformationHandler
{
	event CellsInformationUpdateEventHandler CellsInformationUpdate;

	void Start();

	void Stop();
}
