/*
 * Holds a slideshow as an array of child blocks with one caption. Its shape matches the collage
 * and differs only in its Type tag.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockSlideshow : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Slideshow;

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
