/*
 * Parses a BosMon vehicle line of the form address = location, short, long, where the address is 8
 * hex characters.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Text.RegularExpressions;

namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFmsFzgItem : BosMonItem
    {
        /// <summary>
        /// One instance is shared by all items. Each value may be quoted, which allows commas
        /// inside it, or unquoted up to the next comma.
        /// </summary>
        static Regex s_regex = new Regex(@"(?<n>[0-9a-fA-F]{8})\s*=\s*(""(?<loc>[^""]*)""|(?<loc>[^,]*))\s*,\s*(""(?<s>[^""]*)""|(?<s>[^,]*))\s*,\s*(""(?<l>[^""]*)""|(?<l>[^,]*))\s*",
            RegexOptions.Compiled);

        /// <summary>
        /// Rejects null with BosMonArgumentNullException, and any length other than 8 or a failed
        /// Converter.IsHex check with BosMonArgumentException.
        /// </summary>
        protected override void ValidateAddress(string address)
        {
            if (address == null)
            {
                throw new BosMonArgumentNullException();
            }

            if (address.Length != 8)
            {
                throw new BosMonArgumentException();
            }

            if (!Converter.IsHex(address))
            {
                throw new BosMonArgumentException();
            }
        }

        public BosMonFmsFzgItem(string line) 
        {
            if (string.IsNullOrEmpty(line))
            {
                throw new BosMonArgumentNullException();
            }

            // For example, 12345678 = Wache, HLF, Loeschfahrzeug gives Location "Wache",
            // ShortDescription "HLF" and LongDescription "Loeschfahrzeug".
            Match f_match = s_regex.Match(line);
            if (f_match.Success)
            {
                Address = f_match.Groups["n"].Value;
                Location = f_match.Groups["loc"].Value;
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
