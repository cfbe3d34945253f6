using BosMon.Collections;
using BosMon.UserManagement;

namespace ResponseManager
{
    /// <summary>
    /// A named set of response statuses offered to the accounts carrying the profile's tag.
    /// </summary>
    public interface IResponseProfile : IObservableItem<IResponseProfile>
    {
        int Id { get; }

        string Name { get; }

        AccountTag Tag { get; }

        IResponseStatuses ResponseStatuses { get; }
    }
}
