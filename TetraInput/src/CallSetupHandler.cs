/*
 * Parses an incoming SDS report in two steps: the line after the query prefix carries the header
 * fields, and the next line carries the hex payload. ParseText keeps an awaitingPayload flag
 * between the two calls. The header step leaves the exchange open through FinishWith, and the
 * payload step decodes the bytes by AI service and closes it with Succeed. An empty line right
 * after the header also closes the exchange, with no payload decoded.
 */
using BosMon;
using BosMon.Log;
using BosMon.Utils;
using System;
using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;

internal sealed class CallSetupHandler : BaseMessageHandler
{
    #region -- Fields - Private --

    TetraInput.Models.AI_SERVICE aiService;
    string address ,identity;
    CALLING_PARTY_IDENTITY_TYPE? callingPartyType;
    string ssi;
    CALLED_PARTY_IDENTITY_TYPE calledPartyType;
    string calledIdentity;
    END_TO_END_ENCRYPTION? endToEndEncryption = null;

    IMessageSink payload;
    /// <summary>
    /// True only between a parsed header line and the payload line that follows it.
    /// </summary>
    private bool awaitingPayload;


    #endregion



    #region -- Properties --
    public override string GetResponsePrefix()
    {
        // Used by ToString, so the text shows the sender address set by ParseFields; before a
        // header is parsed the address is null and adds nothing.
        return "+CTSDS:" + GetAddress() + "\n[Line2]\n";
    }

    public AI_SERVICE GetAiService()
    {
        return aiService;
    }

    private void SetAiService(AI_SERVICE value)
    {
        aiService = value;
    }

    public string GetAddress()
    {
        return address;
    }

    private void SetAddress(string value)
    {
        address = value;
    }

    public string GetIdentity()
    {
        return identity;
    }

    private void SetIdentity(string value)
    {
        identity = value;
    }

    public CALLING_PARTY_IDENTITY_TYPE? GetCallingPartyType()
    {
        return callingPartyType;
    }

    private void SetCallingPartyType(CALLING_PARTY_IDENTITY_TYPE? value)
    {
        callingPartyType = value;
    }

    public string GetReplyAddress()
    {
        return TsiUtils.GetReplyAddress(
            GetAddress(),
            GetIdentity());
    }

    public string GetSsi()
    {
        return ssi;
    }

    private void SetSsi(string value)
    {
        ssi = value;
    }

    public CALLED_PARTY_IDENTITY_TYPE GetCalledPartyType()
    {
        return calledPartyType;
    }

    private void SetCalledPartyType(CALLED_PARTY_IDENTITY_TYPE value)
    {
        calledPartyType = value;
    }

    public string GetCalledIdentity()
    {
        return calledIdentity;
    }

    private void SetCalledIdentity(string value)
    {
        calledIdentity = value;
    }

    public END_TO_END_ENCRYPTION? GetEndToEndEncryption()
    {
        return endToEndEncryption;
    }

    private void SetEndToEndEncryption(END_TO_END_ENCRYPTION? value)
    {
        endToEndEncryption = value;
    }

    public IMessageSink GetPayload()
    {
        return payload;
    }

    private void SetPayload(IMessageSink value)
    {
        payload = value;
    }

    #endregion


    protected override string GetQueryCommand()
    {
        return "CTSDS?";
    }

    protected bool ParseFields(string text)
    {
        int index = 0;
        var parts = AtResponseBase.SplitTrimmed(text);

        // Six fields are needed: AI service, calling identity, calling type, called identity,
        // called type, and a sixth stored as the called identity. A seventh field, if present and
        // non-empty, is the end-to-end encryption. With fewer than six fields, ParseText rejects
        // the line as not for this handler.
        if (parts.Length < 6)
        {
            return false;
        }

        SetAiService(((AI_SERVICE)Int32.Parse(parts[index++])));

        string callingIdentity = parts[index++];
        string callingType = parts[index++];
        string calledIdentityText = parts[index++];
        string calledType = parts[index++];
        string splitAddress;
        string splitIdentity;

        // An empty calling type is kept as null and passed as null to TsiUtils.SplitIdentity,
        // which splits the calling identity into address and identity.
        if (callingType.Length > 0)
        {
            SetCallingPartyType(((CALLING_PARTY_IDENTITY_TYPE)Int32.Parse(callingType)));
        }
        else
        {
            SetCallingPartyType(null);
        }
        
        TsiUtils.SplitIdentity(callingIdentity, GetCallingPartyType(), out splitAddress, out splitIdentity);

        SetAddress(splitAddress);
        SetIdentity(splitIdentity);
        // Unlike the calling type, the called type is required: an empty field throws, and Submit
        // then marks the handler faulted.
        SetCalledPartyType(((CALLED_PARTY_IDENTITY_TYPE)Int32.Parse(calledType)));

        SetSsi(TsiUtils.GetSsi(calledIdentityText, GetCalledPartyType()));

        SetCalledIdentity(parts[index++]);

        // When the seventh field is absent or empty, the encryption value is left unchanged, so it
        // stays null unless it was set earlier.
        if (parts.Length > 6 && parts[index].Length > 0)
        {
            SetEndToEndEncryption(((END_TO_END_ENCRYPTION)Int32.Parse(parts[index++])));
        }

        return true;
    }

    public void DecodePayload(string text)
    {
        // Hex text of odd length gets a trailing 0 so it converts to whole bytes: "ABC" becomes
        // "ABC0", which is two bytes.
        if ((text.Length % 2 != 0))
        {
            text += "0";
        }

        byte[] data = BosMon.Utils.Converter.HexToByte(text);

        // Status services decode to ShortAddress and SDS-TL services to MessageFrame. Any other
        // service is only logged, and the payload stays as it was.
        switch (GetAiService())
        {
            case AI_SERVICE.Status13:
            case AI_SERVICE.Status109:
            case AI_SERVICE.Status141:
                SetPayload(new ShortAddress(data));
                return;

            case AI_SERVICE.SdsTL12:
            case AI_SERVICE.SdsTL108:
            case AI_SERVICE.SDSTL137:
            case AI_SERVICE.SDSTL138:
            case AI_SERVICE.SDSTL140:
            case AI_SERVICE.SDSTL230:
                SetPayload(new MessageFrame(data));
                return;
        }


        BosMonLog.WriteLine(LogSeverity.Default, "Okänd AI Service", "", 
            string.Format("AI_SERVICE {0} blev tillhandatt.\r\nÖvergick till systemvariabler..", GetAiService()));
    }

    protected override OperationStatus ParseText(string text)
    {
        // Second call: this line is the payload, which is decoded before the exchange is closed
        // with Succeed.
        if (awaitingPayload)
        {
            awaitingPayload = false;
            DecodePayload(text);
            return Succeed();
        }

        if (ParseFields(text))
        {
            awaitingPayload = true;
            return FinishWith(false);
        }
        else
        {
            return RejectMessage();
        }
    }


}
