/*
 * Event callback signature that passes a sender and an integer identifier.
 */
namespace TetraInput;

public delegate void CellsInformationUpdateEventHandler(object sender, int id);
