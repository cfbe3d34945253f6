/*
 * Event signature carrying the sender and the changed account's settings.
 */
using BosMon.UserManagement;

namespace TelegramNetIO.OutChannel
{
    public delegate void AccountModifiedEventHandler(object sender, IAccountSettings response);
}
