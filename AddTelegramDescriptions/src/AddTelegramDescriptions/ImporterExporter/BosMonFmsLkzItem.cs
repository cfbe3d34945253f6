/*
 * Parses a BosMon line of the form key = short, long whose address is one hex character, the same
 * layout as the "bos" items.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Text.RegularExpressions;

namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFmsLkzItem : BosMonItem
    {
        Regex s_regex = new Regex(@"(?<n>[0-9a-fA-F])\s*=\s*(""(?<s>[^""]*)""|(?<s>[^,]*))\s*,\s*(""(?<l>[^""]*)""|(?<l>[^,]*))\s*",
            RegexOptions.Compiled);

        /// <summary>
        /// Null gives BosMonArgumentNullException; a length other than 1, or a character failing
        /// Converter.IsHex, gives BosMonArgumentException.
        /// </summary>
        protected override void ValidateAddress(string address)
        {
            if (address == null)
            {
                throw new BosMonArgumentNullException();
            }

            if (address.Length != 1)
            {
                throw new BosMonArgumentException();
            }

            if (!Converter.IsHex(address[0]))
            {
                throw new BosMonArgumentException();
            }
        }

        public BosMonFmsLkzItem(string line) 
        {
            if (string.IsNullOrEmpty(line))
            {
                throw new BosMonArgumentNullException();
            }

            // A line without '=' after the hex key, or without the comma between the two
            // descriptions, does not match and is rejected.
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
