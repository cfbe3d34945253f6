/*
 * Static helpers that turn text into integers and integers into text. Hex and decimal parsing is
 * done digit by digit. There are fixed-width and minimal-width hex formatters, long conversion
 * through Convert, and a comma splitter that honours double quotes. The hand-written parsers throw
 * BosMonArgumentNullException for null and BosMonArgumentException for any character outside their
 * digit set.
 */
using System;
using System.Collections.Generic;
using BosMon.Exceptions;

static class NumericText
{
  /// <summary>
  /// Each character shifts the result four bits left and ORs in its value: "1F" gives 1, then 0x10
  /// | 0xF = 31. An empty string returns 0. Shifts never throw, so digits beyond the eighth push
  /// the leading ones out, and "80000000" comes out as int.MinValue.
  /// </summary>
  public static int ParseHex(string aString)
  {
    int result = 0;
    if (aString == null) {
      throw new BosMonArgumentNullException();
    }

    for (int index = 0; index < aString.Length; index++)
    {
      result <<= 0x4;
      if ((aString[index] >= '0') && (aString[index] <= '9')) {
        result |= aString[index] - '0';
      }
      else if ((aString[index] >= 'a') && (aString[index] <= 'f')) {
        result |= aString[index] - 'a' + 10;
      }
      else if ((aString[index] >= 'A') && (aString[index] <= 'F')) {
        result |= aString[index] - 'A' + 10;
      }
      else {
        throw new BosMonArgumentException();
      }
    }

    return result;
  }

  /// <summary>
  /// Works the same way as ParseHex but accumulates into a uint, so "FFFFFFFF" gives 4294967295
  /// instead of -1.
  /// </summary>
  public static uint ParseHexUInt(string aString)
  {
    uint result = 0;
    if (aString == null) {
      throw new BosMonArgumentNullException();
    }

    for (int index = 0; index < aString.Length; index++)
    {
      result <<= 0x4;
      if ((aString[index] >= '0') && (aString[index] <= '9')) {
        result |= (uint) (aString[index] - '0');
      }
      else if ((aString[index] >= 'a') && (aString[index] <= 'f')) {
        result |= (uint) (aString[index] - 'a' + 10);
      }
      else if ((aString[index] >= 'A') && (aString[index] <= 'F')) {
        result |= (uint) (aString[index] - 'A' + 10);
      }
      else {
        throw new BosMonArgumentException();
      }
    }

    return result;
  }

  /// <summary>
  /// Always returns exactly eight upper-case digits by taking the low nibble, prepending it and
  /// shifting right. For example, 255 gives "000000FF", and -1 gives "FFFFFFFF" because only eight
  /// nibbles are read.
  /// </summary>
  public static string FormatHex8(int aNumber)
  {
    string result = string.Empty;

    for (int index = 0; index < 8 /*sizeof(int) * 2 /* Two hex digits per byte*/; index++)
    {
      if ((aNumber & 0xF) > 9) {
        result = Convert.ToString((char) ((aNumber & 0xF) - 10 + 'A')) + result;
      }
      else {
        result = Convert.ToString(aNumber & 0xF) + result;
      }

      aNumber >>= 0x4;
    }

    return result;
  }

  public static string FormatHex8UInt(uint aNumber)
  {
    string result = string.Empty;

    for (int index = 0; index < 8 /*sizeof(uint) * 2 /* Two hex digits per byte*/; index++)
    {
      if ((aNumber & 0xF) > 9) {
        result = Convert.ToString((char) ((aNumber & 0xF) - 10 + 'A')) + result;
      }
      else {
        result = Convert.ToString(aNumber & 0xF) + result;
      }

      aNumber >>= 0x4;
    }

    return result;
  }

  /// <summary>
  /// Builds the value as result * 10 + digit, so "042" gives 42. An empty array gives 0, and a sign
  /// or space throws through ParseDigit.
  /// </summary>
  public static int ParseDecimal(char[] aString)
  {
    int result = 0;
    if (aString == null) {
      throw new BosMonArgumentNullException();
    }
    for (int index = 0; index < aString.Length; index++)
    {
      result = (result * 0xA) + ParseDigit(aString[index]);
    }
    return result;
  }

  public static int ParseDecimal(string aString)
  {
    int result = 0;

    if (aString == null) {
      throw new BosMonArgumentNullException();
    }
    for (int index = 0; index < aString.Length; index++)
    {
      result = (result * 0xA) + ParseDigit(aString[index]);
    }
    return result;
  }

  /// <summary>
  /// Accepts only '0' to '9' and returns the digit's value, not its character code.
  /// </summary>
  public static int ParseDigit(char aChar)
  {
    if ((aChar < '0') || (aChar > '9')) {
      throw new BosMonArgumentException();
    }

    return aChar - '0';
  }

  public static uint ParseDecimalUInt(char[] aString)
  {
    uint result = 0;
    if (aString == null) {
      throw new BosMonArgumentNullException();
    }
    for (int index = 0; index < aString.Length; index++)
    {
      result = (result * 0xA) + ParseDigitUInt(aString[index]);
    }
    return result;
  }

  public static uint ParseDecimalUInt(string aString)
  {
    uint result = 0;

    if (aString == null) {
      throw new BosMonArgumentNullException();
    }

    for (int index = 0; index < aString.Length; index++)
    {
      result = (result * 0xA) + ParseDigitUInt(aString[index]);
    }

    return result;
  }

  public static uint ParseDigitUInt(char aChar)
  {
    if ((aChar < '0') || (aChar > '9')) {
      throw new BosMonArgumentException();
    }

    return (uint)(aChar - '0');
  }

  /// <summary>
  /// Returns the character's UTF-16 code, not its digit value: '5' gives 53.
  /// </summary>
  public static long CharToLong(char aChar)
  {
    return Convert.ToInt64(aChar);
  }

  /// <summary>
  /// Unlike ParseDecimal, Convert.ToInt64 here accepts a sign and surrounding white space, and
  /// throws FormatException or OverflowException on bad input.
  /// </summary>
  public static long CharsToLong(char[] aChar)
  {
    if (aChar == null) {
      throw new BosMonArgumentNullException();
    }

    return Convert.ToInt64(new string(aChar));
  }

  public static long ParseLong(string aString)
  {
    if (aString == null) {
      throw new BosMonArgumentNullException();
    }

    return Convert.ToInt64(aString);
  }

  /// <summary>
  /// PadLeft only adds zeros and never shortens, so a result longer than aLength is returned whole.
  /// </summary>
  public static string FormatHexPadded(int aNumber, int aLength)
  {
    return FormatHex(aNumber).PadLeft(aLength, '0');
  }

  /// <summary>
  /// Emits nibbles until the value reaches zero, so there are no leading zeros: 300 = 0x12C gives
  /// "12C". For zero or any negative number the loop never runs and the resource string is
  /// returned.
  /// </summary>
  public static string FormatHex(int aNumber)
  {
    int digit = 0;
    string result = string.Empty;

    while (aNumber > 0) {
      digit = aNumber & 0xF;
      aNumber >>= 0x4;
      char digitChar;
      if (digit < 0xA)
        digitChar = (char) (digit + '0');
      else
        digitChar = (char) ((digit + 'A') - 0xA);
      result = digitChar + result;
    }
    if (result.Length == 0)
      return ResourceStrings.GetString(401570318);
    return result;
  }

  public static string FormatHexPaddedUInt(uint aNumber, int aLength)
  {
    return FormatHexUInt(aNumber).PadLeft(aLength, '0');
  }

  /// <summary>
  /// Uses the same loop as FormatHex, but a uint is never negative, so only 0 reaches the resource
  /// string.
  /// </summary>
  public static string FormatHexUInt(uint aNumber)
  {
    uint digit = 0;
    string result = string.Empty;

    while (aNumber > 0) {
      digit = aNumber & 0xF;
      aNumber >>= 0x4;
      char digitChar;
      if (digit < 0xA)
        digitChar = (char) (digit + '0');
      else
        digitChar = (char) ((digit + 'A') - 0xA);
      result = digitChar + result;
    }

    if (result.Length == 0) {
      return ResourceStrings.GetString(401570318);
    }

    return result;
  }

  /// <summary>
  /// Intended for values 0 to 15, where 10 gives 'A' and 15 gives 'F'. Larger values are not
  /// reduced and go on past 'F'.
  /// </summary>
  public static string FormatNibble(byte aNumber)
  {
    if (aNumber < 10)
      return new string(new char[1] { (char) (aNumber + '0') });
    else
      return new string(new char[1] { (char) ((aNumber + 'A') - 10) });
  }

  /// <summary>
  /// Splits only on ',' outside double quotes, and the quote characters stay in the fields. For
  /// example, a,"b,c" gives a and "b,c".
  /// </summary>
  public static string[] SplitCsv(char aDelimiter, string aLine)
  {
    List<string> parts = new List<string>();
    bool inQuotes = false;
    int start = 0;
    int index = 0;

    if (aLine == null) {
      throw new BosMonArgumentNullException();
    }
    while (index < aLine.Length)
    {
      // Each quote toggles the state, so a comma between a pair of quotes stays inside the field.
      if (aLine[index] == '"') {
        inQuotes = !inQuotes;
      }
      else if ((aLine[index] == ',') && !inQuotes) {
        // Empty fields are dropped, so "a,,b" gives two parts, not three.
        if (index > start) {
          parts.Add(aLine.Substring(start, index - start));
        }

        start = index + 1;
      }

      index++;
    }

    // Adds the text after the last separator, which has no trailing comma to trigger it.
    if (index > start) {
      parts.Add(aLine.Substring(start));
    }

    return parts.ToArray();
  }
}
