/*
 * Parses the comma list that follows the "VLT?" query into a version, a required simplex value and
 * several optional settings. Submit in the base class matches the query prefix and calls
 * ParseText. A short line is reported as a failure through FinishWith(true), so the closing empty
 * line ends the exchange with Fail. Each optional position that is missing or empty is stored as
 * null.
 */
using System;
using TetraInput.Models;
using TetraInput;
using BosMon.Exceptions;
using BosMon;
using BosMon.Log;

internal sealed class SettingsMessageParser : BaseMessageHandler
{
    #region -- Fields - Internal --
    #endregion

    #region -- Fields - Private --

    private Int32 version;
    private HOOK? hook;
    private SIMPLEX simplex;
    private AI_SERVICE? aiService;
    private END_TO_END_ENCRYPTION? endToEndEncryption;
    private COMMS_TYPE? commsType;
    private int? optionalValue;

    #endregion

    #region -- Properties - Public --

    public Int32 GetVersion()
    {
        return version;
    }

    private void SetVersion(Int32 value)
    {
        version = value;
    }

    public HOOK? GetHook()
    {
        return hook;
    }

    private void SetHook(HOOK? value)
    {
        hook = value;
    }

    public SIMPLEX GetSimplex()
    {
        return simplex;
    }

    private void SetSimplex(SIMPLEX value)
    {
        simplex = value;
    }

    public AI_SERVICE? GetAiService()
    {
        return aiService;
    }

    private void SetAiService(AI_SERVICE? value)
    {
        aiService = value;
    }

    public END_TO_END_ENCRYPTION? GetEndToEndEncryption()
    {
        return endToEndEncryption;
    }

    private void SetEndToEndEncryption(END_TO_END_ENCRYPTION? value)
    {
        endToEndEncryption = value;
    }

    public COMMS_TYPE? GetCommsType()
    {
        return commsType;
    }

    private void SetCommsType(COMMS_TYPE? value)
    {
        commsType = value;
    }

    public int? GetOptionalValue()
    {
        return optionalValue;
    }

    private void SetOptionalValue(int? value)
    {
        optionalValue = value;
    }



    #endregion




    #region -- Methods - Public --

    public override string GetResponsePrefix()
    {
        return "+CLVL:";
    }

    #endregion




    #region -- Methods - Protected --

    protected override string GetQueryCommand()
    {
        return "VLT?";
    }

    protected override OperationStatus ParseText(string text)
    {
        string[] parts;
        parts = AtResponseBase.SplitTrimmed(text);

        // The version, hook and simplex positions must exist; fewer than three fields marks the
        // handler faulted without throwing.
        if (parts.Length < 3)
        {
            return FinishWith(true);
        }

        // Version and simplex are parsed directly, so an empty or non-numeric value throws and
        // Submit's catch marks the handler faulted. Example: "1,,0" gives version 1, hook null,
        // simplex 0, and null for every later setting.
        SetVersion(Int32.Parse(parts[0]));
        
        int? value;
        value = ParseOptional(1, ref parts);

        if (value == null)
        {
            SetHook(null);
        }
        else
        {
            SetHook(((HOOK)value));
        }
        SetSimplex(((SIMPLEX)Int32.Parse(parts[2])));

        value = ParseOptional(3, ref parts);

        if (value == null)
        {
            SetAiService(null);
        }
        else
        {
            SetAiService(((AI_SERVICE)value));
        }

        value = ParseOptional(4, ref parts);
        
        if (value == null)
        {
            SetEndToEndEncryption(null);
        }
        else
        {
            SetEndToEndEncryption(((END_TO_END_ENCRYPTION)value));
        }

        value = ParseOptional(5, ref parts);

        if (value == null)
        {
            SetCommsType(null);
        }
        else
        {
            SetCommsType(((COMMS_TYPE)value));
        }

        // A seventh field, if present, is kept only as a plain nullable integer.
        SetOptionalValue(ParseOptional(6, ref parts));

        return FinishWith(false);
    }

    #endregion

    #region -- Methods - Private --

    /// <summary>
    /// Returns null when the index lies past the end of the list or the field is empty. Any other
    /// text must parse as an integer, or Int32.Parse throws.
    /// </summary>
    private static int? ParseOptional(int index, ref string[] parts)
    {
        if (index < parts.Length && parts[index].Length > 0)
        {
            return Int32.Parse(parts[index]);
        }

        return null;
    }

    #endregion


}
