/*
 * Parses a BosMon status line of the form key = short, long with a 3-character key. The first two
 * characters become the address and the third sets Location to "1" or "0".
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Text.RegularExpressions;

namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonFmsStatusItem : BosMonItem
    {
        /// <summary>
        /// Each of the three key characters may be hex or '*', but later checks narrow this: only
        /// the first may be '*' in the stored address, and the third must be hex.
        /// </summary>
        Regex s_regex = new Regex(@"(?<n>[0-9a-fA-F\*][0-9a-fA-F\*]{2})\s*=\s*(""(?<s>[^""]*)""|(?<s>[^,]*))\s*,\s*(""(?<l>[^""]*)""|(?<l>[^,]*))\s*",
            RegexOptions.Compiled);

        /// <summary>
        /// Requires exactly 2 characters, the first '*' or hex and the second hex, so "*3" passes
        /// and "3*" is rejected.
        /// </summary>
        protected override void ValidateAddress(string address)
        {
            if (address == null)
            {
                throw new BosMonArgumentNullException();
            }

            if (address.Length != 2)
            {
                throw new BosMonArgumentException();
            }

            // Erste Stelle: * oder 0-F
            if (address[0] != '*' && !Converter.IsHex(address[0]))
            {
                throw new BosMonArgumentException();
            }

            // Zweite Stelle: 0-F
            if (!Converter.IsHex(address[1]))
            {
                throw new BosMonArgumentException();
            }
        }

        public BosMonFmsStatusItem(string line) 
        {
            if (string.IsNullOrEmpty(line))
            {
                throw new BosMonArgumentNullException();
            }

            Match f_match = s_regex.Match(line);
            if (f_match.Success)
            {
                // Third character read as hex, e.g. "1A3" gives 3, so Location "1"; "1A0" gives
                // Location "0". A '*' here is rejected as an invalid argument.
                if (!Converter.IsHex(f_match.Groups["n"].Value[2]))
                {
                    throw new BosMonArgumentException();
                }
                UInt32 num = Convert.ToUInt32(f_match.Groups["n"].Value[2].ToString(), 16);
                // Only the first two key characters are validated and stored; for example, "*30"
                // gives Address "*3" and Location "0".
                Address = f_match.Groups["n"].Value.Substring(0, 2);
                Location = num > 0 ? "1" : "0";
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
