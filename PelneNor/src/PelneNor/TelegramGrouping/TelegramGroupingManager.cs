/*
 * Builds TelegramGroupingHandler instances and validates grouping settings and RIC strings.
 * CheckConfiguration first runs the stop list through CheckRics, then the start list. Each
 * CheckRics call passes every entry to CheckRic and stops at the first invalid one.
 */
using System;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;

namespace PelneNor.TelegramGrouping
{
    public class TelegramGroupingManager
    {
        public static ITelegramGroupingHandler CreateHandler(
            TelegramGroupingConfiguration configuration,
            bool replaceNonEmptyMessages)
        {
            return new TelegramGroupingHandler(configuration, replaceNonEmptyMessages);
        }

        /// <summary>
        /// Stop RICs are checked before start RICs, so an invalid stop entry is the one reported.
        /// An empty or null start list is accepted, but the stop list must be non-empty. A timeout
        /// of 0 passes. suppressControlRics and replaceNonEmptyMessages are not examined.
        /// </summary>
        public static bool CheckConfiguration(
            string[] startRics,
            string[] stopRics,
            bool suppressControlRics,
            bool replaceNonEmptyMessages,
            int timeout,
            out string message)
        {
            if (stopRics != null && stopRics.Length != 0 && !CheckRics(stopRics, out message))
                return false;

            if (startRics != null && startRics.Length != 0 && !CheckRics(startRics, out message))
                return false;

            if (stopRics == null || stopRics.Length == 0)
            {
                message = ResourceStrings.GetString(1302181259);
                return false;
            }

            if (timeout < 0)
            {
                message = "Timeout must be greater than 0";
                return false;
            }

            message = String.Empty;
            return true;
        }

        /// <summary>
        /// A 7-character string is validated whole. An 8-character string is split into its first
        /// seven characters and its last one, e.g. "1234567A" becomes "1234567" and "A". Any other
        /// length fails. A null ric throws when Length is read.
        /// </summary>
        public static bool CheckRic(string ric, out string message)
        {
            message = String.Empty;

            if (ric.Length == 7)
            {
                if (PocsagTelegram.IsAddressValid(ric))
                {
                    return true;
                }
            }
            else if (ric.Length == 8)
            {
                if (PocsagTelegram.IsAddressValid(ric.Substring(0, 7), ric.Substring(7, 1)))
                {
                    return true;
                }
            }
            
            message = "Invalid Ric: " + ric + " (Ric should be 7 digits or 7 digits seperated by /)";

            return false;
        }

        /// <summary>
        /// An empty array returns true. Checking stops at the first failing entry, whose message is
        /// passed back.
        /// </summary>
        public static bool CheckRics(string[] rics, out string message)
        {
            foreach (var ric in rics)
            {
                if (!CheckRic(ric, out message))
                    return false;
            }

            message = String.Empty;
            return true;
        }

        /// <summary>
        /// Null throws BosMonArgumentNullException. Both flags are passed as true, though
        /// CheckConfiguration does not use them.
        /// </summary>
        public static bool CheckConfiguration(TelegramGroupingConfiguration configuration, out string message)
        {
            if (configuration == null)
                throw new BosMonArgumentNullException();

            return CheckConfiguration(configuration.StartRics, configuration.StopRics, true, true, configuration.Timeout, out message);
        }
    }
}
