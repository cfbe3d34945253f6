/*
 * Holds a footer block made of a single rich-text value, which the Never condition writes even
 * when it is null.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockFooter : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Footer;

        RichText _text;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichText Text
        {
            get => _text;
            set => _text = value;
        }
    }
}
