/*
 * Event signature carrying the sender and a modified ResponseManager response.
 */
using BosMon.UserManagement;

namespace TelegramNetIO.OutChannel
{
    public delegate void ResponseModifiedEventHandler(object sender, ResponseManager.IResponse response);
}
