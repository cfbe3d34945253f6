#nullable disable

using System.Text;
using BosMon.Exceptions;
using BosMon.Log;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// TETRA text coding helpers.
/// </summary>
internal static class Gsm7Text
{

    /// <summary>
    /// Indexed by the coding specifier; a zero entry marks a coding with no supported code page.
    /// </summary>
    /// <summary>
    /// Code page of each TETRA text coding scheme (0: the packed 7-bit alphabet; 0 also where this machine has no
    /// code page): ISO 8859-1 to -9, -10, -13, -14, -15, then PC 437, 737, 850, 852, 855, 857, 860, 861, 863, 865, 866,
    /// 869 and UTF-16.
    /// </summary>
    private static readonly int[] codePages =
    {
        0, 28591, 28592, 28593, 28594, 28595, 28596, 28597, 28598, 28599, 0, 28603, 0, 28605,
        437, 737, 850, 852, 855, 857, 860, 861, 863, 865, 866, 869, 1201
    };

    /// <summary>
    /// Lookup string for the 7-bit alphabet, indexed by the decoded 7-bit value (0 to 127).
    /// </summary>
    private static readonly string default_7bit_support = StringTable.GetString2(444646518);

    public static void ValidateAsciiText(byte value, string text)
    {
        // Only values 0 to 127 fit the 7-bit alphabet; text must also be present.
        if (value > 127) throw new BosMonArgumentException("The value must be a 7-Bit Character.");

        if (text == null) throw new BosMonArgumentNullException("This field is required.");
    }

    /// <summary>
    /// Tries to get code page from specifier index.
    /// </summary>
    /// <param name="specifier">The character coding index.</param>
    /// <returns>A supported Tetra character coding.</returns>
    /// <exception cref="BosMonFormatException">If codepage is not supported</exception>
    public static Encoding GetEncodingFor(uint specifier)
    {
        // Out-of-range or zero-entry specifiers are rejected here rather than passed to the
        // encoding lookup.
        if (specifier >= codePages.Length || codePages[specifier] == 0) throw new BosMonFormatException("The coding specifier is not supported: " + specifier);

        else return Encoding.GetEncoding(codePages[specifier]);
    }

    /// <summary>
    /// Tries to decode a byte array to string, using specifier index.
    /// </summary>
    /// <param name="specifier">The character coding index.</param>
    /// <param name="data">The data.</param>
    /// <returns>The string.</returns>
    public static string DecodeText(uint specifier, byte[] data)
    {
        // Specifier 0 is the packed 7-bit alphabet, which no code page covers.
        if (specifier == 0) return DecodeSevenBit(data);
        else if (specifier < codePages.Length && codePages[specifier] != 0) return Encoding.GetEncoding(codePages[specifier]).GetString(data);
        else
        {
            // Unsupported specifiers do not throw here; the text is decoded with the code page of
            // specifier 1 and a warning is logged.
            BosMonLog.WriteLine(LogSeverity.Warning, "Character Encoding Warning", "Tetra Messaging", string.Format("The Coding specifier '{0}' is not supported by the application. Trying ASCII parsing.", specifier));
            return Encoding.GetEncoding(codePages[1]).GetString(data);
        }
    }

    /// <summary>
    /// Parses a <see langword="byte"/> array to an ETS 7-Bit string.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>The decoded string.</returns>
    private static string DecodeSevenBit(byte[] data)
    {
        // Bits are unpacked least significant first, so each input byte is shifted above the bits
        // still held.
        List<int> chars = new();
        /* repack into 7 bit values */
        int accumulator = 0;
        byte bitCount = 0;

        foreach (var value in data)
        {
            accumulator |= value << bitCount;
            // Every 7 input bytes yield exactly 8 characters, e.g. 7 bytes = 56 bits = 8 chars.
            bitCount += 8;

            // Emit a character whenever at least 7 bits are held; leftover bits carry into the
            // next byte.
            for (; bitCount >= 7; bitCount -= 7)
            {

                chars.Add(accumulator & 0x7F);
                accumulator >>= 7;
            }
        }

        /* Remove the padding zero, if it is the last char that would continue a string
           Check if following conditions are met, if so then remove last zero char
           A) Data length % 7 == 0
           B) At least one char was decoded
           C) last char == 0
        */
        if (data.Length % 7 == 0 && chars.Count > 0 && chars[chars.Count - 1] == 0x0) chars.RemoveAt(chars.Count - 1);


        StringBuilder sb = new();
        for (int i = 0; i < chars.Count; i++)
        {
            // 0x1B is the escape prefix: the next value is read from the extension table. A
            // trailing escape with nothing after it falls through and is looked up as a plain
            // character.
            if (chars[i] == 0x1B && i + 1 < chars.Count) sb.Append(ConvertEscapedChar(chars[++i]));       // directly append chars that are multi chars
            else
                sb.Append(default_7bit_support[chars[i]]);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Converts an ETS 7-Bit char.
    /// </summary>
    /// <param name="value">The 7bit char.</param>
    /// <returns>The output char.</returns>
    private static char ConvertEscapedChar(int value)
    {
        // Escaped values map to characters outside the base alphabet; unknown ones fall back to
        // the base table.
        return value switch
        {
            10 => (char)12, //form feed
            20 => (char)0x5E,
            40 => (char)0x7B,
            41 => (char)0x7D,
            47 => (char)0x5C,
            60 => (char)0x5B,
            61 => '~',
            62 => ']',
            64 => '|',
            101 => '€',
            _ => default_7bit_support[value], //fall back to default   
        };
    }
}
