/*
 * Builds a device record in one of two ways. It can read a 581-character line, decoding a numeric
 * address with a suffix and a trimmed description. It can also take three non-empty strings. The
 * getters return the stored values.
 */
using BosMon.Exceptions;
using System;

internal sealed class DeviceRecord : IDescribedEntry, INamedEntry, IRecord
{
    private string address;
    private string code;
    private string description;

    public DeviceRecord(string line)
    {
        if (String.IsNullOrEmpty(line))
        {
            throw new BosMonArgumentNullException();
        }

        if (line.Length != 581)
        {
            throw new BosMonArgumentException();
        }

        try
        {
            string suffix;

            // The low four bits of character 4 choose the suffix: values 1 to 4 each have their
            // own resource string, and any other value gets a default one.
            switch (line[4] & 15)
            {
                case 1:
                    suffix = ResourceStrings.GetString(401557004);
                    break;
                case 2:
                    suffix = ResourceStrings.GetString(401557044);
                    break;
                case 3:
                    suffix = ResourceStrings.GetString(401557052);
                    break;
                case 4:
                    suffix = ResourceStrings.GetString(401556667);
                    break;
                default:
                    suffix = ResourceStrings.GetString(401571729);
                    break;
            }

            // Characters 0, 1 and 2 form a 24-bit number, lowest byte first; character values 1, 2
            // and 0 give 513, which is padded to "0000513" before the suffix is added.
            int number = line[2] << 16 | line[1] << 8 | line[0];

            address = number.ToString().PadLeft(7, '0') + suffix;
            code = string.Empty;
            // Characters 8 to 57 hold the description; the code stays empty for records read this
            // way.
            description = line.Substring(8, 50).Trim();
        }
        catch (Exception)
        {
            // Any failure while decoding is reported as an argument exception.
            throw new BosMonArgumentException();
        }
    }

    public DeviceRecord(string address, string code, string description)
    {
        if (String.IsNullOrEmpty(address) || String.IsNullOrEmpty(code) || String.IsNullOrEmpty(description))
        {
            throw new BosMonArgumentNullException();
        }

        this.address = address;
        this.code = code;
        this.description = description;
    }

    public string GetAddress()
    {
        return address;
    }

    public string GetCode()
    {
        return code;
    }

    public string GetTitle()
    {
        return string.Empty;
    }

    public string GetDescription()
    {
        return description;
    }
}
