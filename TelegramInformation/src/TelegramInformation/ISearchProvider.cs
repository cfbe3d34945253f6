/*
 * Search module contract: an integer ModuleId plus Start and Stop.
 */
namespace TelegramInformation
{
    public interface ISearchProvider
    {
        int ModuleId { get; }

        void Start();

        void Stop();
    }
}
