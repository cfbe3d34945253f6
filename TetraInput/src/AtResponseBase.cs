/*
 * Shared base for AT command response handlers. It keeps a status code and begin/end timestamps in
 * UTC ticks. It also offers static helpers that classify reply lines, strip prefixes, split comma
 * lists, and turn fields into enums, registration status or group lists. Subclasses set the
 * timestamps through the protected setters, pass each reply line to TryDispatch or to the parsers,
 * and set the status code. The parsing helpers do not return a failure on malformed numbers; they
 * throw BosMonFormatException or the exceptions from int.Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BosMon.Exceptions;
using BosMon.Log;
using TetraInput.Models;
using TetraInput.Utils;

internal abstract class AtResponseBase
{
    private int index;
    /// <summary>
    /// Both timestamps are DateTime ticks (100 ns units) in UTC. They stay 0 until a subclass sets
    /// them.
    /// </summary>
    private long utcTimestampBegin;
    private long utcTimestampEnd;

    public int GetStatusCode()
    {
        return index;
    }

    public void SetStatusCode(int value)
    {
        index = value;
    }


    public long UtcTimestampBegin
    {
        get { return utcTimestampBegin; }
    }

    private void SetUtcTimestampBegin(long utcTimestamp)
    {
        utcTimestampBegin = utcTimestamp;
    }

    public long UtcTimestampEnd
    {
        get { return utcTimestampEnd; }
    }

    private void SetUtcTimestampEnd(long utcTimestamp)
    {
        utcTimestampEnd = utcTimestamp;
    }

    /// <summary>
    /// Lets subclasses record a tick value they already hold, rather than reading the current clock
    /// as MarkBeginNow does.
    /// </summary>
    protected void SetBeginTicks(long utcTimestamp)
    {
        SetUtcTimestampBegin(utcTimestamp);
    }

    protected void SetEndTicks(long utcTimestamp)
    {
        SetUtcTimestampEnd(utcTimestamp);
    }

    protected void MarkBeginNow()
    {
        SetUtcTimestampBegin(DateTime.UtcNow.Ticks);
    }

    protected void MarkEndNow()
    {
        SetUtcTimestampEnd(DateTime.UtcNow.Ticks);
    }

    /// <summary>
    /// Runs onOk for an exact "OK" line, and onUnsolicited for "ERROR" or a "+CME ERROR" line, then
    /// returns whether either matched. The OperationStatus the callbacks return is discarded, so
    /// they must record their outcome themselves. Any other line returns false and is left for the
    /// caller to parse.
    /// </summary>
    protected static bool TryDispatch(string cmdEcho, Func<OperationStatus> onOk, Func<OperationStatus> onUnsolicited)
    {
        if (IsOkResponse(cmdEcho))
        {
            onOk.Invoke();
            return true;
        }
        if (IsUnsolicitedLine(cmdEcho))
        {
            onUnsolicited.Invoke();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The final error results ("ERROR", "+CME ERROR: n"); other "+" lines are replies or reports, which the
    /// commands' prefixes and the report parsers take.
    /// </summary>
    protected static bool IsUnsolicitedLine(string line)
    {
        return line == "ERROR" || line.StartsWith("+CME ERROR");
    }

    /// <summary>
    /// This is an exact, case-sensitive match: "ok" or "OK " with a trailing space does not count.
    /// </summary>
    protected static bool IsOkResponse(string line)
    {
        return line.Equals("OK");
    }

    protected static bool IsEmpty(string response)
    {
        return 0 == response.Length;
    }

    protected static bool AreEqual(string response, string expected)
    {
        return response.Equals(expected);
    }

    /// <summary>
    /// Linear search that returns true at the first element equal to response. An empty array gives
    /// false.
    /// </summary>
    protected static bool AreEqual(string response, string[] expected)
    {
        string[] array = expected;
        for (int i = 0; i < array.Length; i++)
        {
            if (response.Equals(array[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>指定プレフィックスを除去して残りの本文を返します。不一致時は空文字列。</summary>
    protected static bool TryStripPrefix(string response, string prefix, out string message)
    {
        if (response.StartsWith(prefix))
        {
            message = response.Substring(prefix.Length);
            return true;
        }

        message = string.Empty;
        return false;
    }

    /// <summary>
    /// Maps "1" to false and "0" to true. Any other text, including a padded " 1", throws.
    /// </summary>
    protected static bool ParseYesNo(string data)
    {
        if (data == "1") return false;
        if (data == "0") return true;
        throw new BosMonFormatException("CRI terminal data must be 0 or 1");
    }

    /// <summary>
    /// Checks the number against the enum's declared values before casting. A number with no
    /// declared member therefore throws instead of yielding an unnamed enum value.
    /// </summary>
    protected static T ToEnum<T>(int number) where T : Enum
    {
        if (!Enum.IsDefined(typeof(T), number))
        {
            throw new BosMonFormatException("Incorrect value NUMBER");
        }

        return (T)Enum.ToObject(typeof(T), number);
    }

    /// <summary>
    /// Writes two error entries to the log: first a header line naming methodName, then the
    /// exception itself.
    /// </summary>
    protected static void LogError(string methodName, Exception ex)
    {
        BosMonLog.WriteLine(LogSeverity.Error, "Core", nameof(LogError), "Core.OutputExceptionメソッド内　" + methodName + " 発生したエラー-->");
        BosMonLog.WriteException(LogSeverity.Error, "Core", nameof(LogError), ex);
    }

    /// <summary>
    /// Removes every "+CTXT:" occurrence, not only a leading one, and then trims. It returns null
    /// instead of an empty string: "+CTXT: " gives null and "+CTXT: abc" gives "abc".
    /// </summary>
    protected static string NormalizeField(string response)
    {
        string txt = response.Replace("+CTXT:", string.Empty).Trim();
        if (txt.Length <= 0)
        {
            return null;
        }

        return txt;
    }

    protected static string[] SplitTrimmed(string line)
    {
        return line.Split(',').Select((string value) => value.Trim()).ToArray();
    }

    /// <summary>
    /// Splits into at most count parts, so the last part keeps any further commas: "a, b, c" with
    /// count 2 gives "a" and "b, c".
    /// </summary>
    protected static string[] SplitTrimmed(string line, int count)
    {
        return line.Split(new[] { ',' }, count).Select((string value) => value.Trim()).ToArray();
    }

    /// <summary>
    /// Split items separated by commas
    /// </summary>
    /// <param name="line">input line</param>
    /// <returns>Splitted items</returns>
    protected static string[] SplitCommaList(string line)
    {

        // Only one trailing comma is dropped. "a,b," gives a and b, "a,b,," gives a, b and one
        // empty item, and an empty line gives one empty item.
        string[] items;
        // If end of line is a comma, remove it and then split by commas
        if (line.Length > 0 && line[line.Length - 1] == ',')
        {
            items = line.Substring(0, line.Length - 1)
            .Split(',')
            .Select(x => x.Trim())
            .ToArray();
        }
        else
        {
            items = line
            .Split(',')
            .Select(x => x.Trim())
            .ToArray();
        }

        return items;
    }

    /// <summary>
    /// Reads "stat[,mcc[,mnc]]". If the first field is empty, it returns false with result set to
    /// RegisteringOrSearchingNetworksAreAvailable and both codes null. Otherwise stat is cast
    /// without a range check, and a missing or empty mcc or mnc becomes null; for example, "2,,5"
    /// gives stat 2, mcc null and mnc 5. Non-numeric fields throw from int.Parse.
    /// </summary>
    protected static bool ParseRegistrationStatus(string response, out REG_STAT result, out int? mcc, out int? mnc)
    {
        string[] array = SplitTrimmed(response);
        result = REG_STAT.RegisteringOrSearchingNetworksAreAvailable;
        mcc = null;
        mnc = null;
        if (array.Length == 0 || array[0].Length == 0)
        {
            return false;
        }

        result = (REG_STAT)int.Parse(array[0]);
        mcc = ParseOrDefault(1);
        mnc = ParseOrDefault(2);
        return true;

        int? ParseOrDefault(int index)
        {
            if (array.Length <= index || array[index].Length <= 0)
            {
                return null;
            }

            return int.Parse(array[index]);
        }
    }

    /// <summary>
    /// Appends (type, SSI) pairs read from a "type,ssi,type,ssi" list to ssiList, which may already
    /// hold entries.
    /// </summary>
    protected static void ParseGroupEntries(string response, List<TetraGroup> ssiList)
    {
        string text = response.Trim();
        if (text.EndsWith(","))
        {
            text = text.Substring(0, text.Length - 1);
        }

        string[] array = text.Split(',');
        List<string> list = array.Select((string add) => add.Trim()).ToList();
        // An odd item count with an empty first item means a leading comma, so that item is
        // dropped to realign the pairs. For example, ",1,100,,200" becomes 1,100,,200.
        if (list.Count % 2 != 0 && list.Count > 1 && list[0].Length == 0)
        {
            list.RemoveAt(0);
        }

        for (int i = 0; i + 1 < list.Count; i += 2)
        {
            // A pair with no SSI is skipped. An unpaired last item is ignored because of the loop
            // bound.
            if (list[i + 1].Length == 0)
            {
                continue;
            }

            TETRA_GROUP_TYPE groupType;
            if (list[i].Length == 0)
            {
                // An empty type field counts as type 1 only while ssiList is still empty, and as 0
                // after that. In the example above, the second pair has an empty type and gets 0
                // because the first pair was already added.
                groupType = (TETRA_GROUP_TYPE)(ssiList.Count == 0 ? 1 : 0);
            }
            else
            {
                int num = int.Parse(list[i]);
                // A number with no declared TETRA_GROUP_TYPE member falls back to the enum's
                // default value instead of throwing.
                groupType = Enum.IsDefined(typeof(TETRA_GROUP_TYPE), num) ? (TETRA_GROUP_TYPE)num : default(TETRA_GROUP_TYPE);
            }

            ssiList.Add(new TetraGroup(groupType, TsiUtils.GetSsi(list[i + 1])));
        }
    }

    /// <summary>
    /// Builds a comma-prefixed list from the end backwards, so trailing nulls are dropped while
    /// inner nulls keep an empty slot. For example, {1, null, 3, null} gives ",1,,3", and an
    /// all-null array gives an empty string.
    /// </summary>
    protected static string JoinNullableInts(int?[] values)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int num = values.Length - 1; num >= 0; num--)
        {
            if (values[num].HasValue)
            {
                stringBuilder.Insert(0, "," + values[num].ToString());
            }
            else if (stringBuilder.Length > 0)
            {
                stringBuilder.Insert(0, ",");
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Treats the enum's default value, Success, Timeout and Canceled as final, and returns false
    /// for every other status.
    /// </summary>
    public static bool IsFinal(OperationStatus result)
    {
        if (result == default(OperationStatus) || result == OperationStatus.Success || result == OperationStatus.Timeout || result == OperationStatus.Canceled)
        {
            return true;
        }

        return false;
    }
}
