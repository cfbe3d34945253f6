/*
 * Marks a divider block that carries no data beyond its fixed type.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockDivider : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Divider;
    }
}
