/*
 * Decides whether a new set of descriptions differs from the current one and, if it does, builds
 * the array to store. TryCreate treats null input as Empty and compares both sides as sets through
 * ContainsSameItems, ignoring nulls, order and repeats. Only when they differ does it call
 * CopyDistinct for a compacted copy without nulls or duplicates.
 */
using System;
using System.Collections.Generic;

namespace BosMon.Data.Descriptions
{
    internal static class DescriptionAssignments
    {
        /// <summary>
        /// A shared zero-length array that TryCreate puts in place of null input, so null and empty
        /// descriptions compare the same.
        /// </summary>
        public static readonly IDescriptionWithParent[] Empty = new IDescriptionWithParent[0];

        /// <summary>
        /// Returns false with null assignments when nothing changed, and current must be non-null.
        /// Example: current [A,B] and descriptions [B,null,A,A] count as equal, while descriptions
        /// [A] give true and [A].
        /// </summary>
        public static bool TryCreate(
            IDescriptionWithParent[] current,
            IReadOnlyList<IDescriptionWithParent> descriptions,
            out IDescriptionWithParent[] assignments)
        {
            if (descriptions == null)
                descriptions = Empty;

            if (ContainsSameItems(current, descriptions))
            {
                assignments = null;
                return false;
            }

            assignments = CopyDistinct(descriptions);
            return true;
        }

        /// <summary>
        /// Both directions use Equals: every non-null new item must be in current, and every
        /// current item must be in the new list.
        /// </summary>
        private static bool ContainsSameItems(
            IDescriptionWithParent[] current,
            IReadOnlyList<IDescriptionWithParent> descriptions)
        {
            for (int i = 0; i < descriptions.Count; ++i)
            {
                var item = descriptions[i];
                if (item != null && Array.IndexOf(current, item) < 0)
                    return false;
            }

            foreach (var item in current)
            {
                if (!Contains(descriptions, item))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Example: [A,null,A,B] fills a length-4 array with A and B, giving count 2, and is then
        /// resized to [A,B]; IndexOf searches only the filled prefix.
        /// </summary>
        private static IDescriptionWithParent[] CopyDistinct(
            IReadOnlyList<IDescriptionWithParent> descriptions)
        {
            var copy = new IDescriptionWithParent[descriptions.Count];
            int count = 0;

            for (int i = 0; i < descriptions.Count; ++i)
            {
                var item = descriptions[i];
                if (item != null && Array.IndexOf(copy, item, 0, count) < 0)
                    copy[count++] = item;
            }

            if (count < copy.Length)
                Array.Resize(ref copy, count);

            return copy;
        }

        private static bool Contains(IReadOnlyList<IDescriptionWithParent> list, IDescriptionWithParent item)
        {
            var comparer = EqualityComparer<IDescriptionWithParent>.Default;
            for (int i = 0; i < list.Count; ++i)
            {
                if (comparer.Equals(list[i], item))
                    return true;
            }

            return false;
        }
    }
}
