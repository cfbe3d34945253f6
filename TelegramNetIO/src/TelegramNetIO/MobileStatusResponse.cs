/*
 * Status reply whose four readonly fields can be set only during construction.
 */
namespace TelegramNetIO
{
    public class MobileStatusResponse
    {
        public readonly string Value;
        public readonly long Timestamp;
        public readonly string Reference;
        public readonly string Comment;
    }
}
