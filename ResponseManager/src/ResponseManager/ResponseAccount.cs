using BosMon.Collections;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.UserManagement;

namespace ResponseManager
{
    /// <summary>
    /// The response record of one (top-level) user account. It starts with the plug-in's status 0 (no response yet);
    /// each Update replaces the response and raises ObservableItemModifiedEvent.
    /// </summary>
    internal sealed class ResponseAccount : IResponseAccount
    {
        public ResponseAccount(IAccountSettings account)
        {
            UserAccount = account ?? throw new BosMonArgumentNullException();
            Response = new Response(ResponseManagementPlugin.GetInstance().Statuses[0], 0L);
        }

        public event ItemModifiedEventHandler<IResponseAccount> ObservableItemModifiedEvent;

        public IResponse Response { get; private set; }

        public IAccountSettings UserAccount { get; }

        public void Update(IResponse response)
        {
            Response = response ?? throw new BosMonArgumentNullException();
            ObservableItemModifiedEvent?.Invoke(this, new ItemModifiedEventArgs<IResponseAccount>(this));
        }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
        {
            writer.Begin();
            writer.Write(StringTable.Get(1770926078), UserAccount.Id);
            writer.Write(StringTable.Get(1770924516), UserAccount.UserName);
            writer.Write(StringTable.Get(1770925656), Response, info);
            writer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
        {
            return StringTable.Get(1770926078);
        }
    }
}
