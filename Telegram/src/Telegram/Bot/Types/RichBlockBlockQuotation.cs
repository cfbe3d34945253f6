/*
 * Models a block quotation whose body is an array of further blocks, so a quote can nest any
 * RichBlock kind, plus a rich-text credit.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockBlockQuotation : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Blockquote;

        RichBlock[] _blocks;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichBlock[] Blocks
        {
            get => _blocks;
            set => _blocks = value;
        } 
        RichText _credit;
        public RichText Credit
        {
            get => _credit;
            set => _credit = value;
        }
    }
}
