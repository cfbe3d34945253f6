/*
 * Keeps keyword-to-text pairs and completes an alarm keyword pair from whichever half the caller
 * supplies. Inputs are trimmed, and blank values count as missing. When both halves are given,
 * they are returned unchanged. When only one is given, the list is searched case-insensitively to
 * fill in the other. Subclasses fill the list through Insert.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.VisualBasic;

using BosMon;
using BosMon.Utils;
using BosMon.IO;

using BosMon.Data.Keyword;

using HorusSpv;
using JMapi;


namespace TelegramInformation.Keyword
{
    internal class AlarmKeywordDictionary
    {

        /// <summary>
        /// Entries stay in insertion order, and Search returns the first match, so with duplicate
        /// keywords or texts the earliest entry wins.
        /// </summary>
        private List<AlarmKeywordItem> _items = new List<AlarmKeywordItem>();

        public AlarmKeywordDictionary()
        {

        }

        protected List<AlarmKeywordItem> Items
        {
            get
            {
                return _items;
            }
        }

        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Returns null when both inputs are null or whitespace, or when the single given value has
        /// no match. Example: ("  f1 ", null) trims to "f1", and an item with Keyword "F1" and Text
        /// "Fire" yields KeyShort "f1" and KeyLong "Fire".
        /// </summary>
        public IAlarmKeywords Search(string keywordShort, string keywordLong)
        {
            if (!(keywordShort == null))
                keywordShort = keywordShort.Trim();
            if (keywordShort != null && keywordShort.Length == 0)
                keywordShort = null;

            if (!(keywordLong == null))
                keywordLong = keywordLong.Trim();
            if (keywordLong != null && keywordLong.Length == 0)
                keywordLong = null;

            if (keywordShort == null && keywordLong == null)
                return null;

            var retVal = new TelegramAlarmKeywords();

            // With both halves present, the list is never consulted.
            if (!(keywordShort == null) && !(keywordLong == null))
            {
                retVal.KeyShort = keywordShort;
                retVal.KeyLong = keywordLong;
                return retVal;
            }

            if (!(keywordShort == null))
            {
                retVal.KeyShort = keywordShort;
                foreach (var item in _items)
                {
                    if (item.Keyword.Equals(keywordShort, StringComparison.OrdinalIgnoreCase))
                    {
                        retVal.KeyLong = item.Text;
                        return retVal;
                    }
                }
            }
            else
            {
                retVal.KeyLong = keywordLong;
                foreach (var keyword in _items)
                {
                    // Matches on the text, so the returned KeyShort carries the stored keyword's
                    // casing while KeyLong keeps the caller's.
                    if (keyword.Text.Equals(keywordLong, StringComparison.OrdinalIgnoreCase))
                    {
                        retVal.KeyShort = keyword.Keyword;
                        return retVal;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Null items are dropped, so Count covers only real entries.
        /// </summary>
        protected void Insert(AlarmKeywordItem item)
        {
            if (item != null)
            {
                Items.Add(item);
            }
        }
    }
}
