/*
 * Static factory returning a PocsagRepeatFilter, built either with its parameterless constructor
 * or with the given mode and timeout.
 */
namespace PelneNor.RepeatitionHandling
{
    public class PocsagRepeatitionManager
    {
        public static IPocsagRepeatitionHandler CreateHandler()
        {
            return new PocsagRepeatFilter();
        }
        
        public static IPocsagRepeatitionHandler CreateHandler(REPEATITION_MODE mode, long timeout)
        {
            return new PocsagRepeatFilter(mode, timeout);
        }
    }
}
