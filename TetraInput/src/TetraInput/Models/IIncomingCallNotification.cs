/*
 * Timestamped incoming-call report with the call instance, status, service and party addresses;
 * the identity types and the remaining call attributes are nullable, so any of them may be absent.
 */
namespace TetraInput.Models;

public interface IIncomingCallNotification : IATBase
{
	int CallConnectInstance { get; }

	CALL_STATUS CallStatus { get; }

	AI_SERVICE AIService { get; }

	string CallingParty { get; }

	CALLING_PARTY_IDENTITY_TYPE? CallingPartyType { get; }

	string CalledParty { get; }

	CALLED_PARTY_IDENTITY_TYPE? CalledPartyType { get; }

	HOOK? Hook { get; }

	SIMPLEX? Simplex { get; }

	END_TO_END_ENCRYPTION? EndToEndEncryption { get; }

	COMMS_TYPE? CommsType { get; }

	int? SlotsCodec { get; }

	int? Priority { get; }
}
