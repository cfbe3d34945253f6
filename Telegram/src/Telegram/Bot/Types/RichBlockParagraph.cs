/*
 * Wraps one rich-text value as a paragraph block. The Never condition always writes the text, even
 * when it is null.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockParagraph : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Paragraph;

        RichText _text;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichText Text
        {
            get => _text;
            set => _text = value;
        }
    }
}
