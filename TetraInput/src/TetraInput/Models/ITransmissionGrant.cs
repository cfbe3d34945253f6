/*
 * Timestamped transmit-grant report: talking party, call instance, grant and permission states,
 * and encryption.
 */
namespace TetraInput.Models;

public interface ITransmissionGrant : IATBase
{
	string TPI { get; }

	int CallConnectInstance { get; }

	TX_GRANT TxGrant { get; }

	TX_RQ_PERMISSION TxRequestPermission { get; }

	END_TO_END_ENCRYPTION EndToEndEncryption { get; }

	TPI_TYPE? TPIType { get; }
}
