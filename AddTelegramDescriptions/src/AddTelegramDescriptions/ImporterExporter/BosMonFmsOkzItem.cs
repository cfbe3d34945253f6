/*
 * Parses a BosMon line of the form key = short, long, where the 4-character key is two hex
 * characters followed by two decimal digits.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Text.RegularExpressions;

namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFmsOkzItem : BosMonItem
    {
        /// <summary>
        /// The key pattern is narrower than ValidateAddress, which only checks length 4 and
        /// Converter.IsHex. For example, "0A12" passes both, while "0AB2" already fails the regex.
        /// </summary>
        Regex s_regex = new Regex(@"(?<n>[0-9a-fA-F]{2}[0-9]{2})\s*=\s*(""(?<s>[^""]*)""|(?<s>[^,]*))\s*,\s*(""(?<l>[^""]*)""|(?<l>[^,]*))\s*",
            RegexOptions.Compiled);

        protected override void ValidateAddress(string address)
        {
            if (address == null)
            {
                throw new BosMonArgumentNullException();
            }
            if (address.Length != 4)
            {
                throw new BosMonArgumentException();
            }
            if (!Converter.IsHex(address))
            {
                throw new BosMonArgumentException();
            }
        }

        public BosMonFmsOkzItem(string line) 
        {
            if (string.IsNullOrEmpty(line))
            {
                throw new BosMonArgumentNullException();
            }

            // A line that does not match throws BosMonArgumentException, which BosMonFile counts
            // as a failed item.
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
