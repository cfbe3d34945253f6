/*
 * Holds an address, a code and a description for one entry, read either from a fixed-width text
 * line or from three given strings; the title is always empty.
 */
using System;
using BosMon.Exceptions;

internal sealed class ReportRecord : IDescribedEntry, INamedEntry, IRecord
{
    private string uid;
    private string code;
    private string description;

    public ReportRecord(string line)
    {
        if (string.IsNullOrEmpty(line))
        {
            throw new BosMonArgumentNullException();
        }

        // Only lines of exactly 323 characters are accepted; the address is characters 0 to 4 and
        // the description characters 5 to 48, both trimmed, while the rest of the line is ignored
        // and the code stays empty.
        if (line.Length != 323)
        {
            throw new BosMonArgumentException();
        }
        try
        {
            uid = line.Substring(0, 5).Trim();
            code = string.Empty;
            description = line.Substring(5, 44).Trim();
        }
        catch (Exception)
        {
            throw new BosMonArgumentException();
        }
    }

    public ReportRecord(string uid, string code, string description)
    {
        // Unlike the line constructor, this one rejects an empty code.
        if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(code) || string.IsNullOrEmpty(description))
        {
            throw new BosMonArgumentNullException();
        }
        this.uid = uid;
        this.code = code;
        this.description = description;
    }

    public string GetAddress() => uid;

    public string GetCode() => code;

    public string GetTitle() => string.Empty;

    public string GetDescription() => description;
}
