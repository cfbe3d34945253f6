using System;
using System.Collections.Generic;

namespace BosMon.Utils {

    /// <summary>
    /// Identifiers, unix-time conversions and string helpers shared by the plugins.
    /// </summary>
    public static class Misc {

        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly Random s_random = new Random();
        private static readonly HashSet<int> s_uids = new HashSet<int>();

        /// <summary>
        /// Returns a new positive identifier, unique within the current program run.
        /// </summary>
        public static int CreateUID() {
            lock (s_uids) {
                int uid;
                do {
                    uid = s_random.Next(1, int.MaxValue);
                } while (!s_uids.Add(uid));
                return uid;
            }
        }

        /// <summary>
        /// Returns the identifier of a name: the same name gives the same positive identifier in every run.
        /// </summary>
        public static int CreateUID(string name) {
            uint hash = 2166136261;
            foreach (char c in name ?? string.Empty) {
                hash = (hash ^ c) * 16777619;
            }
            return (int) (hash & 0x7fffffff) | 1;
        }

        /// <summary>
        /// Converts ticks (UTC if <paramref name="isUtc"/>, else local time) to seconds since 1970-01-01 UTC.
        /// </summary>
        public static long ConvertToUnixTimestamp(long ticks, bool isUtc = false) {
            return ConvertToUnixTimestampMilli(ticks, isUtc) / 1000;
        }

        public static long ConvertToUnixTimestamp(DateTime time, bool isUtc = false) {
            return ConvertToUnixTimestamp(time.Ticks, isUtc);
        }

        /// <summary>
        /// Converts ticks (UTC if <paramref name="isUtc"/>, else local time) to milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long ConvertToUnixTimestampMilli(long ticks, bool isUtc = false) {
            DateTime time = new DateTime(ticks, isUtc ? DateTimeKind.Utc : DateTimeKind.Local);
            return (long) (time.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        public static long ConvertToUnixTimestampMilli(DateTime time, bool isUtc = false) {
            return ConvertToUnixTimestampMilli(time.Ticks, isUtc);
        }

        /// <summary>
        /// Converts seconds since 1970-01-01 UTC to a UTC time if <paramref name="toUtc"/>, else to local time.
        /// </summary>
        public static DateTime ConvertFromUnixTimestamp(long timestamp, bool toUtc = false) {
            return ConvertFromUnixTimestampMilli(timestamp * 1000, toUtc);
        }

        /// <summary>
        /// Converts milliseconds since 1970-01-01 UTC to a UTC time if <paramref name="toUtc"/>, else to local time.
        /// </summary>
        public static DateTime ConvertFromUnixTimestampMilli(long timestamp, bool toUtc = false) {
            DateTime utc = UnixEpoch.AddMilliseconds(timestamp);
            return toUtc ? utc : utc.ToLocalTime();
        }

        /// <summary>
        /// Replaces each occurrence of <paramref name="oldValue"/>, compared as <paramref name="comparison"/> says.
        /// </summary>
        public static string Replace(string text, string oldValue, string newValue, StringComparison comparison) {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(oldValue)) {
                return text;
            }
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            int start = 0, index;
            while ((index = text.IndexOf(oldValue, start, comparison)) >= 0) {
                result.Append(text, start, index - start).Append(newValue);
                start = index + oldValue.Length;
            }
            return result.Append(text, start, text.Length - start).ToString();
        }
    }
}
