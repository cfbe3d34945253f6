using TetraInput.Models;
using TetraInput.Utils;

/// <summary>
/// Predstavlja zapis sa informacijama o stanju poziva koji je dodeljen nekom resursu.
/// </summary>
internal sealed class CallStatusRecord : BaseMessageHandler
{
    /// <summary>
    /// Every field is overwritten only when its position is present, so the optional ones keep
    /// whatever an earlier parse left in them; on a fresh instance they stay null.
    /// </summary>
    private int _resourceId;
    private CALL_STATUS _callStatus;
    private AI_SERVICE _aiService;
    private HOOK? _hook;
    private SIMPLEX? _simplex;
    private END_TO_END_ENCRYPTION? _endToEndEncryption;
    private COMMS_TYPE? _commsType;
    private int? _duration;
    private CALLED_PARTY_IDENTITY_TYPE? _calledPartyIdentityType;
    private string _calledSsi;
    private int? _sequence;

    /// <summary>
    /// Identifikator resursa na koji se zapis odnosi.
    /// </summary>
    public int GetResourceId()
    {
        return _resourceId;
    }

    /// <summary>
    /// Informacija o stanju poziva.
    /// </summary>
    public CALL_STATUS GetCallStatus()
    {
        return _callStatus;
    }

    /// <summary>
    /// Servis poziva.
    /// </summary>
    public AI_SERVICE GetAiService()
    {
        return _aiService;
    }

    /// <summary>
    /// Informacija o nacinu uspostavljanja poziva. Opciono polje.
    /// </summary>
    public HOOK? GetHook()
    {
        return _hook;
    }

    /// <summary>
    /// Informacija da li je poziv simplex ili duplex. Opciono polje.
    /// </summary>
    public SIMPLEX? GetSimplex()
    {
        return _simplex;
    }

    /// <summary>
    /// Informacija o tome da li poziv koristi end-to-end enkripciju ili ne. Opciono polje.
    /// </summary>
    public END_TO_END_ENCRYPTION? GetEndToEndEncryption()
    {
        return _endToEndEncryption;
    }

    /// <summary>
    /// Tip komunikacije. Opciono polje.
    /// </summary>
    public COMMS_TYPE? GetCommsType()
    {
        return _commsType;
    }

    /// <summary>
    /// Trajanje. Opciono polje.
    /// </summary>
    public int? GetDuration()
    {
        return _duration;
    }

    /// <summary>
    /// Informacija o tipu identiteta pozvane strane. Opciono polje.
    /// </summary>
    public CALLED_PARTY_IDENTITY_TYPE? GetCalledPartyIdentityType()
    {
        return _calledPartyIdentityType;
    }

    /// <summary>
    /// SSI pozvane strane. Opciono polje.
    /// </summary>
    public string GetCalledSsi()
    {
        return _calledSsi;
    }

    /// <summary>
    /// Redni broj. Opciono polje.
    /// </summary>
    public int? GetSequence()
    {
        return _sequence;
    }

    /// <inheritdoc/>
    public override string GetResponsePrefix() => StringTable.GetString2(444648900);

    /// <inheritdoc/>
    protected override string GetQueryCommand() => StringTable.GetString2(444647592);

    /// <inheritdoc/>
    protected override OperationStatus ParseText(string rawData)
    {
        // Fields arrive in a fixed order, so each value is identified only by its index in this
        // array.
        string[] strs = AtResponseBase.SplitTrimmed(rawData);

        // Fewer than three fields means a mandatory value is missing; the failed status is
        // returned before any field is touched.
        if(strs.Length < 3)
        {
            return FinishWith(true);
        }

        // int.Parse throws on a non-numeric field, so a malformed value ends the parse with an
        // exception rather than a failed status.
        _resourceId = int.Parse(strs[0]);
        // The cast does not check the enum range; an unknown code is stored as an unnamed enum
        // value.
        _callStatus = (CALL_STATUS) int.Parse(strs[1]);
        _aiService = (AI_SERVICE) int.Parse(strs[2]);

        // Each optional field is read only if all fields before it are present, so a record of
        // length n fills exactly the first n positions.
        if (strs.Length > 3)
        {
            _hook = (HOOK) int.Parse(strs[3]);
            if (strs.Length > 4)
            {
                _simplex = (SIMPLEX) int.Parse(strs[4]);
                if (strs.Length > 5)
                {
                    _endToEndEncryption = (END_TO_END_ENCRYPTION) int.Parse(strs[5]);
                    if (strs.Length > 6)
                    {
                        _commsType = (COMMS_TYPE) int.Parse(strs[6]);
                        if (strs.Length > 7)
                        {
                            _duration = int.Parse(strs[7]);
                            if (strs.Length > 8)
                            {
                                _calledPartyIdentityType = (CALLED_PARTY_IDENTITY_TYPE) int.Parse(strs[8]);
                                if (strs.Length > 9)
                                {
                                    // The identity type parsed at index 8 is always set by this
                                    // point, which is why .Value cannot throw here.
                                    _calledSsi = TsiUtils.GetSsi(strs[9],
                                        GetCalledPartyIdentityType().Value);
                                    if (strs.Length > 10)
                                    {
                                        // Index 10 is the last field read; any further fields are
                                        // ignored.
                                        _sequence = int.Parse(strs[10]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return FinishWith(false);
    }
}
