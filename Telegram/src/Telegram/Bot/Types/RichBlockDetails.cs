/*
 * Describes a details block made of a rich-text summary, a body of child blocks and an open flag.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockDetails : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Details;

        RichText _summary;
        /// <summary>
        /// Summary and Blocks carry the Never condition, so both are written even when null, while
        /// IsOpen uses the explicit is_open key and follows the serializer defaults.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichText Summary
        {
            get => _summary;
            set => _summary = value;
        } 
        RichBlock[] _blocks;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichBlock[] Blocks
        {
            get => _blocks;
            set => _blocks = value;
        } 
        bool _isOpen;
        [System.Text.Json.Serialization.JsonPropertyName("is_open")]
        public bool IsOpen
        {
            get => _isOpen;
            set => _isOpen = value;
        }
    }
}
