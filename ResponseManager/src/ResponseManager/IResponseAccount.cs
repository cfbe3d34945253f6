/*
 * Serializable, observable link between a user's account settings and that user's current
 * response, changed through Update.
 */
using BosMon.Collections;
using BosMon.Data.Serialization;
using BosMon.UserManagement;


namespace ResponseManager
{
    public interface IResponseAccount : IBosMonSerializable, IObservableItem<IResponseAccount>
    {
        IResponse Response { get; }

        IAccountSettings UserAccount { get; }

        void Update(IResponse response);
    }
}
