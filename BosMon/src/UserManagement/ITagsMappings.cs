/*
 * Declares a contract for looking up typed items by one or several account tags, and for adding,
 * removing and announcing tag mappings.
 */
using BosMon.UserManagement;
using System.Collections.Generic;

namespace BosMon.UserManagement
{
    public interface ITagsMappings
    {
        T[] Get<T>(IAccountTag tag);
        T[] Get<T>(IEnumerable<IAccountTag> tagIds);
        void AddMapping(TagMapping mapping);
        void RemoveMapping(TagMapping mapping);

        event Collections.NotifyListChangedEventHandler<TagMapping> ListModifiedEvent;
    }
}
