/*
 * Builds int hash codes in two ways. The Combine overloads fold two to eight values in argument
 * order: start from 17, then for each value multiply by 23 and add its GetHashCode, with null
 * counting as 0. Their result is only as stable as those per-value hashes. GetStableHashCode32
 * instead hashes a string's characters directly, packing two characters per int through ReadPair,
 * so its result does not depend on string.GetHashCode. All members are static and keep no state.
 */
namespace BosMon.Utils
{
    public static class Hashcode
    {
        public static int Combine<T1, T2>(T1 value1, T2 value2) {
            // Unchecked lets the multiply-add wrap on overflow instead of throwing under a checked
            // build. For example, Combine(1, 2) gives 17*23+1 = 392, then 392*23+2 = 9018.
            // Combine(2, 1) gives 393*23+1 = 9040, so argument order changes the result.
            unchecked {
                int hash = 17;
                // A null argument contributes 0, the same as a value whose own hash is 0.
                hash = hash * 23 + (value1 == null ? 0 : value1.GetHashCode());
                hash = hash * 23 + (value2 == null ? 0 : value2.GetHashCode());
                return hash;
            }
        }

        public static int Combine<T1, T2, T3>(T1 value1, T2 value2, T3 value3)
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + (value1 == null ? 0 : value1.GetHashCode());
                hash = hash * 23 + (value2 == null ? 0 : value2.GetHashCode());
                hash = hash * 23 + (value3 == null ? 0 : value3.GetHashCode());
                return hash;
            }
        }

        public static int Combine<T1, T2, T3, T4>(T1 value1, T2 value2, T3 value3, T4 value4)
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + (value1 == null ? 0 : value1.GetHashCode());
                hash = hash * 23 + (value2 == null ? 0 : value2.GetHashCode());
                hash = hash * 23 + (value3 == null ? 0 : value3.GetHashCode());
                hash = hash * 23 + (value4 == null ? 0 : value4.GetHashCode());
                return hash;
            }
        }

        public static int Combine<T1, T2, T3, T4, T5>(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5)
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + (value1 == null ? 0 : value1.GetHashCode());
                hash = hash * 23 + (value2 == null ? 0 : value2.GetHashCode());
                hash = hash * 23 + (value3 == null ? 0 : value3.GetHashCode());
                hash = hash * 23 + (value4 == null ? 0 : value4.GetHashCode());
                hash = hash * 23 + (value5 == null ? 0 : value5.GetHashCode());
                return hash;
            }
        }

        public static int Combine<T1, T2, T3, T4, T5, T6>(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5, T6 value6)
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + (value1 == null ? 0 : value1.GetHashCode());
                hash = hash * 23 + (value2 == null ? 0 : value2.GetHashCode());
                hash = hash * 23 + (value3 == null ? 0 : value3.GetHashCode());
                hash = hash * 23 + (value4 == null ? 0 : value4.GetHashCode());
                hash = hash * 23 + (value5 == null ? 0 : value5.GetHashCode());
                hash = hash * 23 + (value6 == null ? 0 : value6.GetHashCode());
                return hash;
            }
        }

        public static int Combine<T1, T2, T3, T4, T5, T6, T7>(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5, T6 value6, T7 value7)
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + (value1 == null ? 0 : value1.GetHashCode());
                hash = hash * 23 + (value2 == null ? 0 : value2.GetHashCode());
                hash = hash * 23 + (value3 == null ? 0 : value3.GetHashCode());
                hash = hash * 23 + (value4 == null ? 0 : value4.GetHashCode());
                hash = hash * 23 + (value5 == null ? 0 : value5.GetHashCode());
                hash = hash * 23 + (value6 == null ? 0 : value6.GetHashCode());
                hash = hash * 23 + (value7 == null ? 0 : value7.GetHashCode());
                return hash;
            }
        }

        /// <summary>
        /// Eight is the widest overload; more values can be folded by passing a Combine result as
        /// one argument.
        /// </summary>
        public static int Combine<T1, T2, T3, T4, T5, T6, T7, T8>(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5, T6 value6, T7 value7, T8 value8)
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + (value1 == null ? 0 : value1.GetHashCode());
                hash = hash * 23 + (value2 == null ? 0 : value2.GetHashCode());
                hash = hash * 23 + (value3 == null ? 0 : value3.GetHashCode());
                hash = hash * 23 + (value4 == null ? 0 : value4.GetHashCode());
                hash = hash * 23 + (value5 == null ? 0 : value5.GetHashCode());
                hash = hash * 23 + (value6 == null ? 0 : value6.GetHashCode());
                hash = hash * 23 + (value7 == null ? 0 : value7.GetHashCode());
                hash = hash * 23 + (value8 == null ? 0 : value8.GetHashCode());
                return hash;
            }
        }

        /// <summary>
        /// Deterministic non-cryptographic 32-bit hash intended for persistence-safe identifiers.
        /// Unlike .NET string.GetHashCode(), this value is stable across processes and framework/runtime versions.
        /// </summary>
        public static int GetStableHashCode32(string value)
        {
            // Null hashes to 0 rather than throwing.
            if (value == null)
            {
                return 0;
            }

            unchecked
            {
                // Both lanes start from the same seed; hash1 takes characters 0-1 of each
                // four-character block and hash2 takes characters 2-3.
                int hash1 = (5381 << 16) + 5381;
                int hash2 = hash1;

                int i = 0;
                int length = value.Length;
                // The test is length > 2, so a block with only three characters left still enters
                // the loop, and ReadPair pads the missing fourth character with 0. Trace for
                // length 3: one pass mixes chars 0-1 into hash1 and char 2 plus a 0 into hash2,
                // then length becomes -1 and the tail step is skipped.
                while (length > 2)
                {
                    // Each step multiplies by 33 (shift by 5 plus itself), adds the arithmetic
                    // right shift by 27 to fold high bits back down, then XORs in the packed pair.
                    hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ ReadPair(value, i);
                    hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ ReadPair(value, i + 2);
                    i += 4;
                    length -= 4;
                }

                // Only 1 or 2 characters can remain here, and they go into hash1 alone. For a
                // 2-character string the loop never runs, so hash2 stays at the seed.
                if (length > 0)
                {
                    hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ ReadPair(value, i);
                }

                // The lanes merge with hash2 scaled by a fixed multiplier, wrapping on overflow.
                // An empty string still returns this mix of the two seeds, not 0.
                return hash1 + (hash2 * 1566083941);
            }
        }

        /// <summary>
        /// Packs two UTF-16 code units into one int: the first in the low 16 bits and the second in
        /// the high 16 bits. Any index past the end reads as 0.
        /// </summary>
        private static int ReadPair(string value, int index)
        {
            int first = index < value.Length ? value[index] : 0;
            int second = index + 1 < value.Length ? value[index + 1] : 0;
            // A second character of 0x8000 or above sets the sign bit, so the packed value can be
            // negative.
            return first | (second << 16);
        }
    }
}
