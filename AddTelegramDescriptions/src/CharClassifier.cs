/*
 * Tests characters against fixed classes: decimal digits, the letters A to D in either case,
 * digits or A to D, and hexadecimal digits. Each class has a per-character test, plus string and
 * char array forms that loop over the input and return false at the first character outside the
 * class. Null input throws BosMonArgumentNullException. Empty strings always give false, while an
 * empty array gives true for every class except the decimal-digit one.
 */
using BosMon.Exceptions;

/// <summary>
/// Prüft Zeichen auf bestimmte Zeichenklassen.
/// </summary>
static class CharClassifier
{
    /// <summary>
    /// char.IsDigit accepts any Unicode decimal digit, not only '0' to '9', so this test and the
    /// other digit tests also pass digits from other scripts.
    /// </summary>
    public static bool IsDigitOrAToD(char c)
    {
        if (char.IsDigit(c))
            return true;

        if (c >= 'a' && c <= 'd')
            return true;

        return c >= 'A' && c <= 'D';
    }

    public static bool IsAToD(char c)
    {
        if (c >= 'a' && c <= 'd')
            return true;

        return c >= 'A' && c <= 'D';
    }

    public static bool IsAToD(string value)
    {
        if (value == null)
            throw new BosMonArgumentNullException();

        if (value.Length == 0)
            return false;

        for (int i = 0; i < value.Length; i++)
        {
            if (!IsAToD(value[i]))
                return false;
        }
        return true;
    }

    public static bool IsAToD(char[] value)
    {
        if (value == null)
            throw new BosMonArgumentNullException();

        // An empty array skips the loop and returns true, unlike the string overload, which
        // rejects empty input.
        for (int i = 0; i < value.Length; i++)
        {
            if (!IsAToD(value[i]))
                return false;
        }
        return true;
    }

    public static bool IsDigitOrAToD(char[] value)
    {
        if (value == null)
            throw new BosMonArgumentNullException();

        for (int i = 0; i < value.Length; i++)
        {
            if (!IsDigitOrAToD(value[i]))
                return false;
        }
        return true;
    }

    public static bool IsDigitOrAToD(string value)
    {
        if (value == null)
            throw new BosMonArgumentNullException();

        if (value.Length == 0)
            return false;

        for (int i = 0; i < value.Length; i++)
        {
            if (!IsDigitOrAToD(value[i]))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Example with the string overload below: "1aF" passes, while "1aG" fails at its third
    /// character because 'G' lies outside 'A' to 'F'.
    /// </summary>
    public static bool IsHexDigit(char c)
    {
        if (char.IsDigit(c))
            return true;

        if (c >= 'a' && c <= 'f')
            return true;

        return c >= 'A' && c <= 'F';
    }

    public static bool IsHexDigit(char[] value)
    {
        if (value == null)
            throw new BosMonArgumentNullException();

        for (int i = 0; i < value.Length; i++)
        {
            if (!IsHexDigit(value[i]))
                return false;
        }
        return true;
    }

    public static bool IsHexDigit(string value)
    {
        if (value == null)
            throw new BosMonArgumentNullException();

        if (value.Length == 0)
            return false;

        for (int i = 0; i < value.Length; i++)
        {
            if (!IsHexDigit(value[i]))
                return false;
        }
        return true;
    }

    public static bool IsDecimalDigit(char c)
    {
        return char.IsDigit(c);
    }

    public static bool IsDecimalDigit(char[] value)
    {
        if (value == null)
            throw new BosMonArgumentNullException();

        // Here an empty array is rejected, which matches the string overloads rather than the
        // other array forms.
        if (value.Length == 0)
            return false;

        for (int i = 0; i < value.Length; i++)
        {
            if (!IsDecimalDigit(value[i]))
                return false;
        }
        return true;
    }

    public static bool IsDecimalDigit(string value)
    {
        if (value == null)
            throw new BosMonArgumentNullException();

        if (value.Length == 0)
            return false;

        for (int i = 0; i < value.Length; i++)
        {
            if (!IsDecimalDigit(value[i]))
                return false;
        }
        return true;
    }
}
