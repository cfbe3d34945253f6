/*
 * Keeps one integer per port slot in a list and mirrors it to an optional BosMon configuration
 * storage under keys "COM0", "COM1" and so on. Given storage, the constructor registers the object
 * as template through ApplyTemplate, with defaults from StringVariables, and then reads the stored
 * values; without storage, slot i simply starts as i. The indexer, SetValues and SetStorage write
 * to the storage whenever one is attached.
 */
using BosMon;
using BosMon.Exceptions;
using BosMon.Prefs;
using System.Collections.Generic;

sealed class SelectedPorts : IBosMonConfigurationTemplate
{
    private List<int> selectedCOM;
    private int ports;
    private IBosMonConfigurationStorage configStorage;

    public SelectedPorts(int ports)
    {
        selectedCOM = new List<int>(ports);

        for (int i = 0; i < ports; i++)
        {
            selectedCOM.Add(i);
        }
        this.ports = ports;
        this.configStorage = null;
    }

    public SelectedPorts(int ports, IBosMonConfigurationStorage configStorage)
    {
        if (configStorage == null)
        {
            throw new BosMonArgumentNullException();
        }
        selectedCOM = new List<int>(ports);
        this.ports = ports;
        this.configStorage = configStorage;
        // The template is applied before LoadValues so the storage knows the COM keys and their
        // defaults before they are read.
        configStorage.ApplyTemplate(this);
        LoadValues();
    }

    /// <summary>
    /// The indexer is 1-based: this[1] is list slot 0. It writes under key "COM0", as
    /// LoadValues and SaveValues use keys "COM0" up to "COM" + (ports - 1).
    /// </summary>
    public int this[int i]
    {
        get
        {
            return selectedCOM[i - 1];
        }
        set
        {
            ValidateValue(value);
            selectedCOM[i - 1] = value;
            if (this.configStorage != null)
            {
                configStorage.Write("COM" + (i - 1), value);
            }
        }
    }

    public IBosMonConfigurationStorage GetStorage()
    {
        return this.configStorage;
    }

    public void SetStorage(IBosMonConfigurationStorage configStorage)
    {
        this.configStorage = configStorage;
        if (configStorage != null)
        {
            configStorage.ApplyTemplate(this);
            // Saving right after attaching makes the new storage hold the in-memory values,
            // replacing whatever it held under the same keys.
            SaveValues();
        }
    }

    public void LoadValues()
    {
        selectedCOM.Clear();

        for (int i = 0; i < ports; i++)
        {
            try
            {
                // A missing key throws BosMonArgumentException and adds no slot, so later values
                // move down one position and the list ends up shorter than ports.
                int value = this.configStorage.ReadInteger("COM" + i);
                // IsValidValue checks only the upper bound, so a stored 10000000 becomes 0 while a
                // negative stored value is kept.
                if (!IsValidValue(value))
                {
                    /* if stored entry is invalid 0 will be used */
                    value = 0;
                }
                selectedCOM.Add(value);
            }
            catch (BosMonArgumentException)
            {
                /* key not found, proceed to next valid key */
            }
        }
    }

    public void SaveValues()
    {
        for (int i = 0; i < ports; i++)
        {
            // Values are written as decimal strings, matching the string-typed defaults declared
            // in StringVariables.
            this.configStorage.Write("COM" + i, selectedCOM[i].ToString());
        }
    }

    public int[] GetValues()
    {
        return this.selectedCOM.ToArray();
    }

    public void SetValues(int[] validCOMPorts)
    {
        if (validCOMPorts.Length != ports)
        {
            throw new BosMonArgumentException("validCOMPorts erfordert precise " + ports + " Elemente!");
        }
        for (int i = 0; i < validCOMPorts.Length; i++)
        {
            // Each element is validated just before it is stored, so an invalid element throws
            // after earlier slots were already replaced and before anything is saved.
            ValidateValue(validCOMPorts[i]);
            selectedCOM[i] = validCOMPorts[i];
        }
        if (this.configStorage != null)
        {
            SaveValues();
        }
    }

    public static void ValidateValueText(string comPort)
    {
        // Text must be exactly seven characters; int.Parse throws a FormatException for
        // non-numeric text such as "COM1abc", while "-123456" passes.
        if (comPort.Length != 7)
        {
            throw new BosMonFormatException();
        }
        if (int.Parse(comPort) > 9999999)
        {
            throw new BosMonFormatException();
        }
    }

    public static bool IsValidValueText(string comPort)
    {
        if (comPort.Length != 7)
        {
            return false;
        }
        int number;
        if (!int.TryParse(comPort, out number))
        {
            return false;
        }
        if (number > 9999999)
        {
            return false;
        }
        return true;
    }

    public static void ValidateValue(int aComPort)
    {
        // Only values above 9999999 are rejected; zero and negative numbers pass.
        if (aComPort > 9999999)
        {
            throw new BosMonFormatException();
        }
    }

    public static bool IsValidValue(int aComPort)
    {
        if (aComPort > 9999999)
        {
            return false;
        }
        return true;
    }

    public TKeyVal<bool>[] BoolVariables
    {
        get { return null; }
    }

    public TKeyVal<int>[] IntVariables
    {
        get { return null; }
    }

    public TKeyVal<long>[] LongVariables
    {
        get { return null; }
    }

    public TKeyVal<string>[] StringVariables
    {
        get
        {
            // currentCOM runs one ahead of i, so key "COM" + i gets default text i + 1; ports = 3
            // yields COM0="1", COM1="2", COM2="3".
            int currentCOM = 0;
            TKeyVal<string>[] stringVariables = new TKeyVal<string>[ports];

            for (int i = 0; i < stringVariables.Length; i++)
            {
                currentCOM++;
                stringVariables[i] = new TKeyVal<string>("COM" + i, currentCOM.ToString("D"));
            }
            return stringVariables;
        }
    }

    public TKeyVal<bool>[] Sections
    {
        get { return null; }
    }
}
