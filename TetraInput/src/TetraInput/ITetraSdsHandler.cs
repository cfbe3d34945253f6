/*
 * Sends SDS text messages and numeric status values to a recipient asynchronously, and reports the
 * maximum SDS length either overall or for a given message type.
 */
using System.Threading;
using System.Threading.Tasks;
using TetraInput.Models;

namespace TetraInput;

public interface ITetraSdsHandler
{
	int GetMaxSdsLength();

	int GetMaxSdsLength(SDS_MESSAGE_TYPE messageType);

	Task SendMessageAsync(string recipient, CALLED_PARTY_IDENTITY_TYPE calledPartyIdentityType, SDS_MESSAGE_TYPE messageType, string message, CancellationToken cancellationToken);

	Task SendStatusAsync(string recipient, CALLED_PARTY_IDENTITY_TYPE calledPartyIdentityType, ushort status, CancellationToken cancellationToken);
}
