using BosMon.Exceptions;
using BosMon.Utils;

using System;

namespace BosMon.Data.Variables
{
    /// <summary>
    /// A simple collection implementation using an object as a data.
    /// </summary>
    public class ContainerVariablesCollection : VariablesCollection
    {
        private object m_data;
        /// <summary>
        /// Starts as an empty array so GetCollection can loop without a null check.
        /// </summary>
        private NamedVariablesCollection[] m_collections = new NamedVariablesCollection[]{};

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">A data object</param>
        public ContainerVariablesCollection(object data)
        {
            m_data = data;
        }

        /// <summary>
        /// Protected accessor to data object
        /// </summary>
        protected object Data
        {
            get
            {
                return m_data;
            }
        }

        
        /// <summary>
        /// Virtual method that can be overriden by deriving clsses to get a collection by its name.
        /// </summary>
        /// <param name="name">Name of collection</param>
        /// <returns>Collection object or null if collection cannot be found</returns>
        protected virtual NamedVariablesCollection GetCollection(string name)
        {
            // maybe we have this collection?
            var l = m_collections;
            // Collections built earlier are reused; names are compared ignoring case, so "Tel" and
            // "tel" share one collection.
            foreach (NamedVariablesCollection i in l)
            {
                if (string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            // otherwise, try to create it:
            NamedVariablesCollection namedCollection = VariablesCollectionManager.GetInstance().CreateVariablesCollection(name, m_data) as NamedVariablesCollection;
            if (namedCollection == null)
                return null;

            // A new array replaces the field rather than growing it in place; the local copy l is
            // the one iterated above.
            m_collections = ArrayEx.Merge(l, namedCollection);
            return namedCollection;

        }


        /// <summary>
        /// Tries to get a value from any available collection
        /// </summary>
        /// <param name="prefix">Collection prefix</param>
        /// <param name="key">value key</param>
        /// <param name="value">[OUT] Returned value</param>
        /// <returns>True if value was found</returns>
        public override bool TryGetValue(string prefix, string key, out string value)
        {
            VariablesCollection vc = GetCollection(prefix);
            if (vc != null)
            {
                // The prefix is passed on unchanged to the found collection.
                return vc.TryGetValue(prefix, key, out value);
            }
            // An unknown prefix yields an empty string and false, matching the base class.
            value = "";
            return false;
        }
    }
}
