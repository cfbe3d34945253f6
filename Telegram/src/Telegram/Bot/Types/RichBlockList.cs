/*
 * Models a list block as an array of items, each a RichBlockListItem with its own child blocks and
 * flags.
 */
using System;
using System.Collections.Generic;

namespace Telegram.Bot.Types
{
    internal class RichBlockList : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.List;

        RichBlockListItem[] _items;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichBlockListItem[] Items
        {
            get => _items;
            set => _items = value;
        }
    }
}
