/*
 * Calling-party address kinds; value 2 is Reserved, where the called-party enum has SNA.
 */
namespace TetraInput.Models;

public enum CALLING_PARTY_IDENTITY_TYPE
{
	SSI,
	TSI,
	Reserved,
	PABX,
	PSTN,
	ExtendedTSI
}
