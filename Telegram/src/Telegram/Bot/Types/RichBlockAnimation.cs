/*
 * Describes an animation block with a spoiler flag and a caption. Every setter simply stores its
 * value with no checking, so the serializer settings alone decide what reaches JSON.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockAnimation : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Animation;

        Animation _animation;
        /// <summary>
        /// The Never condition writes this property even when it is null.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public Animation Animation
        {
            get => _animation;
            set => _animation = value;
        } 
        bool _hasSpoiler;
        /// <summary>
        /// HasSpoiler is bound to the has_spoiler key but has no ignore condition of its own, so
        /// the serializer defaults decide how false is written.
        /// </summary>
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
