/*
 * Three access priority levels, from Low at zero through High to Emergency.
 */
namespace TetraInput.Models;

public enum ACCESS_PRIORITY
{
	Low,
	High,
	Emergency
}
