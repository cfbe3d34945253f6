using System;

namespace BosMon.Utils {

    /// <summary>
    /// Parses enum names (case-insensitive) without throwing.
    /// </summary>
    public static class EnumEx {

        public static bool TryParse<T>(string text, out T value) where T : struct {
            return Enum.TryParse(text, true, out value) && (Enum.IsDefined(typeof(T), value) || IsFlags(typeof(T)));
        }

        public static bool TryParse(Type enumType, string text, out object value) {
            value = null;
            if (string.IsNullOrEmpty(text)) {
                return false;
            }
            try {
                value = Enum.Parse(enumType, text, true);
                return true;
            } catch (ArgumentException) {
                return false;
            } catch (OverflowException) {
                return false;
            }
        }

        private static bool IsFlags(Type enumType) {
            return enumType.IsDefined(typeof(FlagsAttribute), false);
        }
    }
}
