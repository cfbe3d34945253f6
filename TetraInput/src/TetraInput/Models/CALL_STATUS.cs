/*
 * Call states that an incoming-call notification can report, from progressing to hang-time expiry.
 */
namespace TetraInput.Models;

public enum CALL_STATUS
{
	CallProgressing,
	CallQueued,
	CalledPartyPaged,
	CallContinue,
	HangTimeExpired
}
