/*
 * Declares a contract that enqueues either a telegram or a mobile event under an id for a set of
 * users.
 */
using BosMon.AccessManagement;
using BosMon.Data.Telegrams;

namespace TelegramNetIO
{
    public interface IMobilePage
    {
        void Enqueue(int id, IUserName[] users, ITelegram telegram);
        void Enqueue(int id, IUserName[] users, IMobileEvent mobileEvent);

        bool IsStarted { get; }
    }
}
