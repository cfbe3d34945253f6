/*
 * Null-tolerant helpers for joining arrays and sequences into text, parsing delimited integer
 * lists and treating arrays as small sets. Array results are newly built except where an input is
 * returned as-is, which happens for null inputs and some early exits. Callers must therefore use
 * the return value rather than expect their own array to change. Set-like helpers compare with
 * default equality by linear search.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BosMon.Utils {

    public static class ArrayEx {

        private static string IntToString(int i)
        {
            return i.ToString();
        }

        /// <summary>
        /// Lowercase, unlike bool.ToString, which yields "True" and "False".
        /// </summary>
        private static string BoolToString(bool b)
        {
            return b ? "true" : "false";
        }

        private static string LongToString(long l)
        {
            return l.ToString();
        }

        public static bool IsNullOrEmpty<T>(T[] array) {
            return (array == null || array.Length == 0);
        }

        /// <summary>
        /// Null data gives an empty string. The separator goes only between values that are
        /// written, so with omitEmpty, {"a", "", null, "b"} joined by "," gives "a,b"; without it,
        /// null and empty still take a slot, giving "a,,,b".
        /// </summary>
        public static string Concat(string separator, IEnumerable<string> data, bool omitEmpty = true)
        {
            if (data == null) {
                return "";
            }

            StringBuilder builder = new StringBuilder();

            bool foundAny = false;

            foreach (string val in data)
            {
                if (omitEmpty && string.IsNullOrEmpty(val))
                {
                    continue;
                }

                if (foundAny)
                {
                    builder.Append(separator);
                }

                foundAny = true;

                builder.Append(val);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Null items become empty strings before the omitEmpty check, so with omitEmpty they are
        /// skipped and without it they leave an empty slot between separators.
        /// </summary>
        public static string Concat<T>(string separator, IEnumerable<T> data, bool omitEmpty = true)
        {
            if (data == null)
            {
                return "";
            }

            StringBuilder builder = new StringBuilder();

            bool foundAny = false;

            foreach (T item in data)
            {
                string val = item != null ? item.ToString() : string.Empty;

                if (omitEmpty && string.IsNullOrEmpty(val))
                {
                    continue;
                }

                if (foundAny)
                {
                    builder.Append(separator);
                }

                foundAny = true;

                builder.Append(val);
            }

            return builder.ToString();
        }

        /// <summary>
        /// A string[] call with an explicit omitEmpty binds here and goes through the range
        /// overload over the whole array.
        /// </summary>
        public static string Concat(string separator, string[] data, bool omitEmpty) {

            if (data != null) {
                return ArrayEx.Concat(separator, data, 0, data.Length, omitEmpty);
            }

            return string.Empty;
        }

        /// <summary>
        /// Walks at most length items from start and stops at the array's end, so an over-long
        /// length is clipped: start 1, length 10 over {"a","b","c"} with separator "," yields
        /// "b,c". Null data yields an empty string.
        /// </summary>
        public static string Concat(string separator, string[] data, int start, int length, bool omitEmpty)
        {
            StringBuilder builder = new StringBuilder();

            if (data != null) {

                bool foundAny = false;

                for (int i = start; (i < data.Length && i < (start + length)); i++) {

                    if (omitEmpty && string.IsNullOrEmpty(data[i])) {
                        continue;
                    }

                    if (foundAny) {
                        builder.Append(separator);
                    }

                    foundAny = true;

                    builder.Append(data[i] ?? "");

                }

            }

            return builder.ToString();



        }


        /// <summary>
        /// Null or empty input gives an empty string; otherwise each value is converted with the
        /// current culture and joined, and the long overload below works the same way.
        /// </summary>
        public static string Concat(string separator, int[] data) {

            if (data == null || data.Length == 0) {
                return "";
            }

            return String.Join(separator, Array.ConvertAll(data, new Converter<int, string>(IntToString)));
            
        }

        public static string Concat(string separator, long[] data)
        {
            if (data == null || data.Length == 0)
            {
                return "";
            }

            return String.Join(separator, Array.ConvertAll(data, new Converter<long, string>(LongToString)));

        }

        public static string Concat(string separator, bool[] data)
        {
            if (data == null || data.Length == 0)
            {
                return "";
            }

            return String.Join(separator, Array.ConvertAll(data, new Converter<bool, string>(BoolToString)));

        }

        /// <summary>
        /// Null or empty input returns null. Every part must parse as an invariant-culture integer
        /// or Int32.Parse throws, so "1,,2" fails on its empty middle part, while "1, 2" parses
        /// because NumberStyles.Integer allows surrounding spaces.
        /// </summary>
        public static int[] ExplodeInt(char delimiter, string value) {

            if (value == null || value.Length == 0) {
                return null;
            }

            var parts = value.Split(new char[] { delimiter });
            int[] result = new int[parts.Length];

            for (int i = 0; i < parts.Length; i++)
            {
                result[i] = Int32.Parse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture);
            }

            return result;

        }


        /// <summary>
        /// Unlike ExplodeInt, bad parts are skipped rather than fatal: "1,x,3" gives {1, 3} and
        /// returns false. Null or empty input gives null values and returns true.
        /// </summary>
        public static bool TryExplodeInt(char delimiter, string value, out int[] values) {

            bool result = true;

            if (value == null || value.Length == 0)
            {
                values = null;
            } else {

                var parts = value.Split(new char[] { delimiter });

                List<int> valueArr = new List<int>(parts.Length);

                for (int i = 0; i < parts.Length; i++) {

                    int num;

                    if (Int32.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out num)) {
                        valueArr.Add(num);
                    } else {
                        result = false;
                    }

                }

                values = valueArr.ToArray();

            }
              
            return result;

        }

        /// <summary>
        /// Outputs are never null: a null input counts as empty, so its counterpart is copied
        /// whole. Duplicates are kept, so {1, 1, 2} against {2} gives onlyIn1 {1, 1}. Each lookup
        /// scans the other array, costing length1 × length2 comparisons.
        /// </summary>
        public static void Differences<T>(T[] array1, T[] array2, out T[] onlyIn1, out T[] onlyIn2)
        {

            List<T> resultArr = new List<T>();


            if (array1 != null) {

                foreach (T item in array1)
                {
                    if (array2 == null || Array.IndexOf<T>(array2, item) < 0)
                    {
                        resultArr.Add(item);
                    }
                }

            }

            onlyIn1 = resultArr.ToArray();

            // The list is reused for the second result; ToArray above already copied the first one
            // out.
            resultArr.Clear();

            if (array2 != null) {

                foreach (T item in array2)
                {
                    if (array1 == null || Array.IndexOf<T>(array1, item) < 0)
                    {
                        resultArr.Add(item);
                    }
                }

            }

            onlyIn2 = resultArr.ToArray();

        }

        /// <summary>
        /// True as soon as any element of arr1 occurs in arr2; a null array on either side gives
        /// false.
        /// </summary>
        public static bool Intersect<T>(T[] arr1, T[] arr2)
        {

            if (arr1 != null && arr2 != null)
            {
                foreach (T item in arr1)
                {
                    if (Array.IndexOf<T>(arr2, item) >= 0)
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Only the first occurrence is removed: {1, 2, 1} without 1 gives {2, 1}. A null array or
        /// null item returns the same array instance unchanged.
        /// </summary>
        public static T[] RemoveItem<T>(this T[] array1, T item)
        {

            if (array1 == null || item == null)
            {
                return array1;
            }

            List<T> result = new List<T>(array1);

            result.Remove(item);

            return result.ToArray();

        }

        /// <summary>
        /// Each element of array2 removes at most one matching element, so duplicates in array1
        /// survive unless array2 repeats them too; null elements of array2 are ignored.
        /// </summary>
        public static T[] RemoveItems<T>(T[] array1, T[] array2)
        {

            if (array1 == null || array2 == null) {
                return array1;
            }

            List<T> result = new List<T>(array1);

            foreach (T item in array2) {

                if (item == null) {
                    continue;
                }

                result.Remove(item);

            }

            return result.ToArray();

        }


        /// <summary>
        /// A null item leaves the array unchanged, and onlyIfMissing skips items already present.
        /// Array.Resize allocates a new array, so the returned reference must replace the caller's
        /// variable.
        /// </summary>
        public static T[] AddItem<T>(T[] array1, T item, bool onlyIfMissing = false)
        {

            if (item == null)
            {
                return array1;
            }

            if (onlyIfMissing && array1 != null && array1.Contains(item))
            {   
                return array1;
            }

            if (array1 == null)
            {
                return new T[] { item };
            }

            Array.Resize(ref array1, array1.Length + 1);
            array1[array1.Length - 1] = item;

            return array1;

        }


        /// <summary>
        /// When either side is null the other array itself is returned, not a copy, so the result
        /// can alias an input.
        /// </summary>
        public static T[] Merge<T>(this T[] array1, T[] array2)
        {

            if (array1 == null) {
                return array2;
            }

            if (array2 == null) {
                return array1;
            }

            T[] result = new T[array1.Length + array2.Length];

            Array.Copy(array1, 0, result, 0, array1.Length);
            Array.Copy(array2, 0, result, array1.Length, array2.Length);


            return result;

        }

        /// <summary>
        /// Same as appending with AddItem, except there is no duplicate check.
        /// </summary>
        public static T[] Merge<T>(this T[] array1, T item2)
        {

            if (item2 == null)
            {
                return array1;
            }

            if (array1 == null)
            {
                return new T[] { item2 };
            }

            T[] result = new T[array1.Length + 1];

            Array.Copy(array1, 0, result, 0, array1.Length);
            result[array1.Length] = item2;

            return result;

        }





    }
}
