/// <summary>
/// Predstavlja zapis sa identifikatorom poziva i identifikatorom izvora.
/// </summary>
internal sealed class CallIdentityRecord : BaseMessageHandler
{
    private int _callId;
    private int _sourceId;

    /// <inheritdoc/>
    public override string GetResponsePrefix() => StringTable.GetString2(444648982);

    /// <inheritdoc/>
    protected override string GetQueryCommand() => StringTable.GetString2(444647774);

    /// <summary>
    /// Identifikator poziva.
    /// </summary>
    public int GetCallId()
    {
        return _callId;
    }

    /// <summary>
    /// Identifikator izvora.
    /// </summary>
    public int GetSourceId()
    {
        return _sourceId;
    }

    /// <inheritdoc/>
    protected override OperationStatus ParseText(string rawData)
    {
        // The two identifiers are read in fixed order: call first, source second.
        string[] strs = AtResponseBase.SplitTrimmed(rawData);

        // Fewer than two fields returns a failed status and leaves both identifiers unchanged.
        if(strs.Length < 2)
        {
            return FinishWith(true);
        }

        int index = 0;
        // Extra fields beyond the second are ignored; a non-numeric field makes int.Parse throw
        // instead of returning a status.
        _callId = int.Parse(strs[index++]);
        _sourceId = int.Parse(strs[index++]);

        return FinishWith(false);
    }
}
