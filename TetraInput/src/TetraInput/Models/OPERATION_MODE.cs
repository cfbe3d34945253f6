/*
 * Operation modes passed to SwitchGroupAsync; None is the zero default.
 */
namespace TetraInput.Models;

public enum OPERATION_MODE
{
	None,
	TMO,
	DMO,
	DMORepeater,
	DMOGateway
}
