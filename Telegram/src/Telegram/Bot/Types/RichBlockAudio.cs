/*
 * Holds an audio block made of the audio item and its caption, kept in plain get/set properties
 * with no validation.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockAudio : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.Audio;

        Audio _audio;
        /// <summary>
        /// The Never condition makes the audio property appear in output even when it is null.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public Audio Audio
        {
            get => _audio;
            set => _audio = value;
        } 
        RichBlockCaption _caption;
        public RichBlockCaption Caption
        {
            get => _caption;
            set => _caption = value;
        }
    }
}
