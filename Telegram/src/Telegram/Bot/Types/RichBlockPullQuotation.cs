/*
 * Describes a pull quote as a rich-text body and a credit. Unlike the block quotation, its body is
 * a single RichText rather than an array of child blocks.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockPullQuotation : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Pullquote;

        RichText _text;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichText Text
        {
            get => _text;
            set => _text = value;
        } 
        RichText _credit;
        public RichText Credit
        {
            get => _credit;
            set => _credit = value;
        }
    }
}
