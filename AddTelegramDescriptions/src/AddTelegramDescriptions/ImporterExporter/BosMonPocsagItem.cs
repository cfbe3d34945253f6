/*
 * Parses a BosMon POCSAG line of the form number[function] = location, short, long into an item
 * whose address is 7 digits followed by a function letter or '*'.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Text.RegularExpressions;

namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonPocsagItem : BosMonItem
    {
        /// <summary>
        /// The number has 1 to 7 digits, optionally followed directly by a letter from a to d or by
        /// '*'. The values come in the order location, short, then long (group d).
        /// </summary>
        static Regex s_pocsagAddressRegex = new Regex(@"(?<n>[0-9]{1,7})(?<f>([a-d]|\*)?)\s*=\s*(""(?<l>[^""]*)""|(?<l>[^,]*))\s*,\s*(""(?<s>[^""]*)""|(?<s>[^,]*))\s*,\s*(""(?<d>[^""]*)""|(?<d>[^,]*))\s*",
            RegexOptions.Compiled);

        /// <summary>
        /// Expects the padded form built by the constructor: 8 characters, the last being 'a' to
        /// 'd' or '*', and the first seven passing Converter.IsDez.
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

            if (address[7] != '*')
            {
                if (address[7] < 'a' || address[7] > 'd')
                {
                    throw new BosMonArgumentException();
                }
            }

            if (!Converter.IsDez(address.Substring(0, 7)))
            {
                throw new BosMonArgumentException();
            }
        }
        
        public BosMonPocsagItem(string line)
        {
            Match f_match = s_pocsagAddressRegex.Match(line);
            if (f_match.Success)
            {
                if (!string.IsNullOrEmpty(f_match.Groups["f"].Value))
                {
                    // With a function letter the digits are padded to 7 and the letter appended.
                    Address = f_match.Groups["n"].Value.PadLeft(7, '0') + f_match.Groups["f"].Value;
                }
                else
                {
                    // Without a function letter the address ends in '*'. For example, "123 = Ort,
                    // Kurz, Lang" gives "0000123*", while "123b" gives "0000123b".
                    Address = f_match.Groups["n"].Value.PadLeft(7, '0') + "*";
                }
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
