/*
 * How a called party is addressed; TsiUtils maps each value to a parsing rule.
 */
namespace TetraInput.Models;

public enum CALLED_PARTY_IDENTITY_TYPE
{
	SSI,
	TSI,
	SNA,
	PABX,
	PSTN,
	ExtendedTSI
}
