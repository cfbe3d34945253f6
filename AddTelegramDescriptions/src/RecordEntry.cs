/*
 * Holds an identifier, a label and a comment, either read from fixed columns of a 515-character
 * line or given directly as three non-empty strings.
 */
using BosMon.Exceptions;
using System;

internal sealed class RecordEntry : IRecord
{
    private string identifier;
    private string label;
    private string comment;

    public RecordEntry(string line)
    {
        if (String.IsNullOrEmpty(line))
        {
            throw new BosMonArgumentNullException();
        }

        if (line.Length != 515)
        {
            throw new BosMonArgumentException();
        }

        try
        {
            // Columns 0–7, 8–37 and 38–77 are taken and trimmed; the rest of the line is ignored.
            identifier = line.Substring(0, 8).Trim();
            label = line.Substring(8, 30).Trim();
            comment = line.Substring(38, 40).Trim();
        }
        catch (Exception)
        {
            throw new BosMonArgumentException();
        }
    }

    public RecordEntry(string identifier, string label, string comment)
    {
        if (String.IsNullOrEmpty(identifier) || String.IsNullOrEmpty(label) || String.IsNullOrEmpty(comment))
        {
            throw new BosMonArgumentNullException();
        }

        this.identifier = identifier;
        this.label = label;
        this.comment = comment;
    }

    public string GetIdentifier()
    {
        return identifier;
    }

    public string GetLabel()
    {
        return label;
    }

    /// <summary>
    /// Always returns an empty string.
    /// </summary>
    public string GetEmptyText()
    {
        return string.Empty;
    }

    public string GetComment()
    {
        return comment;
    }
}
