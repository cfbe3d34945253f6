
namespace HttpServer.Extensions
{
    using System.Collections.Generic;

    /// <summary>
    /// Adds extensions for the <see cref="System.Security.Cryptography.X509Certificates.X509Certificate2"/> class.
    /// </summary>
    public static class X509Certificate2Extensions
    {
        /// <summary>
        /// The first value of a subject field (e.g. "O="), or null.
        /// </summary>
        public static string GetField(this System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, string field)
        {
            List<string> values = Parse(certificate.Subject, field);
            return values != null && values.Count > 0 ? values[0] : null;
        }

        /// <summary>
        /// Recursively collects every value that follows the delimiter, up to the next comma. An
        /// equals sign is appended to the delimiter if it lacks one. Null data returns null, and data
        /// without the delimiter returns an empty list. For example, "CN=a,O=b,CN=c" with "CN="
        /// gives ["a", "c"].
        /// </summary>
        public static List<string> Parse(string data, string delimiter)
        {
            if (data == null)
            {
                return null;
            }

            if (!delimiter.EndsWith("=")) 
                delimiter += "=";

            if (!data.Contains(delimiter))
            {
                return new List<string>();
            }

            var result = new List<string>();
            var startIndex = data.IndexOf(delimiter) + delimiter.Length;
            var delimeterIndex = data.IndexOf(',', startIndex) - startIndex;

            // An empty value right after the delimiter ends parsing, and it also drops any values
            // already found.
            if (delimeterIndex == 0)
            {
                return new List<string>();
            }
            
            if (delimeterIndex > 0)
            {
                result.Add(data.Substring(startIndex, delimeterIndex));
                // The remainder starts at the comma, so the next search can match a delimiter
                // placed after it.
                var subResult = Parse(data.Substring(startIndex + delimeterIndex), delimiter);
                if (subResult != null)
                {
                    result.AddRange(subResult);
                }
            }
            else
            {
                // There is no further comma, so the value runs to the end of the string.
                result.Add(data.Substring(startIndex));
            }

            return result;
        }
    }
}
