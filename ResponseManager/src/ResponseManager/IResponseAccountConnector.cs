/*
 * Binds a response account to a response group under an integer id, with a UTC expiry,
 * invalidation, a validity check and update.
 */
using BosMon.UserManagement;


namespace ResponseManager
{
    public interface IResponseAccountConnector
    {
        int Id { get; }

        long ExpiresUtc { get; }

        IResponseAccount Account { get; }

        IResponseGroup Group { get; }


        void Invalidate();

        bool IsValid();

        void Update(IResponse response);
    }
}
