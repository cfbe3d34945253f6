/*
 * Declares internal interfaces for cursor-style enumeration and for disposal, a holder that gets
 * and sets configuration storage and returns a tag, and a delegate that returns looked-up account
 * settings through an out parameter.
 */
using BosMon.Prefs;
using BosMon.UserManagement;

interface ICursor<T0> : IUntypedCursor, IDisposableResource
{
    /// <summary>
    /// The new modifier hides the untyped GetCurrent with one returning T0; the object-returning
    /// version stays reachable through IUntypedCursor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    new T0 GetCurrent();
}

interface IUntypedEnumerable
{
    IUntypedCursor GetUntypedEnumerator();
}

interface ICollectionSource<T0> : IUntypedEnumerable
{
    ICursor<T0> GetEnumerator();
}

interface IUntypedCursor
{
    bool MoveNext();
    object GetCurrent();
    void Reset();
}

internal delegate void AccountLookupHandler(LookupScope scope, string host, string user, string password, out IAccountSettings account);

interface IDisposableResource
{
    void Dispose();
}

interface IConfigurationHolder
{
    IBosMonConfigurationStorage GetStorage();

    void SetStorage(IBosMonConfigurationStorage value);

    object GetTag();
}
