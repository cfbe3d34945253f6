using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace BosMon.Utils {

    /// <summary>
    /// Checks and conversions of decimal and hexadecimal text.
    /// </summary>
    public static class Converter {

        public static bool IsHex(char c) {
            return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
        }

        /// <summary>
        /// Returns true if the text is not empty and holds hexadecimal digits only.
        /// </summary>
        public static bool IsHex(string text) {
            if (string.IsNullOrEmpty(text)) {
                return false;
            }
            foreach (char c in text) {
                if (!IsHex(c)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true if the text is not empty and holds decimal digits only.
        /// </summary>
        public static bool IsNumber(string text) {
            if (string.IsNullOrEmpty(text)) {
                return false;
            }
            foreach (char c in text) {
                if (c < '0' || c > '9') {
                    return false;
                }
            }
            return true;
        }

        public static bool IsDez(string text) {
            return IsNumber(text);
        }

        public static int HexToInt(string hex) {
            return int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        public static int HexToInt(char hex) {
            return HexToInt(hex.ToString());
        }

        /// <summary>
        /// Converts pairs of hexadecimal digits to bytes.
        /// </summary>
        public static byte[] HexToByteArray(string hex) {
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++) {
                data[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return data;
        }

        public static byte[] HexToByte(string hex) {
            return HexToByteArray(hex);
        }

        /// <summary>
        /// Converts pairs of hexadecimal digits to the characters of those codes.
        /// </summary>
        public static string HexToAsciiString(string hex) {
            return Encoding.GetEncoding(28591).GetString(HexToByteArray(hex));
        }

        public static string ToHexString(byte[] data) {
            StringBuilder sb = new StringBuilder(data.Length * 2);
            foreach (byte b in data) {
                sb.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Converts text to <paramref name="type"/>; an array type converts each element.
        /// </summary>
        public static bool TryConvertTo(Type type, string[] values, out object result) {
            result = null;
            Type elementType = type.IsArray ? type.GetElementType() : type;
            if (!type.IsArray) {
                return values.Length > 0 && TryConvertTo(type, values[0], out result);
            }
            Array array = Array.CreateInstance(elementType, values.Length);
            for (int i = 0; i < values.Length; i++) {
                if (!TryConvertTo(elementType, values[i], out object item)) {
                    return false;
                }
                array.SetValue(item, i);
            }
            result = array;
            return true;
        }

        public static bool TryConvertTo(Type type, string value, out object result) {
            result = null;
            try {
                result = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
                return true;
            } catch (Exception e) when (e is FormatException || e is NotSupportedException || e is ArgumentException || e.InnerException is FormatException || e.InnerException is OverflowException) {
                return false;
            }
        }
    }
}
