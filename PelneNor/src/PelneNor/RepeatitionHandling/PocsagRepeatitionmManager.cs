/*
 * Static factory for repetition handlers, either with the default mode and three-minute timeout or
 * with a given mode and a timeout in milliseconds.
 */
namespace PelneNor.RepeatitionHandling
{
    public class PocsagRepeatitionmManager
    {
        public static IPocsagRepeatitionHandler CreateHandler()
        {
            return new PocsagRepeatitionHandler();
        }

        public static IPocsagRepeatitionHandler CreateHandler(REPEATITION_MODE mode, long timeout)
        {
            return new PocsagRepeatitionHandler(mode, timeout);
        }
    }
}
