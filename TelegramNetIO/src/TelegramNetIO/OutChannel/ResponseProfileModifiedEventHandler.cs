/*
 * Event signature carrying the sender and a modified ResponseManager response profile.
 */
namespace TelegramNetIO.OutChannel
{
    public delegate void ResponseProfileModifiedEventHandler(object sender, ResponseManager.IResponseProfile response);
}
