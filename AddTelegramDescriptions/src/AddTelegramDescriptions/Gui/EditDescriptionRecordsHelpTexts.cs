/*
 * Holds fixed German help strings, each giving the expected input for one control-number text box:
 * eight, one, two or four hexadecimal characters, a seven-digit RIC with a function character, or
 * five decimal digits.
 */
using System;

namespace AddTelegramDescriptions.Gui
{
    internal static class EditDescriptionRecordsHelpTexts
    {
        public static readonly String FmsFzgDescriptionControlNumberTBox = "Eingabeformat: \n- 8 hexadezimale Zeichen (0-9, A-F)\n- 1. Zeichen: Behördenkennung\n- 2. Zeichen: Landeskennung\n- 3. und 4. Zeichen: Ortskennung\n- 5. - 8. Zeichen: Fahrzeugkennung";

        public static readonly String FmsLkzDescriptionControlNumberTBox = "Eingabeformat: \n- 1 hexadezimales Zeichen (0-9, A-F)";

        /// <summary>
        /// Alongside the POCSAG text, this one permits a * wildcard, here in place of the authority
        /// character.
        /// </summary>
        public static readonly String FmsStatusDescriptionControlNumberTBox = "Eingabeformat: \n- 2 hexadezimales Zeichen (0-9, A-F), erstes Zeichen darf * sein.\n- 1. Zeichen: Behördenkennung oder * für alle Behörden\n- 2. Zeichen: Statuskennung\n";

        public static readonly String FmsOkzDescriptionControlNumberTBox = "Eingabeformat: \n- 4 hexadezimales Zeichen (0-9, A-F)\n- 1. Zeichen: Behördenkennung\n- 2. Zeichen: Landeskennung\n- 3. und 4. Zeichen: Ortskennung";

        /// <summary>
        /// The eighth character, a-d or *, follows the seven-digit RIC.
        /// </summary>
        public static readonly String PocsagNumberDescriptionControlNumberTBox = "Eingabeformat: \n- 7 dezimale Zeichen (0-9), a-d oder *\n- 1. - 7. Zeichen: RIC\n- 8. Zeichen: Pocsag Funktion (a-d) oder * für alle Funktionen";

        public static readonly String ZveiDescriptionControlNumberTBox = "Eingabeformat: \n- 5 dezimale Zeichen (0-9)";
    }
}
