/*
 * Parses a channel request's query string into public settings: the start point (since or last),
 * looping, numeric tags, repetitions, timeout, config version and which telegram extension indexes
 * to include. The constructor first fills Extensions with every extension index except the two
 * description ones through InitArguments, and then Parse overrides these values from the query.
 * Both steps are virtual, so subclasses can change defaults or add parameters. Invalid values
 * raise BadRequestException.
 */
using System;
using System.Collections.Generic;

using AddTelegramDescriptions;
using BosMon.Data.Telegrams;
using BosMon.Utils;
using HttpPages.Handlers;
using HttpServer;
using HttpServer.Exceptions;

namespace HttpPages.Channels
{
    public class GenericChannelArguments : ArgumentsParser
    {
        /// <summary>
        /// -1 means no since parameter was given; otherwise it holds the converted time in ticks,
        /// not milliseconds.
        /// </summary>
        public long Since = -1;
        public int Num;
        /// <summary>
        /// Milliseconds; the default equals the 1200000 upper bound that Parse clamps to.
        /// </summary>
        public int Timeout = 1200000;
        public bool Loop;
        public bool SendRepeatitions = true;
        public bool NumericTags;
        public int? CfgVer;
        public List<int> Extensions;

        /// <summary>
        /// Filled lazily by GetTelegramExtensionManager and then shared by all instances.
        /// </summary>
        protected static ITelegramExtensionManager s_telegramExtensionManager;

        public GenericChannelArguments( IBosMonHttpListenerContext context )
        {
            InitArguments(context);
            Parse(context);
        }

        protected static ITelegramExtensionManager GetTelegramExtensionManager()
        {
            if (s_telegramExtensionManager == null)
                s_telegramExtensionManager = TelegramExtensionManager.GetInstance();
            return s_telegramExtensionManager;
        }

        protected virtual void Parse( IBosMonHttpListenerContext context )
        {
            string str;
            // since and last are mutually exclusive; if both are present the request is rejected
            // before either is read.
            if (context.QueryString["since"] != null && context.QueryString["last"] != null)
                throw new BadRequestException("use either since or last");

            if ((str = context.QueryString["since"]) != null)
            {
                if (!(long.TryParse(str, out long v) && v >= 0))
                    throw new BadRequestException("invalid since value");
                try
                {
                    // The value is read as Unix milliseconds; an ArgumentOutOfRangeException from
                    // the conversion also becomes a bad request.
                    Since = BosMon.Utils.Misc.ConvertFromUnixTimestampMilli(v, false).Ticks;
                }
                catch (ArgumentOutOfRangeException)
                {
                    throw new BadRequestException("invalid since value");
                }
            }
            else if ((str = context.QueryString["last"]) != null)
            {
                // Unlike since, negative last values are accepted.
                if (!(int.TryParse(str, out int s)))
                    throw new BadRequestException("invalid last value");
                Num = s;
            }

            // Only "true" or "yes" enable the flag; any other value that is present, including
            // "1", turns it off.
            if ((str = context.QueryString["loop"]) != null)
                Loop = str == "true" || str == "yes";

            if ((str = context.QueryString["numeric"]) != null)
                NumericTags = str == "true" || str == "yes";

            // repeatedtelegrams takes precedence over repetitions when both are sent.
            if ((str = context.QueryString["repeatedtelegrams"] ?? context.QueryString["repetitions"]) != null)
                SendRepeatitions = str == "true" || str == "yes";

            if ((str = context.QueryString["extensions"]) != null)
            {
                // An explicit list replaces the defaults from InitArguments instead of adding to
                // them.
                Extensions = new List<int>();
                if (str == "*")
                {
                    // "*" selects every known index except both description ones, matching the
                    // constructor default.
                    foreach (int index in GetTelegramExtensionManager().GetIndexes())
                        if (index != AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex && index != AddTelegramDescriptionsPlugin.TelegramDescriptionIndex)
                            Extensions.Add(index);
                }
                else
                {
                    // Unknown names are skipped silently and duplicates are added once, e.g.
                    // "a,,a" yields one index if a is known.
                    foreach (string name in str.Split(new []{','}, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (GetTelegramExtensionManager().TryGetExtIndex(name, out int idx) && !Extensions.Contains(idx))
                            Extensions.Add(idx);
                    }
                }
            }
            else
            {
                if (Extensions == null)
                    Extensions = new List<int>();
            }
            if ((str = context.QueryString["description"]) != null)
            {
                // description=true swaps the full description index for the short one, false does
                // the reverse, and other values change nothing.
                if (str == "true" || str == "yes")
                {
                    Extensions.Remove(AddTelegramDescriptionsPlugin.TelegramDescriptionIndex);
                    Extensions.Add(AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex);
                }
                else if (str == "false" || str == "no")
                {
                    Extensions.Remove(AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex);
                    Extensions.Add(AddTelegramDescriptionsPlugin.TelegramDescriptionIndex);
                }
            }
            if ((str = context.QueryString["timeout"]) != null)
            {
                if (!(int.TryParse(str, out int res) && res >= 0))
                    throw new BadRequestException("invalid timeout value");
                // Clamps to 60000..1200000 ms, e.g. timeout=5000 becomes 60000 and 3000000 becomes
                // 1200000.
                if (res < 60000)
                    Timeout = 60000;
                else if (res > 1200000)
                    Timeout = 1200000;
                else
                    Timeout = res;
            }
            if ((str = context.QueryString["cfgver"]) != null)
            {
                if (!(int.TryParse(str, out int res)))
                    throw new BadRequestException("invalid cfgver value");
                CfgVer = res;
            }

            // Both description indexes together can arise from an explicit extensions list that
            // names both, and that combination is rejected.
            if (Extensions != null && Extensions.Contains(AddTelegramDescriptionsPlugin.TelegramDescriptionIndex) && Extensions.Contains(AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex))
                throw new BadRequestException("use either valid or telegram extensions");
        }

        protected virtual void InitArguments( IBosMonHttpListenerContext context )
        {
            Extensions = new List<int>(GetExtensionIdxsWithout(new[] { AddTelegramDescriptionsPlugin.TelegramDescriptionIndex, AddTelegramDescriptionsPlugin.TelegramShortDescriptionIndex }));
        }

        /// <summary>
        /// Returns 0..ExtCount-1 in ascending order, minus the given indexes; the list capacity is
        /// only a size hint.
        /// </summary>
        protected static int[] GetExtensionIdxsWithout( int[] withoutIdx )
        {
            List<int> extList = new List<int>(TelegramExtensionManager.ExtCount - withoutIdx.Length);
            for (int i = 0; i < TelegramExtensionManager.ExtCount; i++)
                if (Array.IndexOf(withoutIdx, i) < 0)
                    extList.Add(i);
            return extList.ToArray();
        }

    }
}
