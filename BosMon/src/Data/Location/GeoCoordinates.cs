/*
 * Holds a latitude/longitude pair in decimal degrees and builds it from several input forms:
 * degrees and minutes with hemisphere letters, packed signed integers decoded by FromLIP, and
 * text. Text goes through TrySplit, which cuts a combined string into a latitude part and a
 * longitude part. Those parts then go to the two-string parsers. The parser uses hex or decimal
 * parsing, either as given or as guessed by ContainsHex, and then applies ScaleIfMicroDegrees. The
 * FromString methods return Empty on unusable input, while the TryFromString methods report
 * failure through their bool result instead.
 */
using System;
using System.Globalization;

namespace BosMon.Data.Location
{
    public struct GeoCoordinates : IEquatable<GeoCoordinates>
    {
        public double Latitude;
        public double Longitude;

        public GeoCoordinates(double latitude, double longitude)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
        }

        /// <summary>
        /// Each read builds a new (0, 0) value, which serves as the no-position marker, so a real
        /// fix at exactly that point compares equal to Empty.
        /// </summary>
        public static GeoCoordinates Empty =>
            new GeoCoordinates(0.0, 0.0);

        /// <summary>
        /// Guesses hex for text that has no '.', '+' or '-' and holds any letter a to f in either
        /// case: "1A2B" gives true, while "-1a" and "123" give false. It runs before the parsers
        /// lowercase the text, which is why uppercase letters are listed too.
        /// </summary>
        private static bool ContainsHex(string value)
        {
            if (value.IndexOfAny(new[] { '.', '+', '-' }) >= 0)
                return false;

            return value.IndexOfAny(
                new[] { 'a', 'A', 'b', 'B', 'c', 'C', 'd', 'D', 'e', 'E', 'f', 'F' }) >= 0;
        }

        #region Convert deg conversion
        /// <summary>
        /// Converts a latitude and longitude pair from degrees and minutes to decimal degrees.
        /// </summary>
        /// <param name="latDeg">Latitude degrees</param>
        /// <param name="latMin">Latitude minutes</param>
        /// <param name="latHemisphere">N or S</param>
        /// <param name="lonDeg">Longitude degres</param>
        /// <param name="lonMin">Longitude minutes</param>
        /// <param name="lonHemisphere">E or W</param>
        public static GeoCoordinates FromDM(int latDeg, double latMin, char latHemisphere, int lonDeg, double lonMin, char lonHemisphere)
        {
            double ConvertToDecimalDegrees(int d, double m, char h)
            {
                // Minutes add as sixtieths of a degree, so 54 degrees and 30.0 minutes give 54.5.
                double result = d + (m / 60.0);
                h = char.ToUpperInvariant(h);
                // Hemisphere letters match case-insensitively, and only S or W flip the sign: 54,
                // 30.0, 's' gives -54.5, while any other letter leaves the value positive.
                if (h == 'S' || h == 'W')
                {
                    result *= -1.0;
                }
                return result;
            }

            double latitude = ConvertToDecimalDegrees(latDeg, latMin, latHemisphere);
            double longitude = ConvertToDecimalDegrees(lonDeg, lonMin, lonHemisphere);

            return new GeoCoordinates(latitude, longitude);
        }
        #endregion

        #region Convert lip coordinates conversion
        /// <summary>
        /// Converts a latitude and longitude pair formatted LIP to decimal degrees.
        /// </summary>
        /// <param name="latitude">Compressed latitude</param>
        /// <param name="longitude">Compressed longitude</param>
        /// <returns>A pair formatted using decimal degrees.</returns>
        public static GeoCoordinates FromLIP(uint latitude, uint longitude)
        {
            int SignExtend(uint value, int bits)
            {
                int shift = 32 - bits;
                // The left shift moves the field's top bit into bit 31, and the arithmetic right
                // shift copies it back down, so the field reads as a signed number of that width
                // and any higher bits are dropped.
                return ((int)value << shift) >> shift;
            }
            // Example: latitude 0x800000 decodes to -8388608, which times 180/2^24 gives -90;
            // longitude 0x1000000 decodes to -16777216, which times 360/2^25 gives -180.
            int decodedLatitude = SignExtend(latitude, 24);
            int decodedLongitude = SignExtend(longitude, 25);

            /* Преобразование в десятичные градусы умножением на шаг 180/2^24 и 360/2^25 соответственно */
            return new GeoCoordinates(decodedLatitude * 180.0 / 0x01000000, decodedLongitude * 360.0 / 0x02000000);
        }
        #endregion

        private static bool TrySplit(string latitudeAndLongitude, out string lat, out string lon)
        {
            // N54.721485E55.9304896*
            int comaIndex = latitudeAndLongitude.IndexOf(',');
            // The comma form wins when present: "54.7,55.9" splits at the first comma into "54.7"
            // and "55.9", with no check on either part.
            if (comaIndex >= 0)
            {
                lat = latitudeAndLongitude.Substring(0, comaIndex);
                lon = latitudeAndLongitude.Substring(comaIndex + 1);
                return true;
            }

            int firstLetterN = latitudeAndLongitude.IndexOf("N", StringComparison.OrdinalIgnoreCase);
            // The 'N' is found case-insensitively, and the next 'E' or 'e' after it ends the
            // latitude. S/W forms are not recognised here and give false.
            int firstLetterE = firstLetterN >= 0
                ? latitudeAndLongitude.IndexOf("E", firstLetterN + 1, StringComparison.OrdinalIgnoreCase)
                : -1;
            // An 'E' at the fixed offset still ends a latitude of 8 characters, so 8 hex digits
            // that hold an 'E' themselves are not cut short.
            if (firstLetterN >= 0 &&
                latitudeAndLongitude.Length >= firstLetterN + 1 + 8 + 1 + 8 &&
                (latitudeAndLongitude[firstLetterN + 1 + 8] == 'E' ||
                 latitudeAndLongitude[firstLetterN + 1 + 8] == 'e'))
                firstLetterE = firstLetterN + 1 + 8;
            // At least 8 characters must follow the E, or the N/E form is rejected.
            if (firstLetterE >= 0 && latitudeAndLongitude.Length < firstLetterE + 1 + 8)
                firstLetterE = -1;
            if (firstLetterN >= 0 && firstLetterE >= 0)
            {
                // Example: in "N54.7E55.93048" the N is at 0 and the E is found at 5, giving
                // latitude "54.7" and longitude "55.93048". The longitude is always exactly the 8
                // characters after the E, so trailing text such as a '*' is dropped.
                lat = latitudeAndLongitude.Substring(firstLetterN + 1, firstLetterE - firstLetterN - 1);
                lon = latitudeAndLongitude.Substring(firstLetterE + 1, 8);
                return true;
            }

            // Both outs are null on failure, so callers must test the result before using them.
            lat = null;
            lon = null;
            return false;
        }

        public static GeoCoordinates FromString(string latitudeAndLongitude)
        {
            if (!TrySplit(latitudeAndLongitude, out var lat, out var lon))
                return Empty;

            return FromString(lat, lon);
        }

        public static GeoCoordinates FromString(string latitudeAndLongitude, bool isHex)
        {
            if (!TrySplit(latitudeAndLongitude, out var lat, out var lon))
                return Empty;

            return FromString(lat, lon, isHex);
        }

        public static bool TryFromString(string latitudeAndLongitude, out GeoCoordinates coordinates)
        {
            if (!TrySplit(latitudeAndLongitude, out var lat, out var lon))
            {
                coordinates = Empty;
                return false;
            }

            // Hex is guessed if either part looks like hex, so both parts are then parsed as hex.
            bool isHex = ContainsHex(lat) || ContainsHex(lon);
            return TryFromString(lat, lon, isHex, out coordinates);
        }

        public static bool TryFromString(string latitudeAndLongitude, out GeoCoordinates coordinates, bool isHex)
        {
            if (!TrySplit(latitudeAndLongitude, out var lat, out var lon))
            {
                coordinates = Empty;
                return false;
            }

            return TryFromString(lat, lon, isHex, out coordinates);
        }

        public static GeoCoordinates FromString(string lat, string lon)
        {
            // Missing parts give Empty rather than an exception.
            if (lat == null || lon == null)
            {
                return Empty;
            }

            bool isHex = ContainsHex(lat) || ContainsHex(lon);
            return FromString(lat, lon, isHex);
        }

        public static GeoCoordinates FromString(string lat, string lon, bool isHex)
        {
            if (lat == null || lon == null)
            {
                return GeoCoordinates.Empty;
            }

            // Lowercasing lets "NaN" in any case match the check below, and trimming lets padded
            // parts parse.
            lat = lat.ToLower().Trim();
            lon = lon.ToLower().Trim();

            if (lat.Length == 0 || lon.Length == 0)
            {
                return GeoCoordinates.Empty;
            }

            if (lat == "nan" || lon == "nan")
            {
                return GeoCoordinates.Empty;
            }

            double latitude;
            double longitude;
            if (isHex)
            {
                // int.Parse with HexNumber takes no sign and reads eight digits as two's
                // complement, so "ffffffff" yields -1. Text that isn't hex throws FormatException,
                // and too many digits throw OverflowException.
                latitude = int.Parse(lat, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo);
                longitude = int.Parse(lon, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo);
            }
            else
            {
                // Float with invariant info accepts a sign, '.' as the decimal point and an
                // exponent; text that doesn't parse throws.
                latitude = double.Parse(lat, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
                longitude = double.Parse(lon, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
            }

            // Either axis at exactly 0 yields Empty here, whereas TryFromString has no such check
            // and keeps such values.
            if (latitude == 0 || longitude == 0)
            {
                return GeoCoordinates.Empty;
            }

            // Scaling looks at the trimmed text, so the presence of a decimal point, not the
            // parsed value alone, decides whether to scale.
            latitude = ScaleIfMicroDegrees(lat, latitude);
            longitude = ScaleIfMicroDegrees(lon, longitude);

            return new GeoCoordinates(latitude, longitude);
        }

        public static bool TryFromString(string lat, string lon, bool isHex, out GeoCoordinates coordinates)
        {
            if (lat == null || lon == null)
            {
                coordinates = Empty;
                return false;
            }

            lat = lat.ToLower().Trim();
            lon = lon.ToLower().Trim();

            if (lat.Length == 0 || lon.Length == 0)
            {
                coordinates = Empty;
                return false;
            }

            if (lat == "nan" || lon == "nan")
            {
                coordinates = Empty;
                return false;
            }

            double latitude;
            double longitude;

            if (isHex)
            {
                // Out-of-range or non-hex text returns false here instead of throwing.
                if (!int.TryParse(lat, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out int latInt) ||
                    !int.TryParse(lon, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out int lonInt))
                {
                    coordinates = Empty;
                    return false;
                }

                latitude = latInt;
                longitude = lonInt;
            }
            else
            {
                if (!double.TryParse(lat, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out latitude) ||
                    !double.TryParse(lon, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out longitude))
                {
                    coordinates = Empty;
                    return false;
                }
            }

            latitude = ScaleIfMicroDegrees(lat, latitude);
            longitude = ScaleIfMicroDegrees(lon, longitude);

            coordinates = new GeoCoordinates(latitude, longitude);
            return true;
        }

        /// <summary>
        /// Treats a whole number beyond ±180 as millionths of a degree: "54721485" becomes
        /// 54.721485, while "123" and "200.5" (which has a point) stay as parsed. Exactly 180 is
        /// not scaled, and hex text never holds '.', so large hex values are always divided.
        /// </summary>
        private static double ScaleIfMicroDegrees(string text, double value)
        {
            // если координаты пришли без точки, но по модулю выше 180, считаем это микроградусами
            if (text.IndexOf('.') < 0 && Math.Abs(value) > 180)
            {
                return value / 1_000_000.0;
            }
            return value;
        }

        public static bool operator ==(GeoCoordinates a, GeoCoordinates b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(GeoCoordinates a, GeoCoordinates b)
        {
            return !a.Equals(b);
        }

        public override bool Equals(object obj)
        {
            if (obj is GeoCoordinates)
            {
                GeoCoordinates other = (GeoCoordinates)obj;
                return Equals(other);
            }

            return false;
        }

        public bool Equals(GeoCoordinates other)
        {
            // double.Equals has no tolerance, so values differing in the last bit are unequal; NaN
            // equals NaN, and 0.0 equals -0.0.
            return Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);
        }

        public override int GetHashCode()
        {
            return Utils.Hashcode.Combine(
                Latitude,
                Longitude);
        }
        
        public bool IsEmpty()
        {
            // Uses ==, so -0.0 on both axes also counts as empty.
            return Latitude == 0 && Longitude == 0;
        }

        public override string ToString()
        {
            // The invariant culture keeps '.' as the decimal point, so the ", " separator stays
            // the only comma and matches the comma form that TrySplit splits on.
            return Latitude.ToString(NumberFormatInfo.InvariantInfo) + ", " + Longitude.ToString(NumberFormatInfo.InvariantInfo);
        }
    }
}
