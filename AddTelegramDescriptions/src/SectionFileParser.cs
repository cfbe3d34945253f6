/*
 * Reads a sectioned text file and hands each data line of one named section to a subclass's
 * ParseLine, which can add records to the item list returned by GetItems. A line whose ParseLine
 * throws BosMonArgumentException is counted and skipped rather than stopping the read.
 * SetSectionName must be called before ReadFile.
 */
using System.Collections.Generic;
using System.IO;
using BosMon.Exceptions;

internal abstract class SectionFileParser : IItemStore
{
    private string sectionName;
    private int errorCount;
    private List<IRecord> items = new List<IRecord>();

    protected abstract void ParseLine(string line);

    public List<IRecord> GetItems()
    {
        return items;
    }

    public string GetSectionName()
    {
        return sectionName;
    }

    public void SetSectionName(string name)
    {
        sectionName = name;
    }

    public int GetSkippedCount()
    {
        return errorCount;
    }

    /// <summary>
    /// Reads the file at path; the section name must be set beforehand,
    /// otherwise it throws.
    /// </summary>
    public void ReadFile(string path)
    {
        StreamReader reader = null;
        string section = sectionName;
        bool enter = false;
        // The skip count restarts on every read, but ReadFile never clears items.
        errorCount = 0;

        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(section))
        {
            throw new BosMonArgumentNullException();
        }

        try
        {
            reader = new StreamReader(path);
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                // Empty lines are skipped here, before line[0] is read, which would throw on them.
                if (line.Length == 0)
                {
                    continue;
                }

                // A header switches reading on only when it equals the marker, the section name
                // and the closing string. Any other header switches it off, so only lines under
                // the matching header reach ParseLine.
                if (line.StartsWith(ResourceStrings.GetString(401562352)))
                {
                    if (line == (ResourceStrings.GetString(401562352) + section + ResourceStrings.GetString(401562360)))
                    {
                        enter = true;
                    }
                    else
                    {
                        enter = false;
                    }
                }
                else if (enter)
                {
                    char first = line[0];
                    // Only lines starting with a hex digit in either case, or with '*', are
                    // parsed; other lines in the section are dropped without being counted.
                    if ((first >= '0' && first <= '9') || (first >= 'a' && first <= 'f') || (first >= 'A' && first <= 'F') || first == '*')
                    {
                        try
                        {
                            ParseLine(line);
                        }
                        catch (BosMonArgumentException)
                        {
                            errorCount++;
                        }


                    }
                }
            }
        }
        finally
        {
            // Runs even when opening the file or ParseLine throws, so the file is always closed.
            if (reader != null) 
            { 
                reader.Close(); 
            }
        }
    }

}
