/*
 * Describes a map block from a location, a zoom level, a width, a height and a caption. Zoom,
 * Width and Height are non-nullable ints that default to 0, and their Never condition means a
 * block left unset serializes all three as 0 instead of omitting them.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockMap : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Map;

        Location _location;
        /// <summary>
        /// Location is also forced into the output and appears as null when unset.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public Location Location
        {
            get => _location;
            set => _location = value;
        } 
        int _zoom;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public int Zoom
        {
            get => _zoom;
            set => _zoom = value;
        } 
        int _width;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public int Width
        {
            get => _width;
            set => _width = value;
        } 
        int _height;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public int Height
        {
            get => _height;
            set => _height = value;
        } 
        RichBlockCaption _caption;
        public RichBlockCaption Caption
        {
            get => _caption;
            set => _caption = value;
        }
    }
}
