/*
 * Models a heading block from rich text and an integer size.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockSectionHeading : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Heading;

        RichText _text;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichText Text
        {
            get => _text;
            set => _text = value;
        } 
        int _size;
        /// <summary>
        /// Size is a plain int that defaults to 0, and with the Never condition an unset heading
        /// serializes a size of 0. No range is checked here.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public int Size
        {
            get => _size;
            set => _size = value;
        }
    }
}
