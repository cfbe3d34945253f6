/*
 * Describes one entry of a list block: a label string, its content as child blocks, checkbox
 * flags, and an optional number and type string. It does not derive from RichBlock, so its Type is
 * an ordinary string property and not a fixed block tag.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockListItem
    {
        string _label;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public string Label
        {
            get => _label;
            set => _label = value;
        } 
        RichBlock[] _blocks;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public RichBlock[] Blocks
        {
            get => _blocks;
            set => _blocks = value;
        } 
        bool _hasCheckbox;
        [System.Text.Json.Serialization.JsonPropertyName("has_checkbox")]
        public bool HasCheckbox
        {
            get => _hasCheckbox;
            set => _hasCheckbox = value;
        } 
        /// <summary>
        /// IsChecked is stored apart from HasCheckbox, and nothing here ties the two together.
        /// </summary>
        bool _isChecked;
        [System.Text.Json.Serialization.JsonPropertyName("is_checked")]
        public bool IsChecked
        {
            get => _isChecked;
            set => _isChecked = value;
        } 
        /// <summary>
        /// Value is nullable so an item can have no number, and with no ignore attribute the
        /// serializer options decide whether a null is written.
        /// </summary>
        int? _value;
        public int? Value
        {
            get => _value;
            set => _value = value;
        }
        string _type;
        public string Type
        {
            get => _type;
            set => _type = value;
        }
    }
}
