/*
 * Two-state flag telling whether a call is clear or end-to-end encrypted.
 */
namespace TetraInput.Models;

public enum END_TO_END_ENCRYPTION
{
	Clear,
	Encrypted
}
