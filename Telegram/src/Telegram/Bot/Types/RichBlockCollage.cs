/*
 * Groups child blocks into a collage with one shared caption. The children can be any RichBlock
 * subclass, so a collage can hold nested structures.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockCollage : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Collage;

        RichBlock[] _blocks;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichBlock[] Blocks
        {
            get => _blocks;
            set => _blocks = value;
        } 
        RichBlockCaption _caption;
        public RichBlockCaption Caption
        {
            get => _caption;
            set => _caption = value;
        }
    }
}
