/*
 * Holds a preformatted block made of rich text and a language string. Only Text carries the Never
 * condition, so Language follows the serializer defaults and a null value may be dropped.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockPreformatted : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Pre;

        RichText _text;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichText Text
        {
            get => _text;
            set => _text = value;
        } 
        string _language;
        public string Language
        {
            get => _language;
            set => _language = value;
        }
    }
}
