/*
 * Air-interface service codes; the members up to Status13 take the implicit values 0 to 13.
 */
namespace TetraInput.Models;

public enum AI_SERVICE
{
	TETRASpeech,
	UnprotectedData7_2kBit,
	LowProtection4_8kBitShortInterleavingDepth1,
	LowProtection4_8kBitMediumInterleavingDepth4,
	LowProtection4_8kBitLongInterleavingDepth8,
	HighProtection2_4kBitShortInterleavingDepth1,
	HighProtection2_4kBitMediumInterleavingDepth4,
	HighProtection2_4kBitHighInterleavingDepth8,
	PacketData,
	SdsType1,
	SdsType2,
	SdsType3,
	SdsTL12,
	Status13,
	/// <summary>
	/// Explicit values restart the numbering here, so Status109 is 109, SDSTL138 is 138 and
	/// Status141 is 141.
	/// </summary>
	SdsTL108 = 108,
	Status109,
	SDSTL137 = 137,
	SDSTL138,
	SDSTL140 = 140,
	Status141,
	SDSTL230 = 230
}
