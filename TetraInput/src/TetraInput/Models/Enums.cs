/*
 * Names the integer codes for registration state, short data message type and status, group scan
 * priority, party identity type and transmit control, with each member pinned to an explicit value
 * so that casting an integer code gives the matching name.
 */
namespace TetraInput.Models
{
    public enum REG_STAT
    {
        RegisteringOrSearchingNetworksAreAvailable = 0,
        RegisteredInHomeNetwork = 1,
        NotRegisteredNoNetworkAvailable = 2,
        SystemRejectNoOtherNetworkAvailable = 3,
        Unknown = 4,
        RegisteredInForeignNetwork = 5
    }

    public enum SDS_MESSAGE_TYPE
    {
        SIMPLE_MESSAGE = 0,
        TEXT_MESSAGE = 1,
        SIMPLE_IMMEDIATE_TEXTMESSAGE = 2,
        IMMEDIATE_TEXTMESSAGE = 3
    }

    /// <summary>
    /// No member has the value 6 or 7; casting those integers still compiles and runs but yields an
    /// unnamed value, for which Enum.IsDefined returns false.
    /// </summary>
    public enum SDS_STATUS
    {
        INCOMING_MESSAGE_STORED_AND_UNREAD = 0,
        INCOMING_MESSAGE_STORED_AND_READ = 1,
        OUTGOING_MESSAGE_STORED_AND_UNSENT = 2,
        OUTGOING_MESSAGE_STORED_AND_SENT = 3,
        OUTGOING_MESSAGE_SUCCESSFULLY_SENT = 4,
        OUTGOING_MESSAGE_TRANSMISSION_FAILED = 5,
        OUTGOING_MESSAGE_DELETED_AND_UNSENT = 8,
        OUTGOING_MESSAGE_DELETED_AND_SENT = 9
    }

    public enum SIMPLEX
    {
        Duplex = 0,
        Simplex = 1
    }

    public enum TETRA_GROUP_TYPE
    {
        NONE = 0,
        SELECT = 1,
        /// <summary>
        /// Scan priorities 1 to 6 sit at values 2 to 7, so the priority is the value minus one; for
        /// example, 4 maps to ScanPriority3.
        /// </summary>
        ScanPriority1 = 2,
        ScanPriority2 = 3,
        ScanPriority3 = 4,
        ScanPriority4 = 5,
        ScanPriority5 = 6,
        ScanPriority6 = 7
    }

    public enum TPI_TYPE
    {
        SSI = 0,
        TSI = 1,
        ExternalSubscriberNumber = 2,
        ExtendedTSI = 3
    }

    public enum TX_CONTINUE
    {
        DoNotContinue = 0,
        Continue = 1
    }

    public enum TX_GRANT
    {
        Granted = 0,
        NotGranted = 1,
        Queued = 2,
        GrantedToAnother = 3
    }

    public enum TX_RQ_PERMISSION
    {
        Allowed = 0,
        NotAllowed = 1
    }
}
