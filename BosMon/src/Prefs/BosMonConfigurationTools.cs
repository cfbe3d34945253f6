using BosMon.Utils;
using System;
using System.Drawing;
using System.Globalization;

namespace BosMon.Prefs
{
    /// <summary>
    /// Various utility functions to be used with <see cref="IBosMonConfigurationStorage"/> and related classes.
    /// </summary>
    public static class BosMonConfigurationTools
    {
        /// <summary>
        /// Store the given string value under the given key in the given storage, if the storage is not <see langword="null"/>.
        /// </summary>
        /// <param name="configBackend">The storage to write into, or <see langword="null"/> to do nothing.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static void WriteIfNotNull(this IBosMonConfigurationStorage configBackend, string key, string value)
        {
            if (configBackend != null)
                configBackend.Write(key, value);
        }

        /// <summary>
        /// Store the given integer value under the given key in the given storage, if the storage is not <see langword="null"/>.
        /// </summary>
        /// <param name="configBackend">The storage to write into, or <see langword="null"/> to do nothing.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static void WriteIfNotNull(this IBosMonConfigurationStorage configBackend, string key, int value)
        {
            if (configBackend != null)
                configBackend.Write(key, value);
        }

        /// <summary>
        /// Store the given long value under the given key in the given storage, if the storage is not <see langword="null"/>.
        /// </summary>
        /// <param name="configBackend">The storage to write into, or <see langword="null"/> to do nothing.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static void WriteIfNotNull(this IBosMonConfigurationStorage configBackend, string key, long value)
        {
            if (configBackend != null)
                configBackend.Write(key, value);
        }

        /// <summary>
        /// Store the given boolean value under the given key in the given storage, if the storage is not <see langword="null"/>.
        /// </summary>
        /// <param name="configBackend">The storage to write into, or <see langword="null"/> to do nothing.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static void WriteIfNotNull(this IBosMonConfigurationStorage configBackend, string key, bool value)
        {
            if (configBackend != null)
                configBackend.Write(key, value);
        }

        /// <summary>
        /// Invariant culture keeps a decimal point in stored sizes regardless of the user's locale,
        /// for example 9.75 stays "9.75".
        /// </summary>
        public static string FontSizeToString(float sizeInPoints)
        {
            return sizeInPoints.ToString(CultureInfo.InvariantCulture);
        }

        private static bool TryParseFontSize(string value, out float size)
        {
            // Invariant parsing is tried first so values written by the method above parse
            // everywhere; current culture is the fallback for sizes entered locally, like "9,75"
            // in a comma-decimal locale.
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out size)
                || float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out size);
        }

        /// <summary>
        /// Utility method that constructs an instance of <see cref="Font"/>. The font construction is based on user's preferences.
        /// </summary>
        /// <remarks>It is the caller's responsibility to dispose the instance.</remarks>
        /// <param name="defaultFont">The default font.</param>
        /// <param name="userFontName">User's font name preference.</param>
        /// <param name="userFontStyle">User's font style preference.</param>
        /// <param name="userFontSize">User's font size preference. If negative or set to 0, then no font size is applied.</param>
        /// <returns>The resulting instance of the font.</returns>
        public static Font GetFont(Font defaultFont, string userFontName, string userFontStyle, string userFontSize)
        {
            // Starting from the default font means any preference that is missing, "default" or
            // invalid keeps the default's value.
            string fontFamilyName = defaultFont.FontFamily.Name;
            float sizeInPoints = defaultFont.SizeInPoints;
            FontStyle fontStyle = defaultFont.Style;

            if (userFontName != null && userFontName != "default" &&
                !String.Equals(userFontName, fontFamilyName))
                try
                {
                    // The family is built only to validate the name and take its canonical
                    // spelling; an unknown name throws ArgumentException and the default family is
                    // kept.
                    using (FontFamily ff = new FontFamily(userFontName))
                    {
                        fontFamilyName = ff.Name;
                    }
                }
                catch (ArgumentException) { }

            // A size that fails to parse, or is zero or negative, leaves the default size.
            if (userFontSize != null && userFontSize != "default" && TryParseFontSize(userFontSize, out float value) && value > 0)
                sizeInPoints = value;

            // The style is only parsed when it differs from the default's name, and an unparseable
            // text keeps the default style.
            if (userFontStyle != null && userFontStyle != "default" &&
                userFontStyle != fontStyle.ToString() && EnumEx.TryParse(typeof(FontStyle), userFontStyle, out object val))
                fontStyle = (FontStyle)val;

            // A new font is always returned, even when nothing differs from the default, so the
            // caller must dispose it.
            return new Font(fontFamilyName, sizeInPoints, fontStyle);

        }
    }
}
