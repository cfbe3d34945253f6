/*
 * Contract that maps a single byte to a string through Get.
 */
namespace PelneNor
{
    public interface IPocsagTranslationTable
    {
        string Get(byte c);
    }
}
