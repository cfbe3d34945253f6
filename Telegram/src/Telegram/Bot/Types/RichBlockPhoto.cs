/*
 * Describes a photo block holding an array of PhotoSize entries, a spoiler flag and a caption.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockPhoto : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Photo;

        PhotoSize[] _photoSizes;
        /// <summary>
        /// The property is named Photo while its field is _photoSizes. It keeps every size in one
        /// array, and the Never condition writes it even when null.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public PhotoSize[] Photo
        {
            get => _photoSizes;
            set => _photoSizes = value;
        } 
        bool _hasSpoiler;
        [System.Text.Json.Serialization.JsonPropertyName("has_spoiler")]
        public bool HasSpoiler
        {
            get => _hasSpoiler;
            set => _hasSpoiler = value;
        } 
        RichBlockCaption _caption;
        public RichBlockCaption Caption
        {
            get => _caption;
            set => _caption = value;
        }
    }
}
