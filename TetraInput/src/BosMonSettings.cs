/*
 * Keeps serial-port and other input settings as private fields. It loads them from the storage of
 * the BosMonConfiguration base, saves them back, and exposes a get/set pair for each.
 * ReadConfiguration pulls every key and replaces non-positive timeouts and unparsable enum or code
 * values with defaults, and WriteConfiguration pushes every field back. Each setter updates its
 * field and at once writes that one key through WriteIfNotNull, using the same key and encoding as
 * WriteConfiguration. The BoolVariables, IntVariables and StringVariables tables give a default
 * per key for the base to merge. The GSSI list, parity and stop bits have their own text or
 * integer encodings here.
 */
using BosMon.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using BosMon.Prefs;
using TetraInput.Models;

/// <summary>
/// Accessor names do not match the keys they touch, for example SetSilent writes UseGPS and
/// SetReceiveAudio writes UseRelaxedNarrowOccupationRule, so always check the key inside the
/// setter.
/// </summary>
internal sealed class BosMonSettings : BosMon.Prefs.BosMonConfiguration
{
    /// <summary>
    /// Stored by member name through ToString and read back with Enum.TryParse, so renaming a
    /// member makes existing stored values fall back to AUTOMATIC.
    /// </summary>
    public enum RadioBrand { AUTOMATIC, MOTOROLA, SEPURA }
    /// <summary>
    /// Stored by name under the key WriteRXToGALSALIXMode; an unreadable value falls back to All.
    /// </summary>
    public enum ContactFilter { None, New, All }

    //переменные
    private int _EndpointId;
    /// <summary>
    /// These initial values repeat the defaults in the BoolVariables, IntVariables and
    /// StringVariables tables, so a changed default must be changed in both places.
    /// </summary>
    private bool _UseRX = true;
    private string _PortName = "COM1";
    private int _PortBaud = 38400;
    private string _PortMask = string.Empty;
    private Parity _PortParity = Parity.None;
    private StopBits _PortStopBits = StopBits.One;
    private bool _PortReconnect = false;
    private RadioBrand _PreferredParser = RadioBrand.AUTOMATIC;
    private ContactFilter _WriteRXToGALSALIX = ContactFilter.All;
    private bool _SQLEnabled = false;
    private int _SQLSignalLength = 0;
    private string _SQLRegEx = string.Empty;
    private bool _IsNotLinkedWithRig = false;
    private string _LinkedRigName = string.Empty;
    private OPERATION_MODE _OperationMode = OPERATION_MODE.TMO;
    private bool _ShowThisTab = false;
    private bool _ShowTESALine = false;
    private int _ResponseTimeout = 10000;
    private int _InfoTimeoutSec = 1000;
    private bool _ShowMainLineInApp = true;
    private bool _UseRelaxedNarrowOccupationRule = false;
    /// <summary>
    /// SetGssiList stores whatever it is given, including null, and WriteGssiAndModes turns null
    /// into an empty string.
    /// </summary>
    private GssiAndMode[] _RelaxedGssis = new GssiAndMode[0];
    private bool _AnswerToAck = true; // по умолчанию включен
    private bool _UseGPS = false; // по умолчанию выключен

    //конструкторы
    public BosMonSettings() : base() { _EndpointId = Misc.CreateUID(); }
    /// <summary>
    /// Here _EndpointId stays 0 until ReadConfiguration loads it.
    /// </summary>
    public BosMonSettings(IBosMonConfigurationStorage Storage) : base(Storage) { }

    //основные методы
    public override void ReadConfiguration()
    {
        // The base keys are read before this class's own keys.
        base.ReadConfiguration();
        _EndpointId = Storage.ReadInteger("EndpointId");
        _UseRX = Storage.ReadBoolean("UseRX");
        _PortName = Storage.ReadString("PortName");
        _PortReconnect = Storage.ReadBoolean("PortReconnect");
        _PortMask = Storage.ReadString("PortMask");
        _PortBaud = Storage.ReadInteger("PortBaud");
        _IsNotLinkedWithRig = Storage.ReadBoolean("IsNotLinkedWithRig");
        _LinkedRigName = Storage.ReadString("LinkedRigName");
        _SQLEnabled = Storage.ReadBoolean("SQLEnabled");
        _SQLSignalLength = Storage.ReadInteger("SQLSignalLength");
        _SQLRegEx = Storage.ReadString("SQLRegEx");
        _ShowThisTab = Storage.ReadBoolean("ShowThisTab");
        _ShowTESALine = Storage.ReadBoolean("ShowTESALine");
        _ShowMainLineInApp = Storage.ReadBoolean("ShowMainLineInApp");
        _InfoTimeoutSec = Storage.ReadInteger("InfoTimeoutSec");
        _ResponseTimeout = Storage.ReadInteger("ResponseTimeout");
        _UseRelaxedNarrowOccupationRule = Storage.ReadBoolean("UseRelaxedNarrowOccupationRule");
        // ParseGssis turns null or empty text into an empty array, so _RelaxedGssis is never null
        // after a read.
        _RelaxedGssis = ParseGssis(Storage.ReadString("RelaxedGssis"));
        _AnswerToAck = Storage.ReadBoolean("AnswerToAck");
        _UseGPS = Storage.ReadBoolean("UseGPS");

        // неустановленное значение приводим к разумному
        if (_InfoTimeoutSec <= 0)
        {
            // For example, a stored InfoTimeoutSec of 0 becomes 1000, and a ResponseTimeout of -5
            // becomes 10000.
            _InfoTimeoutSec = 1000;
        }
        if (_ResponseTimeout <= 0)
        {
            _ResponseTimeout = 10000;
        }

        // Only the exact text "DMO" gives DMO, so empty text or "dmo" gives TMO.
        _OperationMode = (Storage.ReadString("OperationMode") == "DMO") ? OPERATION_MODE.DMO : OPERATION_MODE.TMO;
        // Enum.TryParse without ignoreCase is case-sensitive, so "sepura" fails and falls back to
        // AUTOMATIC.
        if (!Enum.TryParse(Storage.ReadString("PreferredParser"), out _PreferredParser))
        {
            _PreferredParser = RadioBrand.AUTOMATIC;
        }
        if (!Enum.TryParse(Storage.ReadString("WriteRXToGALSALIXMode"), out _WriteRXToGALSALIX))
        {
            _WriteRXToGALSALIX = ContactFilter.All;
        }
        // The integer is the one ParityToCode wrote, and unknown codes become Parity.None.
        if (!TryParseParity(Storage.ReadInteger("PortParity"), out _PortParity))
        {
            _PortParity = Parity.None;
        }
        // Code 0 (StopBits.None) is not accepted and becomes One, as does any other unknown code.
        if (!TryParseStopBits(Storage.ReadInteger("PortStopBits"), out _PortStopBits))
        {
            _PortStopBits = StopBits.One;
        }
    }

    public override void WriteConfiguration()
    {
        // Base keys go first, then this class's keys, with the same names ReadConfiguration reads.
        base.WriteConfiguration();
        Storage.Write("PortName", _PortName);
        Storage.Write("UseRX", _UseRX);
        Storage.Write("EndpointId", _EndpointId);
        Storage.Write("PortMask", _PortMask);
        // Parity and stop bits are stored as their integer enum values so that TryParseParity and
        // TryParseStopBits can map them back.
        Storage.Write("PortParity", ParityToCode(_PortParity));
        Storage.Write("PortStopBits", StopBitsToCode(_PortStopBits));
        Storage.Write("PortBaud", _PortBaud);
        Storage.Write("UseRelaxedNarrowOccupationRule", _UseRelaxedNarrowOccupationRule);
        Storage.Write("ShowMainLineInApp", _ShowMainLineInApp);
        Storage.Write("PortReconnect", _PortReconnect);
        Storage.Write("PreferredParser", _PreferredParser.ToString());
        Storage.Write("WriteRXToGALSALIXMode", _WriteRXToGALSALIX.ToString());
        Storage.Write("SQLEnabled", _SQLEnabled);
        Storage.Write("SQLSignalLength", _SQLSignalLength);
        Storage.Write("SQLRegEx", _SQLRegEx);
        Storage.Write("IsNotLinkedWithRig", _IsNotLinkedWithRig);
        Storage.Write("LinkedRigName", _LinkedRigName);
        Storage.Write("OperationMode", _OperationMode.ToString());
        Storage.Write("ShowThisTab", _ShowThisTab);
        Storage.Write("ShowTESALine", _ShowTESALine);
        Storage.Write("ResponseTimeout", _ResponseTimeout);
        Storage.Write("InfoTimeoutSec", _InfoTimeoutSec);
        Storage.Write("AnswerToAck", _AnswerToAck);
        Storage.Write("UseGPS", _UseGPS); // сохраняем состояние
        // The GSSI list is written one entry per line, and ParseGssis splits on newlines as well
        // as commas.
        Storage.Write("RelaxedGssis", WriteGssiAndModes(_RelaxedGssis));
    }
    /// <summary>
    /// Both pairs are backed by the UseGPS and AnswerToAck fields and keys.
    /// </summary>
    public bool GetSilent() { return _UseGPS; }
    public void SetSilent(bool v) { _UseGPS = v; WriteIfNotNull("UseGPS", v); }
    public bool GetAutoConnect() { return _AnswerToAck; }
    public void SetAutoConnect(bool v) { _AnswerToAck = v; WriteIfNotNull("AnswerToAck", v); }

    public bool GetReceiveAudio() => _UseRelaxedNarrowOccupationRule;

    public void SetReceiveAudio(bool value)
    {
        _UseRelaxedNarrowOccupationRule = value;
        base.WriteIfNotNull("UseRelaxedNarrowOccupationRule", value);
    }

    public RadioBrand GetBrand() => _PreferredParser;

    public void SetBrand(RadioBrand value)
    {
        _PreferredParser = value;
        base.WriteIfNotNull("PreferredParser", value.ToString());
    }

    public ContactFilter GetContactFilter() => _WriteRXToGALSALIX;

    public void SetContactFilter(ContactFilter mode)
    {
        _WriteRXToGALSALIX = mode;
        base.WriteIfNotNull("WriteRXToGALSALIXMode", mode.ToString());
    }

    /// <summary>
    /// Backed by the SQLEnabled key.
    /// </summary>
    public bool GetVerbose() => _SQLEnabled;

    public void SetVerbose(bool value)
    {
        _SQLEnabled = value;
        base.WriteIfNotNull("SQLEnabled", value);
    }

    public OPERATION_MODE GetOperationMode() => _OperationMode;

    public void SetOperationMode(OPERATION_MODE value)
    {
        _OperationMode = value;
        base.WriteIfNotNull("OperationMode", value.ToString());
    }

    public string GetRemarks() => _LinkedRigName;

    public void SetRemarks(string value)
    {
        _LinkedRigName = value;
        base.WriteIfNotNull("LinkedRigName", value);
    }

    /// <summary>
    /// Builds a per-profile file path under the application data folder from the port mask.
    /// </summary>
    public string BuildProfilePath()
    {
        string result;
        // A zero result from ParseConnectionSpec means the mask is used as it stands, and
        // otherwise its out value is used.
        if (Convert.ToInt32(ConnectionBase.ParseConnectionSpec(_PortMask, out result)) == 0)
        {
            result = _PortMask;
        }

        // Dots and colons become underscores, so the mask "a.b:c" gives
        // AppDataPath\a_b_c+tetra_input_v2.galsalix.
        result = result.Replace('.', '_').Replace(':', '_');
        return $"{BosMon.BosMonEnvironment.AppDataPath}\\{result}+tetra_input_v2.galsalix";
    }

    /// <summary>
    /// Backed by the IsNotLinkedWithRig key.
    /// </summary>
    public bool GetAutoStart() => _IsNotLinkedWithRig;

    public void SetAutoStart(bool value)
    {
        _IsNotLinkedWithRig = value;
        base.WriteIfNotNull("IsNotLinkedWithRig", value);
    }

    public bool GetLogToFile() => _ShowThisTab;

    public void SetLogToFile(bool value)
    {
        _ShowThisTab = value;
        base.WriteIfNotNull("ShowThisTab", value);
    }

    public bool GetShowTimestamps() => _ShowTESALine;

    public void SetShowTimestamps(bool value)
    {
        _ShowTESALine = value;
        base.WriteIfNotNull("ShowTESALine", value);
    }

    public int GetUid() => _EndpointId;

    public void SetUid(int value)
    {
        _EndpointId = value;
        base.WriteIfNotNull("EndpointId", value);
    }

    /// <summary>
    /// Backed by the UseRX key.
    /// </summary>
    public bool GetShowUi() => _UseRX;

    public void SetShowUi(bool value)
    {
        _UseRX = value;
        base.WriteIfNotNull("UseRX", value);
    }

    public bool GetKeepAlive() => _PortReconnect;

    public void SetKeepAlive(bool value)
    {
        _PortReconnect = value;
        base.WriteIfNotNull("PortReconnect", value);
    }

    public int GetBaudRate() => _PortBaud;

    public void SetBaudRate(int value)
    {
        _PortBaud = value;
        base.WriteIfNotNull("PortBaud", value);
    }

    public Parity GetParity() => _PortParity;

    public void SetParity(Parity parity)
    {
        _PortParity = parity;
        base.WriteIfNotNull("PortParity", ParityToCode(parity));
    }

    public StopBits GetStopBits() => _PortStopBits;

    public void SetStopBits(StopBits stopbits)
    {
        _PortStopBits = stopbits;
        base.WriteIfNotNull("PortStopBits", StopBitsToCode(stopbits));
    }

    /// <summary>
    /// Backed by the PortName key, whose default is "COM1".
    /// </summary>
    public string GetServerAddress() => _PortName;

    public void SetServerAddress(string value)
    {
        _PortName = value;
        base.WriteIfNotNull("PortName", value);
    }

    public int GetConnectTimeout() => _ResponseTimeout;

    public void SetConnectTimeout(int value)
    {
        // No range check is made here, so 0 or a negative value stays in effect until the next
        // ReadConfiguration replaces it with 10000.
        _ResponseTimeout = value;
        base.WriteIfNotNull("ResponseTimeout", value);
    }

    public int GetReadTimeout() => _InfoTimeoutSec;

    public void SetReadTimeout(int value)
    {
        // Like SetConnectTimeout, this is not checked until the next ReadConfiguration, which
        // turns a non-positive value into 1000.
        _InfoTimeoutSec = value;
        base.WriteIfNotNull("InfoTimeoutSec", value);
    }

    public string GetLabel() => _SQLRegEx;

    public void SetLabel(string value)
    {
        _SQLRegEx = value;
        base.WriteIfNotNull("SQLRegEx", value);
    }

    public int GetRetryCount() => _SQLSignalLength;

    public void SetRetryCount(int value)
    {
        _SQLSignalLength = value;
        base.WriteIfNotNull("SQLSignalLength", value);
    }

    /// <summary>
    /// Backed by the PortMask key, which BuildProfilePath turns into a file name.
    /// </summary>
    public string GetProfileName() => _PortMask;

    public void SetProfileName(string value)
    {
        _PortMask = value;
        base.WriteIfNotNull("PortMask", value);
    }

    public bool GetEnableCache() => _ShowMainLineInApp;

    public void SetEnableCache(bool value)
    {
        _ShowMainLineInApp = value;
        base.WriteIfNotNull("ShowMainLineInApp", value);
    }

    public GssiAndMode[] GetGssiList() => _RelaxedGssis;

    public void SetGssiList(GssiAndMode[] value)
    {
        // The array reference is kept as given, not copied.
        _RelaxedGssis = value;
        base.WriteIfNotNull("RelaxedGssis", WriteGssiAndModes(value));
    }

    private static string WriteGssiAndModes(IEnumerable<GssiAndMode> value)
    {
        if (value != null)
        {
            // Each entry becomes mode and GSSI joined by a colon, so {DMO,"100"} and {TMO,"200"}
            // give "DMO:100" and "TMO:200" joined with "\n"; any mode other than DMO is written as
            // TMO.
            return ArrayEx.Concat("\n", value.Select(x => (((x.Mode == OPERATION_MODE.DMO) ? "DMO" : "TMO") + ":" + x.Gssi)), true);
        }
        return string.Empty;
    }

    /// <summary>
    /// Null or empty input gives an empty array and never null. Empty comma or newline parts are dropped.
    /// </summary>
    public static GssiAndMode[] ParseGssis(string value)
    {
        if (value == null)
        {
            return new GssiAndMode[0];
        }

        // Both separators are accepted, and RemoveEmptyEntries drops blank parts such as those
        // from ",," or a trailing newline.
        string[] parts = value.Split(new char[2] { ',', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        // ToArray runs the lazy iterator once, so the result is a fixed array.
        return (from x in ReadGssiAndModesInternal(parts)
                select x).ToArray();
    }

    private static IEnumerable<GssiAndMode> ReadGssiAndModesInternal(string[] parts)
    {
        foreach (string item in parts)
        {
            // Empty pieces are dropped, so "DMO::7" still gives two parts.
            string[] array2 = item.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            // Entries without exactly two parts are skipped, for example "1234" or "DMO:12:34".
            if (array2.Length == 2)
            {
                // The first part is compared exactly with "DMO", and anything else, such as "X:5",
                // gives TMO with GSSI "5".
                yield return new GssiAndMode((array2[0] == "DMO") ? OPERATION_MODE.DMO : OPERATION_MODE.TMO, array2[1]);
            }
        }
    }

    /// <summary>
    /// This gives the System.IO.Ports values None 0, Odd 1, Even 2, Mark 3 and Space 4.
    /// </summary>
    public static int ParityToCode(Parity p)
    {
        return (int)p;
    }

    public static bool TryParseParity(int iparity, out Parity p)
    {
        // These cases match those numeric values, so TryParseParity(ParityToCode(p)) gives back
        // every Parity member.
        switch (iparity)
        {
            case 3:
                p = Parity.Mark;
                return true;
            case 0:
                p = Parity.None;
                return true;
            case 1:
                p = Parity.Odd;
                return true;
            case 2:
                p = Parity.Even;
                return true;
            case 4:
                p = Parity.Space;
                return true;
            default:
                p = Parity.None;
                return false;
        }
    }

    /// <summary>
    /// This gives the values None 0, One 1, Two 2 and OnePointFive 3.
    /// </summary>
    public int StopBitsToCode(StopBits a)
    {
        return (int)a;
    }

    public static bool TryParseStopBits(int i, out StopBits sb)
    {
        // Only codes 1, 2 and 3 are accepted, so a stored StopBits.None (0) reads back as One.
        switch (i)
        {
            case 1:
                sb = StopBits.One;
                return true;
            case 3:
                sb = StopBits.OnePointFive;
                return true;
            case 2:
                sb = StopBits.Two;
                return true;
            default:
                sb = StopBits.One;
                return false;
        }
    }


    //свойства
    public override TKeyVal<bool>[] BoolVariables
    {
        get
        {
            // These are the bool defaults for this class, added to the base table by Merge; the
            // ten keys match the bool keys that ReadConfiguration reads.
            return Merge(base.BoolVariables, new TKeyVal<bool>[10]
            {
                new TKeyVal<bool>("UseRX", true),
                new TKeyVal<bool>("PortReconnect", val: false),
                new TKeyVal<bool>("SQLEnabled", val: false),
                new TKeyVal<bool>("IsNotLinkedWithRig", val: false),
                new TKeyVal<bool>("ShowThisTab", val: false),
                new TKeyVal<bool>("ShowTESALine", val: false),
                new TKeyVal<bool>("ShowMainLineInApp", val: true),
                new TKeyVal<bool>("UseRelaxedNarrowOccupationRule", val: false),
                new TKeyVal<bool>("AnswerToAck", val: true),
                new TKeyVal<bool>("UseGPS", val: false)
            });
        }
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            // The EndpointId default calls Misc.CreateUID, so each read of this property can give
            // a different default id.
            return Merge(base.IntVariables, new TKeyVal<int>[7]
            {
                new TKeyVal<int>("PortParity", ParityToCode(Parity.None)),
                new TKeyVal<int>("PortStopBits", StopBitsToCode(StopBits.One)),
                new TKeyVal<int>("PortBaud", 38400),
                new TKeyVal<int>("EndpointId", Misc.CreateUID()),
                new TKeyVal<int>("SQLSignalLength", 0),
                new TKeyVal<int>("ResponseTimeout", 10000),
                new TKeyVal<int>("InfoTimeoutSec", 1000)
            });
        }
    }

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            // Enum defaults are written as member names, in the same form ToString produces and
            // Enum.TryParse reads.
            TKeyVal<string>[] array = new TKeyVal<string>[8];
            array[0] = new TKeyVal<string>("PortMask", string.Empty);
            array[1] = new TKeyVal<string>("PortName", "COM1");
            array[2] = new TKeyVal<string>("WriteRXToGALSALIXMode", "All");
            array[3] = new TKeyVal<string>("PreferredParser", "AUTOMATIC");
            array[4] = new TKeyVal<string>("SQLRegEx", string.Empty);
            array[5] = new TKeyVal<string>("OperationMode", "TMO");
            array[6] = new TKeyVal<string>("LinkedRigName", string.Empty);
            array[7] = new TKeyVal<string>("RelaxedGssis", string.Empty);
            return Merge(base.StringVariables, array);
        }
    }
}
