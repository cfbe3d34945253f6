/*
 * Recipient contract that exposes only a login name.
 */
namespace TelegramNetIO
{
    public interface IMobileEventRecipient
    {
        #region Properties
        string LoginName { get; }
        #endregion
    }
}
