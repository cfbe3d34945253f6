/*
 * Parses a BosMon ZVEI line of the form address = location, short, long, where the address is
 * exactly five decimal digits.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Text.RegularExpressions;

namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonZveiItem : BosMonItem
    {
        /// <summary>
        /// For example, 12345 = Ort, Kurz, Lang gives Address "12345", Location "Ort",
        /// ShortDescription "Kurz" and LongDescription "Lang".
        /// </summary>
        static Regex s_zveiRegex = new Regex(@"(?<n>[0-9]{5})\s*=\s*(""(?<l>[^""]*)""|(?<l>[^,]*))\s*,\s*(""(?<s>[^""]*)""|(?<s>[^,]*))\s*,\s*(""(?<d>[^""]*)""|(?<d>[^,]*))\s*",
            RegexOptions.Compiled);

        protected override void ValidateAddress(string address)
        {
            if (address == null)
            {
                throw new BosMonArgumentNullException();
            }

            // Convert.ToUInt32 runs before the length check and throws its own FormatException or
            // OverflowException for non-numeric or too large text; the regex already limits keys
            // to five digits.
            UInt32 val = Convert.ToUInt32(address);

            if (address.Length != 5)
            {
                throw new BosMonArgumentNullException();
            }
        }

        public BosMonZveiItem(string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                throw new BosMonArgumentNullException();
            }
            
            Match f_match = s_zveiRegex.Match(line);
            if (f_match.Success)
            {
                Address = f_match.Groups["n"].Value;
                Location = f_match.Groups["l"].Value;
                ShortDescription = f_match.Groups["s"].Value;
                LongDescription = f_match.Groups["d"].Value;
            }
            else
            {
                throw new BosMonArgumentException();
            }
        }
    }
}
