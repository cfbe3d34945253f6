/*
 * Declares named storage containers of string-keyed object values, held in a dictionary keyed by
 * container name. Each container is serializable, carries a revision and raises ItemModifiedEvent,
 * and a JSON variant adds import and export as JSON text.
 */
using System.Collections;
using System.Collections.Generic;
using BosMon.Collections;
using BosMon.Data.Serialization;

namespace BosMon.UserManagement
{
    public interface IUserStorageCollection :
        IDictionary<string, IUserStorageContainer>
    {
        // return existing or create a new one
        IUserStorageContainer GetOrCreate(string name);
    }

    public interface IUserStorageContainer :
        IBosMonSerializable,
        IEnumerable<KeyValuePair<string, object>>
    {
        int Revision { get; }
        object this[string key] { get; set; }
        /// <summary>
        /// Being generic, TryGetValue hands the value back already typed as T.
        /// </summary>
        bool TryGetValue<T>(string key, out T value);

        void Set(IEnumerable<KeyValuePair<string, object>> keyValuePairs);
        void Import(IEnumerable<KeyValuePair<string, object>> keyValuePairs);

        event ItemModifiedEventHandler<IUserStorageContainer> ItemModifiedEvent;
    }

    public interface IJsonUserStorageContainer : IUserStorageContainer
    {
        void ImportJson(string json);
        string ExportJson();
    }
}
