/*
 * Parses one BosMon line of the form key = short, long into an item whose address is a single hex
 * character.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Text.RegularExpressions;

namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFmsBosItem : BosMonItem
    {
        /// <summary>
        /// Each value is either quoted, so it may contain commas, or runs up to the next comma with
        /// its trailing spaces kept. For example, 3 = "Kurz, A", Lang gives "3", "Kurz, A" and
        /// "Lang".
        /// </summary>
        Regex s_regex = new Regex(@"(?<n>[0-9a-fA-F])\s*=\s*(""(?<s>[^""]*)""|(?<s>[^,]*))\s*,\s*(""(?<l>[^""]*)""|(?<l>[^,]*))\s*",
            RegexOptions.Compiled);

        protected override void ValidateAddress(string address)
        {
            if (address == null || address.Length != 1)
            {
                throw new BosMonArgumentException();
            }

            if (!Converter.IsHex(address[0]))
            {
                throw new BosMonArgumentException();
            }
        }

        public BosMonFmsBosItem(string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                throw new BosMonArgumentNullException();
            }

            // Address is set through the base setter, so ValidateAddress runs on the matched key
            // and may throw.
            Match f_match = s_regex.Match(line);
            if (f_match.Success)
            {
                Address = f_match.Groups["n"].Value;
                ShortDescription = f_match.Groups["s"].Value;
                LongDescription = f_match.Groups["l"].Value;
            }
            else
            {
                throw new BosMonArgumentException();
            }
        }
    }
}
