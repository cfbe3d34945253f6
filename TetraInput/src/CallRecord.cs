using BosMon.Data;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using TetraInput.Models;

/// <summary>
/// A call record.
/// </summary>
internal sealed class CallRecord : ITetraTalkingData
{
    /// <summary>
    /// Object-level extensions that are part of a calling party information element.
    /// Might be empty but never null.
    /// </summary>
    private readonly ITelegramExtensionsCollection m_extensions = new TelegramExtensionsCollection();

    /// <summary>
    /// Object-level extensions that are part of a called party information element.
    /// Might be empty but never null.
    /// </summary>
    private readonly ITelegramExtensionsCollection m_extensionsInfoElement2 = new TelegramExtensionsCollection();

    /// <summary>
    /// Calling Party Identity type.
    /// </summary>
    private CALLING_PARTY_IDENTITY_TYPE m_callingPartyType;

    /// <summary>
    /// Calling Party Identity.
    /// </summary>
    private string m_callingPartyOpta;

    /// <summary>
    /// Called Party Identity type.
    /// </summary>
    private CALLED_PARTY_IDENTITY_TYPE m_calledPartyType;

    /// <summary>
    /// Call Priority.
    /// </summary>
    private int m_priority;

    /// <summary>
    /// Emergency flag.
    /// </summary>
    private bool m_emergencyFlag;

    /// <summary>
    /// Timestamp begin.
    /// </summary>
    private long m_timestampBegin;

    /// <summary>
    /// Timestamp end.
    /// </summary>
    private long m_timestampEnd;

    /// <summary>
    /// Calling Party, an 8 digit number.
    /// </summary>
    private string m_callingParty;

    /// <summary>
    /// Called Party, an 8 digit number.
    /// </summary>
    private string m_calledParty;

    /// <summary>
    /// Source ID of this data.
    /// </summary>
    private readonly int m_sourceId;

    /// <summary>
    /// Creates a new call record.
    /// </summary>
    /// <param name="sourceId">Source ID</param>
    public CallRecord(int sourceId)
    {
        m_sourceId = sourceId;
        // The details extension is registered at construction so every record carries it under the
        // same name returned by ExtensionName.
        CallingPartyExtensions[TelegramExtensionManager.GetExtIndex(StringTable.GetString2(444658507))] = new CallDetailsExtension(this);
    }

    #region ITetraTalkingData implementation

    /// <inheritdoc />
    public ITelegramExtensionsCollection CallingPartyExtensions
    {
        get { return m_extensions; }
    }

    /// <inheritdoc />
    public ITelegramExtensionsCollection CalledPartyExtensions
    {
        get { return m_extensionsInfoElement2; }
    }

    /// <inheritdoc />
    public CALLING_PARTY_IDENTITY_TYPE GetCallingPartyType()
    {
        return m_callingPartyType;
    }

    /// <inheritdoc />
    public void SetCallingPartyType(CALLING_PARTY_IDENTITY_TYPE type)
    {
        m_callingPartyType = type;
    }

    /// <inheritdoc />
    public string CallingOpta
    {
        get { return m_callingPartyOpta; }
    }

    /// <inheritdoc />
    public void SetCallingOpta(string opta)
    {
        m_callingPartyOpta = opta;
    }

    /// <inheritdoc />
    public CALLED_PARTY_IDENTITY_TYPE GetCalledPartyType()
    {
        return m_calledPartyType;
    }

    /// <inheritdoc />
    public void SetCalledPartyType(CALLED_PARTY_IDENTITY_TYPE type)
    {
        m_calledPartyType = type;
    }

    /// <inheritdoc />
    public int Priority
    {
        get { return m_priority; }
    }

    /// <inheritdoc />
    public void SetPriority(int priority)
    {
        m_priority = priority;
    }

    /// <summary>
    /// Gets the emergency flag.
    /// </summary>
    internal bool GetEmergencyFlag()
    {
        return m_emergencyFlag;
    }

    /// <summary>
    /// Sets the emergency flag.
    /// </summary>
    internal void SetEmergencyFlag(bool emergencyFlag)
    {
        m_emergencyFlag = emergencyFlag;
    }

    /// <inheritdoc />
    public bool IsEmergency()
    {
        // Priority 15 always counts as emergency; priority 3 counts only when the emergency flag
        // is set.
        return Priority == 15 || GetEmergencyFlag() && Priority == 3;
    }

    /// <inheritdoc />
    public string CalledParty
    {
        get { return m_calledParty; }
    }

    /// <inheritdoc />
    public void SetCalledParty(string calledParty)
    {
        // Called party must be exactly 8 digits; null or any other length throws and leaves the
        // stored value unchanged.
        if (!IsValidAddress(calledParty))
            throw new BosMonFormatException("CALLED_PARTY_ILLEGAL");

        m_calledParty = calledParty;
    }

    /// <inheritdoc />
    public string CallingParty
    {
        get { return m_callingParty; }
    }

    /// <inheritdoc />
    public void SetCallingParty(string callingParty)
    {
        // Same 8 digit rule as the called party; the stored value stays unchanged on failure.
        if (!IsValidAddress(callingParty))
            throw new BosMonFormatException(StringTable.GetString2(444658307));

        m_callingParty = callingParty;
    }

    /// <summary>
    /// Checks whether an address is an 8 digit number.
    /// </summary>
    public static bool IsValidAddress(string call)
    {
        // Null and any length other than 8 are rejected before the digit check.
        if (call == null || call.Length != 8)
            return false;

        return Converter.IsNumber(call);
    }

    /// <inheritdoc />
    public long UtcTimestampBegin
    {
        get { return m_timestampBegin; }
    }

    /// <inheritdoc />
    public void SetUtcTimestampBegin(long utcTimestampBegin)
    {
        // An end of zero counts as unset, so a begin may be set first; once an end is set, a later
        // begin is refused.
        if (m_timestampEnd > 0 && m_timestampEnd < utcTimestampBegin)
            throw new BosMonFormatException("LI_ILLEGAL_TIMESTAMP");

        m_timestampBegin = utcTimestampBegin;
    }

    /// <inheritdoc />
    public long UtcTimestampEnd
    {
        get { return m_timestampEnd; }
    }

    /// <inheritdoc />
    public void SetUtcTimestampEnd(long utcTimestampEnd)
    {
        // No zero exemption here: an end earlier than the set begin throws, and with begin still
        // zero any non-negative end is accepted.
        if (m_timestampBegin > utcTimestampEnd)
            throw new BosMonFormatException("LI_ILLEGAL_TIMESTAMP");

        m_timestampEnd = utcTimestampEnd;
    }

    /// <inheritdoc />
    public int SourceId
    {
        get { return m_sourceId; }
    }

    #endregion

    /// <summary>
    /// Details extension of a call record.
    /// </summary>
    private sealed class CallDetailsExtension : ITelegramDetailsExtension, ITelegramExtension, IBosMonSerializable
    {
        /// <summary>
        /// Associated call structure.
        /// </summary>
        private readonly CallRecord m_structure;

        public CallDetailsExtension(CallRecord structure)
        {
            m_structure = structure;
        }

        #region all business-relevant implementations of the interface

        /// <inheritdoc />
        public int SourceId
        {
            get { return m_structure.SourceId; }
        }

        /// <inheritdoc />
        public long Timestamp
        {
            // Begin ticks are read as UTC and shown in local time; a begin of zero gives the local
            // time of tick zero.
            get { return new DateTime(m_structure.UtcTimestampBegin, DateTimeKind.Utc).ToLocalTime().Ticks; }
        }

        /// <inheritdoc />
        public string Message
        {
            // Call records carry no message text.
            get { return string.Empty; }
        }

        /// <inheritdoc />
        public string Address
        {
            get { return m_structure.CallingParty; }
        }

        /// <inheritdoc />
        public string ExtensionName
        {
            get
            {
                return StringTable.GetString2(444658507);
            }
        }

        /// <inheritdoc />
        public bool StoreInStorage
        {
            // This extension is never written to storage, matching the empty serialization below.
            get { return false; }
        }

        /// <inheritdoc />
        public string GetFormattedAddress()
        {
            return m_structure.CallingParty;
        }

        /// <inheritdoc />
        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo options)
        {
        }

        /// <inheritdoc />
        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo options)
        {
            return null;
        }
        #endregion
    }
}
