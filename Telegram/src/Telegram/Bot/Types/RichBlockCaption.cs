/*
 * Pairs a caption's main rich text with a credit text, and several media and group blocks reuse it
 * for their Caption property.
 */
namespace Telegram.Bot.Types
{
    internal class RichBlockCaption
    {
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
